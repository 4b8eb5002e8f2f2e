using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Xunit;

namespace Ixdalin.Tests.Migrator
{
    public class MigratorTests
    {
        private static int Run(string exe, string plugins, string database)
        {
            var start = new ProcessStartInfo("mono", "\"" + exe + "\" \"" + plugins + "\" \"" + database + "\"") { UseShellExecute = false, RedirectStandardOutput = true };
            using (var process = Process.Start(start))
            {
                process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        // P8: the shipped plug-in list creates a database, a second run validates it. Each run is its own process, as
        // P8 is run: the repository's package hash follows the order of the classes registered in the process.
        [Fact]
        public void CreatesThenValidatesDatabaseWithShippedPlugInList()
        {
            var migrator = Assembly.Load("Migrator");
            var plugins = Path.Combine(Path.GetDirectoryName(new Uri(migrator.CodeBase).LocalPath), "plugins.xml");
            var database = Path.Combine(Path.GetTempPath(), "migrator-" + Guid.NewGuid().ToString("N") + ".gartevo");
            try
            {
                Assert.Equal(0, Run(migrator.Location, plugins, database));
                Assert.True(new FileInfo(database).Length > 0);
                Assert.Equal(0, Run(migrator.Location, plugins, database));
            }
            finally
            {
                foreach (var f in Directory.GetFiles(Path.GetDirectoryName(database), Path.GetFileName(database) + "*")) File.Delete(f);
            }
        }
    }
}
