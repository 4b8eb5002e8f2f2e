using System;
using System.Diagnostics;
using System.IO;
using Ixdalin.ServiceRestarter;
using Xunit;

namespace Ixdalin.Tests.ServiceRestarter
{
    public class KillPathTests
    {
        /// <summary>
        /// P6's kill path: the process of a service (found through WMI by the service's display name) is killed.
        /// </summary>
        [Fact]
        public void TerminateProcessKillsTheProcessOfTheServiceFoundByItsDisplayName()
        {
            string dir = Path.Combine(Path.GetTempPath(), "killpath-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string exe = Path.Combine(dir, "killpathsvc");
            File.Copy("/bin/sleep", exe);
            Process.Start("chmod", "+x " + exe).WaitForExit();
            using (Process service = Process.Start(exe, "60"))
            {
                // Until the child has run exec it bears the test host's name, which the kill path would look for.
                for (int i = 0; i < 100 && File.ReadAllText("/proc/" + service.Id + "/comm").Trim() != "killpathsvc"; i++)
                {
                    System.Threading.Thread.Sleep(50);
                }

                File.WriteAllText(Path.Combine(dir, "killpathsvc.service"), "name=KillPathSvc\ndisplay_name=Kill Path Service\nstatus=3\nstop_hangs=1\n");
                File.WriteAllText(Path.Combine(dir, "killpathsvc.pid"), service.Id.ToString());
                string before = Environment.GetEnvironmentVariable("SCM_STANDIN_DIR");
                Environment.SetEnvironmentVariable("SCM_STANDIN_DIR", dir);
                try
                {
                    new ServiceRestarterHelper().TerminateProcess("Kill Path Service", 5000, false);
                }
                finally
                {
                    Environment.SetEnvironmentVariable("SCM_STANDIN_DIR", before);
                }

                Assert.True(service.WaitForExit(5000));
            }
        }
    }
}
