/*
 * Declares what SDK code can reach on a server. IServerApi exposes one manager per area, and
 * IDeviceManager looks devices up by id. The other manager interfaces in this file declare no
 * members, so through this API they serve only as the types of IServerApi's properties.
 * ISystemTimeManager, declared next to SystemTimeInfo, is the one that returns time zone data.
 */
namespace Ixdalin.Vms.SDK
{
    using System;

    /// <summary>
    /// The managers of a server, as server-side scripts and SDK code see it (the central server's is LocalServerApi).
    /// A manager the server does not provide is null.
    /// </summary>
    public interface IServerApi
    {
        IDeviceManager DeviceManager { get; }

        ICameraManager CameraManager { get; }

        IDomeCameraManager DomeCameraManager { get; }

        IInputManager InputManager { get; }

        IVirtualInputManager VirtualInputManager { get; }

        IRelayManager RelayManager { get; }

        IDecoderManager DecoderManager { get; }

        ISequenceManager SequenceManager { get; }

        IAnalogMonitorManager AnalogMonitorManager { get; }

        IRecorderManager RecorderManager { get; }

        ICompoundEventManager CompoundEventManager { get; }

        IScheduleManager ScheduleManager { get; }

        IMatrixManager MatrixManager { get; }

        ILogbook Logbook { get; }

        ISendManager SendManager { get; }

        IAlarmManager AlarmManager { get; }

        IAlarmConfigurationManager AlarmConfigurationManager { get; }

        IEventManager EventManager { get; }

        ILicenseChecker LicenseChecker { get; }

        /// <summary>
        /// Yields SystemTimeInfo entries, each tagged as Server or Client.
        /// </summary>
        ISystemTimeManager SystemTimeManager { get; }

        IConfigurationManager ConfigurationManager { get; }

        IIntrusionPanelAreaManager IntrusionPanelAreaManager { get; }

        IIntrusionPanelDoorManager IntrusionPanelDoorManager { get; }

        IIntrusionPanelPointManager IntrusionPanelPointManager { get; }

        IAccessSystemDoorManager AccessSystemDoorManager { get; }

        IAccessSystemReaderManager AccessSystemReaderManager { get; }

        IServerInformationManager ServerInformationManager { get; }

        IStorageManager StorageManager { get; }
    }

    /// <summary>
    /// The devices of the server by id; an unknown id gives a device with an empty id (IsNull).
    /// </summary>
    public interface IDeviceManager
    {
        Device GetDeviceById(Guid id);
    }

    /// <summary>
    /// Declares no members: a caller that gets this from IServerApi can only test it for null or
    /// pass it on.
    /// </summary>
    public interface IInputManager
    {
    }

    public interface IRelayManager
    {
    }

    public interface IAnalogMonitorManager
    {
    }

    public interface IRecorderManager
    {
    }

    public interface ICompoundEventManager
    {
    }

    public interface IScheduleManager
    {
    }

    public interface IMatrixManager
    {
    }

    public interface ILogbook
    {
    }

    public interface ISendManager
    {
    }

    public interface IAlarmManager
    {
    }

    public interface IAlarmConfigurationManager
    {
    }

    public interface ILicenseChecker
    {
    }

    public interface IConfigurationManager
    {
    }

    public interface IIntrusionPanelAreaManager
    {
    }

    public interface IIntrusionPanelDoorManager
    {
    }

    public interface IIntrusionPanelPointManager
    {
    }

    public interface IAccessSystemDoorManager
    {
    }

    public interface IAccessSystemReaderManager
    {
    }

    public interface IServerInformationManager
    {
    }

    public interface IStorageManager
    {
    }
}
