using ObjectRepository;

namespace Ixdalin.Vms.Config.VcsConfigurator.View
{
    /// <summary>What a VCS configuration dialog is opened for.</summary>
    public enum VcsConfigDialogMode
    {
        Password
    }

    /// <summary>A VCS configuration dialog of IP devices (132's dialogs implement it).</summary>
    public interface IIpConfigDialog
    {
        void ShowDialog();
    }

    /// <summary>Makes the VCS configuration dialog of a mode for the configuration.</summary>
    public interface IIpConfigDialogFactory
    {
        IIpConfigDialog Create(ObjectBroker broker, VcsConfigDialogMode mode);
    }
}

namespace Ixdalin.Vms.Config.VcsConfigurator.View
{
    /// <summary>
    /// The factory of the VCS configuration dialogs; the dialogs (132) are not in the build, so none can be made.
    /// </summary>
    public class IpConfigDialogFactory : IIpConfigDialogFactory
    {
        public IIpConfigDialog Create(ObjectBroker broker, VcsConfigDialogMode mode)
        {
            throw new System.NotSupportedException("The VCS configuration dialogs (132) are not in the build.");
        }
    }
}
