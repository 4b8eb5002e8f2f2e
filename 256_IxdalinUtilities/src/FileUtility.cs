using System.IO;
using System.IO.Compression;

namespace Ixdalin.Utilities
{
    /// <summary>
    /// File helpers.
    /// </summary>
    public static class FileUtility
    {
        /// <summary>
        /// Writes the gzip compressed content of <paramref name="fileName"/> to <paramref name="fileName"/>.gz,
        /// replacing that file if it exists. The original file stays.
        /// </summary>
        public static void CompressFile(string fileName)
        {
            using (var source = File.OpenRead(fileName))
            using (var target = File.Create(fileName + ".gz"))
            using (var gzip = new GZipStream(target, CompressionMode.Compress))
            {
                source.CopyTo(gzip);
            }
        }
    }
}
