/*
 * Runs the installer executable under mono twice against a fresh temporary directory named by
 * SCM_STANDIN_DIR. The first run installs TestSvc with disabled startup, a description and two
 * recovery actions, and the second run removes it. The file testsvc.service that the install
 * leaves there is read as key=value lines and checked, and the removal must delete it. The
 * directory is unique per run and deleted in finally, so a failing assertion leaves no files
 * behind.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Ixdalin.Tests.ServiceInstaller
{
    /// <summary>
    /// Runs the installer program against the service control manager stand-in (stubs/advapi32).
    /// </summary>
    public class ServiceInstallerRunTests
    {
        private const string Exe = "Ixdalin.Vms.Core.ServiceInstaller.exe";

        [Fact]
        public void InstallsAServiceWithItsRecoveryActionsAndRemovesIt()
        {
            var scmDir = Path.Combine(Path.GetTempPath(), "scm-" + Guid.NewGuid().ToString("N"));
            var stateFile = Path.Combine(scmDir, "testsvc.service");
            try
            {
                Run(scmDir, "service", Exe, "TestSvc", "Test service", "Test text", "-startup=disabled",
                    "-action type=Restart delayMilliseconds=5000", "-action type=RunCommand delayMilliseconds=0", "-failureRunCommand=notify");
                var state = File.ReadAllLines(stateFile);
                Assert.Contains("start_type=4", state);
                Assert.Contains("description=Test text", state);
                Assert.Contains("failure_actions=1/5000,3/0", state);
                Assert.Contains("failure_command=notify", state);

                Run(scmDir, "service", "remove", "TestSvc");
                Assert.False(File.Exists(stateFile));
            }
            finally
            {
                if (Directory.Exists(scmDir))
                {
                    Directory.Delete(scmDir, true);
                }
            }
        }

        private static void Run(string scmDir, params string[] args)
        {
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Exe);
            // Every argument, including the executable path, is wrapped in double quotes so that
            // values with spaces, such as "Test service" or "-action type=Restart
            // delayMilliseconds=5000", reach the program as one argument each.
            var startInfo = new ProcessStartInfo("mono", string.Join(" ", new[] { exe }.Concat(args).Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            startInfo.EnvironmentVariables["SCM_STANDIN_DIR"] = scmDir;
            startInfo.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var process = Process.Start(startInfo))
            {
                // Standard output is drained before waiting, because with RedirectStandardOutput a
                // full pipe could block the child and make the 60-second wait fail.
                process.StandardOutput.ReadToEnd();
                Assert.True(process.WaitForExit(60000));
            }
        }
    }
}
