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

namespace Ixdalin.Vms.Config.VcsConfigurator.DefaultPassword
{
    /// <summary>
    /// The host command that opens the default password dialog; the dialog's part (132) is not in the build, so
    /// running the command fails.
    /// </summary>
    public class DefaultPasswordCommand : ICommand
    {
        public string Name
        {
            get { return "DefaultPassword"; }
        }

        public void Execute()
        {
            throw new NotSupportedException("The default password dialog (132) is not in the build.");
        }
    }
}
