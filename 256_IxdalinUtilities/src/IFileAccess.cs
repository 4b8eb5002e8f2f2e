namespace Ixdalin.Utilities
{
    /// <summary>
    /// Reads and writes whole files; implementations may transform the content on the way (e.g.
    /// encrypt it).
    /// </summary>
    public interface IFileAccess
    {
        byte[] ReadAllBytesFromFile(string path);

        void WriteAllBytesToFile(string path, byte[] data);
    }
}
