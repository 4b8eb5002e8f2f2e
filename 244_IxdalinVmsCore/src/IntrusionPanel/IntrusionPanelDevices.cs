namespace Ixdalin.Vms.Core.IntrusionPanel
{
    // The intrusion panel devices and states the event registry (149's EventTypePropertiesProvider)
    // names, with the members it names.

    public interface IIntrusionPanelDevice
    {
    }

    /// <summary>An area of an intrusion panel; the operators' commands go to the panel (device control service).</summary>
    public interface IIntrusionPanelArea
    {
        void Arm(TypeOfArming typeOfArming);

        void SilenceBells();
    }

    public interface IIntrusionPanelPoint
    {
        void SwitchBypassMode(BypassMode bypassMode);
    }

    public interface IIntrusionPanelDoor
    {
        void SendCommand(DoorCommand doorCommand);
    }

    /// <summary>How an area is to be switched (the device control service's values, by name).</summary>
    public enum TypeOfArming
    {
        ArmSingleArea,
        ForceArmSingleArea,
        Disarm,
    }

    public enum DoorCommand
    {
        Lock,
        Unlock,
        Secure,
        Unsecure,
        Cycle,
    }

    public enum BypassMode
    {
        Bypass,
        Unbypass,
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
