namespace Ixdalin.Vms.SDK.Internal.ManagersServer
{
    using System;

    /// <summary>
    /// The device manager of the central server's own API: a device of the server by its id.
    /// </summary>
    public class DeviceManager : IDeviceManager
    {
        public Device GetDeviceById(Guid id)
        {
            return new Device(id);
        }
    }
}
