namespace Ixdalin.Vms.Config.VcsConfigurator
{
    /// <summary>The account of a VCS device a command runs with.</summary>
    public enum VcsUserEnum
    {
        Service,
        User,
        Live
    }
}

namespace Ixdalin.Vms.Config.VcsConfigurator.DeviceCommands
{
    /// <summary>A device a device command runs on (nothing in the files reads it).</summary>
    public interface IDevice
    {
    }
}
