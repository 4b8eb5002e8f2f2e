using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace Ixdalin.Tests.UserProfileCleanup
{
    /// <summary>
    /// Runs the cleanup tool on a configuration file made by <see cref="ProfileFileMaker"/>.
    /// </summary>
    public class UserProfileCleanupToolTests : IDisposable
    {
        private const string Exe = "UserProfileCleanupTool.exe";

        private readonly string file = Path.Combine(Path.GetTempPath(), "upc_" + Guid.NewGuid().ToString("N") + ".gartevo");

        public void Dispose()
        {
            File.Delete(file);
        }

        [Fact]
        public void ReadOnlyModeCountsAndWriteModeRemovesUnreferencedProfiles()
        {
            // The repository's type system is process wide; other tests register their packages at the same
            // time, so the file is made in a domain of its own.
            var domain = AppDomain.CreateDomain("maker", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
            try
            {
                domain.SetData("file", file);
                domain.DoCallBack(MakeFile);
            }
            finally
            {
                AppDomain.Unload(domain);
            }

            var preview = Run("-r", "-f", file);
            Assert.Contains("Found 5 UserProfile-DataObjects in total.", preview);
            Assert.Contains("3 UserProfile-DataObjects are not referenced.", preview);
            Assert.Contains("2 of the unreferenced UserProfile-DataObjects belong to LDAP users.", preview);
            Assert.Contains("In write-mode, 3 unreferenced UserProfileDataObjects would be removed.", preview);

            // -l keeps the profiles of LDAP users.
            Assert.Contains("Removed 1 unreferenced UserProfileDataObjects", Run("-l", "-f", file));
            Assert.Contains("Removed 2 unreferenced UserProfileDataObjects", Run("-f", file));

            // The file now holds the storage's delete records, so the storage adds nothing on open: a run that
            // persists nothing leaves it as it was.
            var bytes = File.ReadAllBytes(file);
            var after = Run("-r", "-f", file);
            Assert.Contains("Found 2 UserProfile-DataObjects in total.", after);
            Assert.Contains("0 UserProfile-DataObjects are not referenced.", after);
            Assert.Equal(bytes, File.ReadAllBytes(file));
            Assert.Contains("The GARTEVO configuration remains unchanged.", Run("-f", file));
            Assert.Equal(bytes, File.ReadAllBytes(file));
        }

        [Fact]
        public void MissingAndLockedFilesAreReported()
        {
            Assert.Contains("does not exist", RunInProcess("-r", "-f", file));

            File.WriteAllBytes(file, new byte[0]);
            // Mono checks share modes within one process only, so the file is held open by this one.
            using (File.Open(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                Assert.Contains("Hint: If the file is in use by the GARTEVO Central Server service", RunInProcess("-r", "-f", file));
        }

        private static void MakeFile()
        {
            ProfileFileMaker.Make((string)AppDomain.CurrentDomain.GetData("file"));
        }

        private static string Run(params string[] args)
        {
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Exe);
            var startInfo = new ProcessStartInfo("mono", string.Join(" ", new[] { exe }.Concat(args).Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            startInfo.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var process = Process.Start(startInfo))
            {
                var output = process.StandardOutput.ReadToEnd();
                Assert.True(process.WaitForExit(60000));
                return output;
            }
        }

        private static string RunInProcess(params string[] args)
        {
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Exe)).EntryPoint.Invoke(null, new object[] { args });
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }
    }
}
