/*
 * Passes intrusion panel commands to one server's device control service. Each method forwards its
 * arguments, including the caller's authorization context, unchanged to the service call of the
 * same name on the current session.
 */
using System;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Shared.Communication.Client;
using Ixdalin.Vms.Shared.WebServices.Contracts.DeviceControl;
using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;

namespace Ixdalin.Vms.Frontend.OpClient.Wcf
{
    /// <summary>
    /// The device control connection to one server; the device controllers (relays, intrusion
    /// panels, recording) call the server's device control service through it.
    /// </summary>
    public interface IDeviceControlServiceClient
    {
        /// <summary>
        /// The server identifies the area by areaId. The caller's authorization context goes along
        /// with each command.
        /// </summary>
        void ArmIntrusionPanelArea(Guid areaId, TypeOfArming typeOfArming, AuthorizationContext authContext);

        void SilenceBellsForIntrusionPanelArea(Guid areaId, AuthorizationContext authContext);

        void SendCommandToIntrusionPanelDoor(Guid doorId, DoorCommand doorCommand, AuthorizationContext authContext);

        /// <summary>
        /// Sets the bypass mode of the point named by pointId.
        /// </summary>
        void SwitchIntrusionPanelPointsBypassMode(Guid pointId, BypassMode bypassMode, AuthorizationContext authContext);
    }

    /// <summary>
    /// Client of the server's device control service.
    /// </summary>
    public sealed class DeviceControlServiceClient : SingleSiteClient<IDeviceControlService, IDeviceControlServiceClient>, IDeviceControlServiceClient
    {
        public DeviceControlServiceClient(ICentralServerProxyInfo parent, IClient<IDeviceControlService> communicationClient)
            : base(parent, communicationClient)
        {
        }

        public void ArmIntrusionPanelArea(Guid areaId, TypeOfArming typeOfArming, AuthorizationContext authContext)
        {
            // Nothing is caught, so a failing call propagates its exception to the device
            // controller that issued the command.
            Client.Session.CallOperation(service => service.ArmIntrusionPanelArea(areaId, typeOfArming, authContext));
        }

        public void SilenceBellsForIntrusionPanelArea(Guid areaId, AuthorizationContext authContext)
        {
            Client.Session.CallOperation(service => service.SilenceBellsForIntrusionPanelArea(areaId, authContext));
        }

        public void SendCommandToIntrusionPanelDoor(Guid doorId, DoorCommand doorCommand, AuthorizationContext authContext)
        {
            Client.Session.CallOperation(service => service.SendCommandToIntrusionPanelDoor(doorId, doorCommand, authContext));
        }

        public void SwitchIntrusionPanelPointsBypassMode(Guid pointId, BypassMode bypassMode, AuthorizationContext authContext)
        {
            Client.Session.CallOperation(service => service.SwitchIntrusionPanelPointsBypassMode(pointId, bypassMode, authContext));
        }
    }
}
