/*
 * Carries out operator commands on intrusion panel areas, doors and points. Each command maps its
 * contract enum to a permission directive. It then fetches the device by id through GetDevice,
 * which checks the context, the device kind and the permission, in that order. Finally it runs the
 * device call inside Run, so any device failure reaches the client as the service's device control
 * error.
 */
using System;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Core.IntrusionPanel;
using Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess;
using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;
using Contract = Ixdalin.Vms.Shared.WebServices.Contracts.DeviceControl;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DeviceControlService.Controllers
{
    /// <summary>
    /// The operators' intrusion panel commands: each goes to the area, door or point device the event manager holds,
    /// when the user group is not denied the command's directive on that intrusion panel entity.
    /// </summary>
    internal class IntrusionPanelController : BaseController
    {
        private readonly IEventManager eventManager;

        internal IntrusionPanelController(DeviceControlServiceExceptionsProvider exceptionsProvider, DeviceControlServiceHelperProvider helperProvider, PermissionsValidator permissionsValidator, IEventManager eventManager)
            : base(exceptionsProvider, helperProvider, permissionsValidator)
        {
            this.eventManager = eventManager;
        }

        public void ArmIntrusionPanelArea(Guid areaId, Contract.TypeOfArming typeOfArming, AuthorizationContext authContext)
        {
            // Disarm and ForceArmSingleArea get their own directives; every other arming type is
            // checked against IntrusionPanelArmAreas.
            var directive = typeOfArming == Contract.TypeOfArming.Disarm ? Directive.IntrusionPanelDisarmAreas
                : typeOfArming == Contract.TypeOfArming.ForceArmSingleArea ? Directive.IntrusionPanelForceArmAreas : Directive.IntrusionPanelArmAreas;
            var area = GetDevice<IIntrusionPanelArea>(areaId, "areaId", directive, authContext);
            Run(() => area.Arm(DeviceControlServiceEnumsConverter.Convert<TypeOfArming>(typeOfArming)));
        }

        public void SilenceBellsForIntrusionPanelArea(Guid areaId, AuthorizationContext authContext)
        {
            var area = GetDevice<IIntrusionPanelArea>(areaId, "areaId", Directive.IntrusionPanelSilenceBellsForAreas, authContext);
            Run(() => area.SilenceBells());
        }

        public void SendCommandToIntrusionPanelDoor(Guid doorId, Contract.DoorCommand doorCommand, AuthorizationContext authContext)
        {
            // Unlock and Cycle get their own directives, and Lock is checked against
            // Directive.Access. Any other command falls to IntrusionPanelSecureAndUnsecureDoors.
            var directive = doorCommand == Contract.DoorCommand.Unlock ? Directive.IntrusionPanelUnlockDoors
                : doorCommand == Contract.DoorCommand.Cycle ? Directive.IntrusionPanelCycleDoors
                : doorCommand == Contract.DoorCommand.Lock ? Directive.Access : Directive.IntrusionPanelSecureAndUnsecureDoors;
            var door = GetDevice<IIntrusionPanelDoor>(doorId, "doorId", directive, authContext);
            // The contract enum is converted to the core DoorCommand only after the permission
            // check has passed.
            Run(() => door.SendCommand(DeviceControlServiceEnumsConverter.Convert<DoorCommand>(doorCommand)));
        }

        public void SwitchIntrusionPanelPointsBypassMode(Guid pointId, Contract.BypassMode bypassMode, AuthorizationContext authContext)
        {
            var point = GetDevice<IIntrusionPanelPoint>(pointId, "pointId", Directive.IntrusionPanelBypassPoints, authContext);
            Run(() => point.SwitchBypassMode(DeviceControlServiceEnumsConverter.Convert<BypassMode>(bypassMode)));
        }

        private T GetDevice<T>(Guid deviceId, string parameterName, Directive directive, AuthorizationContext authContext) where T : class
        {
            // The context is validated before anything else, so a bad context fails even for an
            // unknown id.
            ValidateContextOrThrow(authContext);
            // The as-cast gives null both for an unknown id and for a device of another kind, such
            // as a door id passed to ArmIntrusionPanelArea. Both cases produce the same invalid
            // argument error.
            var device = eventManager.GetDevice(deviceId) as T;
            if (device == null)
            {
                throw ExceptionsProvider.GetInvalidArgumentException(parameterName, $"Specified entity ID ('{deviceId}') does not exist or is not an intrusion panel device of this kind.");
            }

            // Every device kind is checked with the IntrusionPanel entity type; only the directive
            // differs from command to command.
            if (!PermissionsValidator.ValidateEntityPermission(deviceId, (int)EntityTypeAll.IntrusionPanel, authContext, directive))
            {
                throw ExceptionsProvider.GetEntityAccessException("Device does not exist or caller lacks device permissions", authContext);
            }

            return device;
        }

        private void Run(Action command)
        {
            try
            {
                command();
            }
            catch (Exception e)
            {
                // Only the original exception's message is kept; its type and stack trace do not
                // reach the caller.
                throw ExceptionsProvider.GetDeviceControlException(e.Message);
            }
        }
    }
}
