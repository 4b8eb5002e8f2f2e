/*
 * Holds a four-part version and compares it with the numeric suffix at the end of a package name,
 * such as "_5_5_0" or "_5_5_0_12". Parsing and comparison happen in a single pass over the regex
 * groups.
 */
using System;
using System.Text.RegularExpressions;

namespace ObjectRepository.Vms
{
    internal class UpgradeVersion
    {
        // can be used as a static version number to compare with other objects
        public int Version0 { get; private set; }
        public int Version1 { get; private set; }
        public int Version2 { get; private set; }
        public int Build { get; private set; }

        /// <summary>
        /// All four parts must be zero or greater. The first negative part raises an
        /// ArgumentException that names that parameter.
        /// </summary>
        public UpgradeVersion(int version0, int version1, int version2, int build)
		{
			if (version0 < 0)
			{
				throw new ArgumentException("version0 = " + version0 + " < 0", "version0");
			}
			if (version1 < 0)
			{
				throw new ArgumentException("version1 = " + version1 + " < 0", "version1");
			}
			if (version2 < 0)
			{
				throw new ArgumentException("version2 = " + version2 + " < 0", "version2");
			}
			if (build < 0)
			{
				throw new ArgumentException("build = " + build + " < 0", "build");
			}
            Version0 = version0;
            Version1 = version1;
            Version2 = version2;
            Build = build;
        }

        public int CompareTo(string packageName)
        {
            // The four-part pattern must be tried first. Otherwise the three-part pattern would
            // match the last three numbers of "Pkg_1_2_3_4" and read it as 2.3.4.
            var longVersion = new Regex(@"\.*_(\d+)_(\d+)_(\d+)_(\d+)$");
            var shortVersion = new Regex(@"\.*_(\d+)_(\d+)_(\d+)$");
       
            var tokens = longVersion.Match(packageName);

            if (!tokens.Success)
                tokens = shortVersion.Match(packageName);
            
            if (tokens.Success)
            {
                // Groups.Count includes group 0 (the whole match), so it is 5 for a four-part name
                // and 4 for a three-part name.
                for (var i = 0; i < tokens.Groups.Count; ++i)
                {
                    // skip name
                    if (i == 0)
                        continue;
                    var current = tokens.Groups[i].Value;
                    if (current == "")
                        throw new InvalidOperationException("cannot parse " + packageName);

                    var number = 0;

                    try
                    {
                        // A digit run too large for int makes int.Parse throw OverflowException,
                        // which passes through uncaught, unlike FormatException.
                        number = int.Parse(current);
                    }
                    catch (FormatException e)
                    {
                        throw new InvalidOperationException("cannot parse " + packageName, e);
                    }

                    if (i == 1)
                    {
                        if (number < Version0) return -1;
                        if (number > Version0) return 1;
                    }
                    if (i == 2)
                    {
                        if (number < Version1) return -1;
                        if (number > Version1) return 1;
                    }
                    if (i == 3)
                    {
                        if (number < Version2) return -1;
                        if (number > Version2) return 1;
                        if (tokens.Groups.Count == 4)
                        {
                            if (Build > 0) return -1;
                            return 0;
                        }
                    }
                    if (i == 4)
                    {
                        if (number < Build) return -1;
                        if (number > Build) return 1;
                        return 0;
                    }
                }
            }
            throw new InvalidOperationException("cannot parse " + packageName);
        }
    }
}
