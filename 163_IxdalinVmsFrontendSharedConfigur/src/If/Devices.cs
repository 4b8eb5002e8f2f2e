// The configuration API's item contracts, written from the management interfaces of this part
// (IDeviceManagement, IEventAlarmManagement, ILogicalTreeManagement, IConfigurationContext): nothing
// calls a member of them yet, so they name the kinds of item only.
namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Base
{
    /// <summary>
    /// A marker with no members, shared by devices, event types, schedules, tree nodes and
    /// settings.
    /// </summary>
    public interface IConfigApiItem { }
}

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices
{
    public interface IDevice : Base.IConfigApiItem { }

    /// <summary>A device reached over the network with credentials (the Config Wizard's configuration devices).</summary>
    public interface INetworkDevice : IDevice
    {
        /// <summary>
        /// A System.Net credential holding a user name, password and domain.
        /// </summary>
        System.Net.NetworkCredential NetworkCredential { get; }
    }

    /// <summary>A device with a user password (besides its service credentials).</summary>
    public interface IUserPasswordDevice
    {
        /// <summary>
        /// Does not extend IDevice; device interfaces add it alongside INetworkDevice.
        /// </summary>
        string UserPassword { get; }
    }

    /// <summary>A device with a live password.</summary>
    public interface ILivePasswordDevice
    {
        string LivePassword { get; }
    }
}

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.StreamingGateway
{
    /// <summary>
    /// Adds both the user and live password contracts on top of the network credential, plus an
    /// HTTPS flag that the decoder contract lacks.
    /// </summary>
    public interface IStreamingGateway : INetworkDevice, IUserPasswordDevice, ILivePasswordDevice
    {
        /// <summary>
        /// An int here, while IDvrServer declares DeviceType as a string.
        /// </summary>
        int DeviceType { get; }
        string VsdkDeviceTypeName { get; }
        string NetworkAddress { get; }
        string ProgId { get; }
        string DisplayName { get; }
        bool SupportsHttps { get; }
        bool HasAudio { get; }
    }
}

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.Allegiant { public interface IAllegiant : IDevice { } }
namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.AnalogMonitorGroup { public interface IAnalogMonitorGroup : IDevice { } }
namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.Cameras { public interface ICamera : IDevice { } }
namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.Decoder
{
    /// <summary>
    /// The same shape as the gateway, but with no live password and no HTTPS flag.
    /// </summary>
    public interface IDecoder : INetworkDevice, IUserPasswordDevice
    {
        int DeviceType { get; }
        string VsdkDeviceTypeName { get; }
        string NetworkAddress { get; }
        string ProgId { get; }
        string DisplayName { get; }
        bool HasAudio { get; }
    }
}
namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.Dibos { public interface IDibosServer : IDevice { } }
namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.Dvr
{
    /// <summary>
    /// Has only network credentials: no user password, VsdkDeviceTypeName or HasAudio.
    /// </summary>
    public interface IDvrServer : INetworkDevice
    {
        string DeviceType { get; }
        string NetworkAddress { get; }
        string ProgId { get; }
        string DisplayName { get; }
    }
}
namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.Encoder
{
    /// <summary>
    /// Carries network credentials only, with neither password interface.
    /// </summary>
    public interface IEncoder : INetworkDevice
    {
        string Prog { get; }
        int DeviceType { get; }
        string VsdkDeviceTypeName { get; }
        string NetworkAddress { get; }
        string DisplayName { get; }
        bool HasAudio { get; }
    }
}
namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.Network
{
    /// <summary>
    /// A configuration item that does not derive from IDevice.
    /// </summary>
    public interface IPortMapping : Base.IConfigApiItem { }
}
namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.Nvr
{
    public interface INvr : IDevice { }
    public interface IVidosNvr : IDevice { }
}
namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.OtherDevices
{
    public interface IAdam : IDevice { }
    public interface IAtm : IDevice { }
    public interface IPosBridge : IDevice { }
    public interface ISmtp : IDevice { }
    public interface IVirtualInput : IDevice { }
    public interface IKeyboard : IDevice { }
    public interface IMobileVideoService : IDevice { }
    public interface IESeriesStorage : IDevice { }
}
namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.Vrm
{
    public interface IBaseVrm : IDevice { }
    /// <summary>
    /// Derives from IBaseVrm and adds only the pool list.
    /// </summary>
    public interface IVrm : IBaseVrm
    {
        System.Collections.Generic.IEnumerable<IVrmPool> Pools { get; }
    }

    /// <summary>A pool of a VRM (numbered from 1) and the streaming gateways it records.</summary>
    public interface IVrmPool : IDevice
    {
        int Number { get; }
        System.Collections.Generic.IEnumerable<StreamingGateway.IStreamingGateway> StreamingGateways { get; }
    }
}
namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.Workstation { public interface IWorkstation : IDevice { } }

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.EventsAlarms
{
    public interface IEventType : Base.IConfigApiItem { }
    /// <summary>
    /// Unlike the other contracts here, it derives from nothing.
    /// </summary>
    public interface IEventStateCondition { }
}

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Recording
{
    public interface IRecordingSchedule : Base.IConfigApiItem { }
    /// <summary>
    /// A bare interface that does not derive from IConfigApiItem.
    /// </summary>
    public interface IRecordingManagement { }

    /// <summary>How an event's schedule is used when it is assigned (IEventAlarmManagement.AssignSchedule).</summary>
    public enum ScheduleUsage { Recording, Alarm }
}

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.LogicalTree
{
    public interface ILogicalTreeNode : Base.IConfigApiItem { }
    /// <summary>
    /// A root node is itself a node, so code written for nodes also accepts it.
    /// </summary>
    public interface ILogicalTreeRootNode : ILogicalTreeNode { }
}

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If
{
    public interface ISystemSettingsManagement
    {
        /// <summary>
        /// Gives a read-only view; the two values change only through the setter methods below.
        /// </summary>
        SystemSettings.ISystemSettings GetSystemSettings();

        void SetEnforceDefaultPassword(bool enforceDefaultPassword);

        void SetDefaultPassword(string defaultPassword);
    }
}

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Users
{
    public interface IUserAccessManagement
    {
        /// <summary>
        /// The single top-level user group.
        /// </summary>
        UserAccess.IUserGroupRoot UserGroupRoot { get; }
    }
}

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices
{
    /// <summary>Whether a read from a device was let through with the given credentials (045's ONVIF reads).</summary>
    public enum AuthenticationState
    {
        /// <summary>
        /// Listed first, so it is the value of default(AuthenticationState).
        /// </summary>
        Unknown,
        Ok
    }
}
