namespace Ixdalin.Vms.Core.IntrusionPanel
{
    // The intrusion panel devices and states the event registry (149's EventTypePropertiesProvider)
    // names, with the members it names.

    public interface IIntrusionPanelDevice
    {
    }

    public interface IIntrusionPanelArea
    {
    }

    public interface IIntrusionPanelPoint
    {
    }

    public interface IIntrusionPanelDoor
    {
    }

    public enum AreaState
    {
    }

    public enum IntrusionPanelDoorState
    {
    }

    public enum IntrusionPanelAlarmState
    {
        DoorLeftOpenedState,
        KeypadPanicAlarmState,
        FireAlarmState,
        FireSupervisionState,
        GasAlarmState,
        MedicalAlarmState,
    }

    /// <summary>
    /// The events an intrusion panel area reports besides its state.
    /// </summary>
    public enum AreaEventData
    {
        DuressEvent,
    }
}
