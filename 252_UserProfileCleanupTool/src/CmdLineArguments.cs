using Ixdalin.Utilities;
using System;
using System.Diagnostics;
using System.IO;

namespace UserProfileCleanupTool
{
    /// <summary>
    /// Option parsing for the cleanup tool; after a successful parse FilePath is never empty,
    /// because FinalArgCheck fills in the default location.
    /// </summary>
    internal class CmdLineArguments : CmdLineParserBase
    {
        /// <summary>
        /// If no file path is specified on the app's command line then this
        /// default file name is used to search for the GARTEVO config file
        /// in directory "%ProgramData%\Ixdalin\VMS\".
        /// </summary>
        public const string DefaultConfigFileName = "Elements.gartevo";

        public bool KeepLdapUserProfiles { get; set; } = false;

        public bool ReadOnly { get; set; } = false;

        public string FilePath { get; set; } = null;

        #region CmdLineParserBase methods

        /// <summary>
        /// Returning true means stray arguments without a "-" prefix are accepted and ignored
        /// rather than rejected.
        /// </summary>
        protected override bool ProcessArg(string arg, int nArg)
        {
            // unexpected extra-argument, i.e. not a command-line option that is prefixed with "-"
            return true;
        }

        protected override bool ProcessOption(char opt, string optArg)
        {
            switch (opt)
            {
                case 'L':
                case 'l':
                    KeepLdapUserProfiles = true;
                    // A flag option takes no value, so any text attached to it is passed on to
                    // YetAnotherArgument instead of being silently dropped.
                    return string.IsNullOrEmpty(optArg) || YetAnotherArgument(optArg);

                case 'R':
                case 'r':
                    ReadOnly = true;
                    return string.IsNullOrEmpty(optArg) || YetAnotherArgument(optArg);

                case 'F':
                case 'f':
                    // -f is the only option whose value is kept; an empty value leaves FilePath
                    // empty, and the default path is then used.
                    FilePath = optArg;  // path or filename of the GARTEVO config-file
                    return true;

                default:
                    // Returning false makes the base parser reject the command line for any letter
                    // other than r, l or f.
                    return false;  // this option is not supported
            }
        }

        protected override bool FinalArgCheck(int countArgs)
        {
            // This check runs after all options, so an explicit -f always takes precedence over
            // the default path.
            if (string.IsNullOrEmpty(FilePath))
            {
                // if no file has been specified on the command line then open
                // the config file in the default location
                FilePath = GetDefaultFilePath();
            }

            return true;
        }

        protected override void Usage(string badArgMsg)
        {
            System.Console.WriteLine(badArgMsg);
            var name = System.Diagnostics.Process.GetCurrentProcess().ProcessName;
            System.Console.WriteLine("==================== Usage: ======================");
            System.Console.WriteLine("{0} [-r] [-l] [-f <config-file>]", name);
            System.Console.WriteLine("-r enables read-only mode, i.e. the app will not modify the configuration file.");
            System.Console.WriteLine("-l specifies that UserProfileDataObjects for LDAP users will be kept.");
            System.Console.WriteLine("-f allows to specify the name or path of the configuration file to be opened.");
            System.Console.WriteLine();
        }

        #endregion

        #region private helper method

        /// <summary>
        /// Gets the file-path to the GARTEVO config file that is used when no file
        /// has been specified on the command line, i.e. the config file "Elements.gartevo" in the folder "%ProgramData%\Ixdalin\VMS\".
        /// </summary>
        /// <returns>The file-path and name.</returns>
        private string GetDefaultFilePath()
        {
            // DefaultConfigFileName is a bare file name, so this branch always runs; the rooted
            // check only matters if the constant is ever set to a full path.
            string ret = DefaultConfigFileName;
            if (!Path.IsPathRooted(ret))
            {
                // createa path of the "%ProgramData%\Ixdalin\VMS\" folder
                var progData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                progData += @"\Ixdalin\VMS";  // create missing directory levels if they don't exist
                if (!System.IO.Directory.Exists(progData))
                {
                    // Creating the folder has a side effect even in read-only mode; the file
                    // itself will still be missing, and Main reports that.
                    System.IO.Directory.CreateDirectory(progData);
                }

                // create the complete path and name of the GARTEVO config file
                ret = progData + @"\" +  Path.GetFileName(ret);  // CmdLineArguments.DefaultConfigFileName
            }

            return ret;
        }

        #endregion
    }
}
