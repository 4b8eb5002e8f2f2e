// Stand-in for the central server's intrusion panel devices: an area, a door and a point of a panel that take the
// operators' commands and keep the state they were switched to (no panel protocol behind them).
using System;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using Ixdalin.Vms.Core.IntrusionPanel;

namespace Ixdalin.Vms.Backend.CentralServer.IntrusionPanelDevices
{
    public abstract class PanelDevice : IDevice
    {
        protected PanelDevice(Guid id, string name)
        {
            Id = id;
            Name = name;
        }

        public Guid Id { get; }

        public string Name { get; }

        public string QualifiedTypeName => GetType().FullName;
    }

    public class IntrusionPanelArea : PanelDevice, IIntrusionPanelArea
    {
        public IntrusionPanelArea(Guid id, string name) : base(id, name)
        {
        }

        public bool Armed { get; private set; }

        public bool BellsSilenced { get; private set; }

        public void Arm(TypeOfArming typeOfArming)
        {
            Armed = typeOfArming != TypeOfArming.Disarm;
        }

        public void SilenceBells()
        {
            BellsSilenced = true;
        }
    }

    public class IntrusionPanelDoor : PanelDevice, IIntrusionPanelDoor
    {
        public IntrusionPanelDoor(Guid id, string name) : base(id, name)
        {
        }

        public bool Locked { get; private set; } = true;

        public bool Secured { get; private set; }

        public void SendCommand(DoorCommand doorCommand)
        {
            switch (doorCommand)
            {
                case DoorCommand.Lock: Locked = true; break;
                case DoorCommand.Unlock: Locked = false; Secured = false; break;
                case DoorCommand.Secure: Locked = true; Secured = true; break;
                case DoorCommand.Unsecure: Secured = false; break;
                case DoorCommand.Cycle: Locked = true; Secured = false; break;
            }
        }
    }

    public class IntrusionPanelPoint : PanelDevice, IIntrusionPanelPoint
    {
        public IntrusionPanelPoint(Guid id, string name) : base(id, name)
        {
        }

        public bool Bypassed { get; private set; }

        public void SwitchBypassMode(BypassMode bypassMode)
        {
            Bypassed = bypassMode == BypassMode.Bypass;
        }
    }
}
