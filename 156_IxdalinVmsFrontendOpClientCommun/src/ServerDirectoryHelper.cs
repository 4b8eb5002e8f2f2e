namespace Ixdalin.Vms.Frontend.OpClient.Communication
{
    using System.IO;
    using System.Linq;

    /// <summary>
    /// The folder name a server's files are kept under: its name with each character a file name
    /// can't hold (as in "ssh://host:5322") replaced by '_'.
    /// </summary>
    public static class ServerDirectoryHelper
    {
        public static string MakeValidDirectoryName(string serverName)
        {
            var invalid = Path.GetInvalidFileNameChars().Concat(new[] { ':', '/', '\\', '*', '?', '"', '<', '>', '|' }).ToArray();
            return new string(serverName.Select(c => invalid.Contains(c) ? '_' : c).ToArray());
        }
    }
}
