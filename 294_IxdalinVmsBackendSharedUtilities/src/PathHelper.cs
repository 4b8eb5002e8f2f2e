using System;
using System.IO;

namespace Ixdalin.Vms.Backend.Shared.Utilities
{
    /// <summary>
    /// Checks on file paths that clients send to the server.
    /// </summary>
    public static class PathHelper
    {
        /// <summary>
        /// True if the file exists and, once "..", "." and relative parts are resolved, lies in
        /// <paramref name="rootDirectory"/> or one of its subdirectories; so a client cannot reach
        /// other files through the path it sends.
        /// </summary>
        public static bool VerifyFilePathExistsUnderRoot(string filePath, string rootDirectory)
        {
            string fullFilePath = Path.GetFullPath(Normalize(filePath));
            string fullRoot = Path.GetFullPath(Normalize(rootDirectory));
            if (!fullRoot.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
            {
                fullRoot += Path.DirectorySeparatorChar;
            }

            return fullFilePath.StartsWith(fullRoot, StringComparison.OrdinalIgnoreCase) && File.Exists(fullFilePath);
        }

        // The paths use backslashes (Windows); where the system separator is '/' they are read as such.
        private static string Normalize(string path)
        {
            return Path.DirectorySeparatorChar == '/' ? path.Replace('\\', '/') : path;
        }
    }
}
