/*
 * Model types of the device scan. They describe a device type, a device as the scan found it, and
 * the device the user assigns from it. They also include the factory that turns one into the other
 * and a progress sink that never cancels. The factory keeps the scanned device as the assigned
 * device's tag and shares its ExtraData.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.Vms.Client.ConfigClient.Scan.Model.DeviceData;

namespace Ixdalin.Vms.Client.ConfigClient.Scan.Model.Imp
{
    public class DeviceTypeInfo : IDeviceTypeInfo
    {
        public DeviceTypeInfo(DeviceCategory category, int id, bool hasAudio, string name)
        {
            Category = category;
            Id = id;
            HasAudio = hasAudio;
            Name = name;
        }

        public DeviceCategory Category { get; private set; }
        public int Id { get; private set; }
        public bool HasAudio { get; private set; }
        public string Name { get; private set; }

        /// <summary>
        /// Any code that formats the object as a string shows the type's name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }

    public class ScannedDevice : IScannedDevice
    {
        public ScannedDevice(IDeviceTypeInfo deviceType, string displayName, string networkAddress, IDeviceData scannedData, ExtraData extraData)
        {
            DeviceType = deviceType;
            DisplayName = displayName;
            NetworkAddress = networkAddress;
            ScannedData = scannedData;
            // A null extra data is replaced by an empty bag, so ExtraData is never null.
            ExtraData = extraData ?? new ExtraData();
        }

        public IDeviceTypeInfo DeviceType { get; private set; }
        public string DisplayName { get; private set; }
        public string NetworkAddress { get; private set; }
        public IDeviceData ScannedData { get; private set; }
        public ExtraData ExtraData { get; private set; }
    }

    public class AssignedDevice : IAssignedDevice
    {
        private string displayName;

        /// <summary>
        /// Owner may be null, which is what the factory passes.
        /// </summary>
        public AssignedDevice(IDeviceTypeInfo deviceType, object tag, IAssignedParentDevice owner, ExtraData extraData)
        {
            DeviceType = deviceType;
            Tag = tag;
            Owner = owner;
            ExtraData = extraData ?? new ExtraData();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public IDeviceTypeInfo DeviceType { get; private set; }

        public string DisplayName
        {
            get { return displayName; }
            // Raises PropertyChanged on every set, even when the value is unchanged. The other
            // settable properties raise nothing.
            set
            {
                displayName = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(AssignedDevicePropertyNames.DisplayName));
            }
        }

        public string NetworkAddress { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public ExtraData ExtraData { get; private set; }
        public object Tag { get; private set; }
        public IAssignedParentDevice Owner { get; private set; }
    }

    /// <summary>Makes an assigned device of a scanned one: its name, address and extra data, the default user name,
    /// and the scanned device as its tag.</summary>
    public class AssignedDeviceFactory : IAssignedDeviceFactory
    {
        private readonly IDefaultUserNameProvider userNameProvider;

        public AssignedDeviceFactory(IDefaultUserNameProvider userNameProvider)
        {
            this.userNameProvider = userNameProvider;
        }

        public IAssignedDevice Create(IScannedDevice scannedDevice)
        {
            // The ExtraData instance is shared, not copied, so a value set through the assigned
            // device is also seen through the scanned one. The initializer runs after the
            // constructor, so the DisplayName set here raises PropertyChanged before anyone can
            // have subscribed.
            return new AssignedDevice(scannedDevice.DeviceType, scannedDevice, null, scannedDevice.ExtraData)
            {
                DisplayName = scannedDevice.DisplayName,
                NetworkAddress = scannedDevice.NetworkAddress,
                UserName = userNameProvider?.GetDefaultUserName(scannedDevice.DeviceType)
            };
        }
    }

    /// <summary>
    /// Stores progress and text without showing them. RequestCancel is always false, so work given
    /// this indicator runs to its end.
    /// </summary>
    public class NullProgressIndicator : IProgressIndicator
    {
        public int Progress { get; set; }
        public string InfoText { get; set; }
        public bool RequestCancel
        {
            get { return false; }
        }
    }
}
