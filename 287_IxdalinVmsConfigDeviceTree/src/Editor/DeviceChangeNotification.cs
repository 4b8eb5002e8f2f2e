using ObjectRepository.Packages.Nvr;

namespace Ixdalin.Vms.Config.Editor
{
    /// <summary>
    /// An editor that wants to hear when a device it may show was changed elsewhere (renamed in the tree, a
    /// recorder changed by the configuration control).
    /// </summary>
    public interface INotifiableDeviceEditor
    {
        void DeviceChanged(object device);
    }

    /// <summary>Tells the editors registered with it that a recorder (VRM) changed.</summary>
    public interface IDeviceChangedNotifier
    {
        void Register(INotifiableDeviceEditor receiver);

        void Unregister(INotifiableDeviceEditor receiver);

        void RaiseDeviceChanged(BaseVrmDataObject vrm);
    }
}
