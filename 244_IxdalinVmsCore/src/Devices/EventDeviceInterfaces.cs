using System;

namespace Ixdalin.Vms.Core
{
    // The further device capabilities the event registry (149's EventTypePropertiesProvider) files its
    // event types under, with the event members it names.

    public interface ICompoundEvent
    {
    }

    public interface INvr
    {
    }

    public interface IIvmdMotionDetect
    {
    }

    public interface IFireOrSmokeState
    {
    }

    public interface IRMonTrafficWatcher
    {
    }

    public interface IRMonEventReceiver
    {
    }

    public interface ICameraGlobalChangeState
    {
    }

    public interface IStorageState
    {
    }

    public interface IDvrSystemEvents
    {
    }

    public interface IFcr
    {
    }

    public interface IAuthentication
    {
    }

    public interface IAuthenticationRejected
    {
    }

    public interface IBackup
    {
    }

    public interface ISystemEvent
    {
    }

    public interface ISnmpTrapReceiver
    {
    }

    public interface IUserEvent
    {
    }

    public interface ITrs
    {
    }

    public interface ITrsOperationState
    {
    }

    public interface IAcsReader
    {
    }

    public interface IAcsDoor
    {
    }

    public interface ILpr
    {
    }

    public interface IAudioAlarm
    {
    }

    public interface ISdCardLifespanStatus
    {
    }

    public interface ITimeSynchronizationFailed
    {
    }

    public interface ITaskActivityMonitor
    {
    }

    public interface IRecordingMonitoringState
    {
    }

    /// <summary>
    /// A recorder that also reports when a disk becomes full and when it has room again.
    /// </summary>
    public interface IRecorderDeviceEx : IRecorderDevice
    {
        event DiskEventDlgt DiskFullEvent;

        event DiskEventDlgt DiskNotFullEvent;
    }

    public interface IFaceRecognitionEvent
    {
        event EventHandler FaceRecognitionEvent;
    }

    public interface IOnvifGeneric
    {
        event EventHandler OnvifGenericEvent01;

        event EventHandler OnvifGenericEvent02;

        event EventHandler OnvifGenericEvent03;
    }

    /// <summary>
    /// The operators' actions on intrusion panels that the server logs as events.
    /// </summary>
    public interface IUserActions
    {
        event EventHandler AreaArmedEvent;

        event EventHandler AreaDisarmedEvent;

        event EventHandler AreaForceArmedEvent;

        event EventHandler AreaBellsSilencedEvent;

        event EventHandler DoorLockedEvent;

        event EventHandler DoorUnlockedEvent;

        event EventHandler DoorSecuredEvent;

        event EventHandler DoorUnsecuredEvent;

        event EventHandler DoorCycledEvent;

        event EventHandler PointBypassedEvent;

        event EventHandler PointUnbypassedEvent;
    }

    /// <summary>
    /// The event manager's own event (alarm state changes are raised as events of it).
    /// </summary>
    public class GartevoEvent
    {
    }

    /// <summary>
    /// The event manager's resources: the event tree files the alarm state change events under it
    /// (their names are in this assembly's Ixdalin.Vms.Core.Resources.Resources).
    /// </summary>
    public static class EventMgrResources
    {
    }
}
