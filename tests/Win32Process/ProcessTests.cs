/*
 * Compares the ParentId of Ixdalin.Diagnostics.Process with the PPid line of /proc/self/status, so
 * it needs a Linux procfs.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Ixdalin.Tests.Win32Process
{
    public class ProcessTests
    {
        [Fact]
        public void ParentIdIsThePpidTheKernelReports()
        {
            // Substring(5) drops the "PPid:" prefix, and Trim removes the tab before the number.
            string ppid = File.ReadAllLines("/proc/self/status").Single(line => line.StartsWith("PPid:")).Substring(5).Trim();

            Assert.Equal(int.Parse(ppid), Ixdalin.Diagnostics.Process.GetCurrentProcess().ParentId);
        }
    }
}
