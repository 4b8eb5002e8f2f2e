using System.Collections.Generic;
using System.ComponentModel;
using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.Vms.Client.ConfigClient.Scan.Model.DeviceData;

namespace Ixdalin.Vms.Client.ConfigClient.Scan.Model
{
    /// <summary>The type of a scanned or assigned device: its category, hardware type id, audio and name.</summary>
    public interface IDeviceTypeInfo
    {
        DeviceCategory Category { get; }
        int Id { get; }
        bool HasAudio { get; }
        string Name { get; }
    }

    /// <summary>A device the scan found, as the select page lists it.</summary>
    public interface IScannedDevice
    {
        IDeviceTypeInfo DeviceType { get; }
        string DisplayName { get; }
        string NetworkAddress { get; }
        IDeviceData ScannedData { get; }
        ExtraData ExtraData { get; }
    }

    /// <summary>A device the wizard adds or updates: Tag holds the scanned device (or the data object it came
    /// from), Owner the parent it is assigned to (null in a plain list).</summary>
    public interface IAssignedDevice : INotifyPropertyChanged
    {
        IDeviceTypeInfo DeviceType { get; }
        string DisplayName { get; set; }
        string NetworkAddress { get; set; }
        string UserName { get; set; }
        string Password { get; set; }
        ExtraData ExtraData { get; }
        object Tag { get; }
        IAssignedParentDevice Owner { get; }
    }

    /// <summary>An assigned device other devices are assigned to (a VRM pool, a gateway).</summary>
    public interface IAssignedParentDevice : IAssignedDevice
    {
        bool AcceptsDeviceCategory(DeviceCategory category);
    }

    /// <summary>Makes the assigned device of a scanned one.</summary>
    public interface IAssignedDeviceFactory
    {
        IAssignedDevice Create(IScannedDevice scannedDevice);
    }

    /// <summary>The user name a new device's credentials start with.</summary>
    public interface IDefaultUserNameProvider
    {
        string GetDefaultUserName(IDeviceTypeInfo deviceType);
    }

    /// <summary>Progress of a commit: percentage, text, and whether the user asked to cancel.</summary>
    public interface IProgressIndicator
    {
        int Progress { get; set; }
        string InfoText { get; set; }
        bool RequestCancel { get; }
    }

    /// <summary>The objects every wizard of one factory shares.</summary>
    public interface IHelperObjectsProvider
    {
        Client.ConfigClient.ConfigSizeChecker ConfigSizeChecker { get; }
        Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities.ICheckSoftwareVersion SoftwareVersionChecker { get; }
        IAssignedDeviceFactory AssignedDeviceFactory { get; }
        Ixdalin.Vms.Config.DeviceStatePinger.ICallbackDeviceStatePinger DeviceStatePinger { get; }
        Ixdalin.Vms.Config.DeviceStatePinger.Imp.VsdkCallbackDeviceStatePinger VsdkDeviceStatePinger { get; }
    }

    public static class AssignedDevicePropertyNames
    {
        public const string DisplayName = "DisplayName";
    }
}
