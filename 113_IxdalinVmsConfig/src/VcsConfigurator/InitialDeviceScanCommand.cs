using System;
using Ixdalin.HostApplication.Api;

namespace Ixdalin.Vms.Config.InitialScan
{
    /// <summary>
    /// The host command that starts the initial device scan; the scan wizard (125) is not in the build, so running
    /// the command fails.
    /// </summary>
    public class InitialDeviceScanCommand : ICommand
    {
        public string Name
        {
            get { return "InitialDeviceScan"; }
        }

        public void Execute()
        {
            throw new NotSupportedException("The initial device scan (125) is not in the build.");
        }
    }
}
