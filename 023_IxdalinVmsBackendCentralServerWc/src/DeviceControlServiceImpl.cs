/*
 * Serves the device control contract. For each session it builds one set of controllers from the
 * host's static services and forwards every operation unchanged to one of them. The exceptions
 * provider, helper provider and permissions validator are made once in the constructor and shared
 * by all four controllers. Checks and error shapes are therefore the same whichever operation is
 * called. Each call returns whatever its controller returns or throws.
 */
using System;
using System.ServiceModel;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.DeviceControlService.Controllers;
using Ixdalin.Vms.Shared.WebServices.Contracts.DeviceControl;
using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;
using Ixdalin.Vms.Shared.WebServices.Contracts.VersionInformation;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DeviceControlService
{
    /// <summary>
    /// Implementation of the IDeviceControlService interface: one instance per session, each
    /// operation handed to the controller of its kind (exports, logbook, the others).
    /// </summary>
    [ServiceBehavior(
        InstanceContextMode = InstanceContextMode.PerSession,
        ConcurrencyMode = ConcurrencyMode.Single,
        AddressFilterMode = AddressFilterMode.Any)]
    public class DeviceControlServiceImpl : IDeviceControlService, IVersion
    {
        /// <summary>
        /// Typed as the interface, while the other three controllers are held as their concrete
        /// classes.
        /// </summary>
        private readonly IExportsController exportsController;
        private readonly LogbookController logbookController;
        private readonly GenericController genericController;
        private readonly IntrusionPanelController intrusionPanelController;

        /// <summary>
        /// Runs once per session because of InstanceContextMode.PerSession. It reads
        /// DeviceControlServiceHost's static members at that moment, so those must be set before
        /// the first client session opens.
        /// </summary>
        public DeviceControlServiceImpl()
        {
            // With no data access factory, the helper provider gets a null service rather than
            // this constructor throwing.
            var factory = DeviceControlServiceHost.DataAccessServiceFactory;
            var exceptionsProvider = new DeviceControlServiceExceptionsProvider();
            var helperProvider = new DeviceControlServiceHelperProvider(factory == null ? null : factory.CreateService(),
                DeviceControlServiceHost.EventManager, DeviceControlServiceHost.ObjectBroker);
            // The validator works through the same exceptions and helper providers that the
            // controllers receive.
            var permissionsValidator = new PermissionsValidator(exceptionsProvider, helperProvider);

            exportsController = new ExportsController(exceptionsProvider, helperProvider, permissionsValidator,
                DeviceControlServiceHost.LogonSchedule, DeviceControlServiceHost.ArchiveExporter, DeviceControlServiceHost.UserPermissions);
            logbookController = new LogbookController(exceptionsProvider, helperProvider, permissionsValidator);
            genericController = new GenericController(exceptionsProvider, helperProvider, permissionsValidator,
                DeviceControlServiceHost.EventManager, DeviceControlServiceHost.VirtualInputManager, DeviceControlServiceHost.SendManager);
            intrusionPanelController = new IntrusionPanelController(exceptionsProvider, helperProvider, permissionsValidator, DeviceControlServiceHost.EventManager);
        }

        /// <summary>
        /// Reports ServiceVersions.DeviceControlCurrentVersion, the same value for every session.
        /// </summary>
        public Version GetVersion()
        {
            return ServiceVersions.DeviceControlCurrentVersion;
        }

        /// <summary>
        /// Each operation below passes its arguments straight to one controller. Validation,
        /// permission checks and errors all belong to that controller.
        /// </summary>
        public Guid CameraExport(ExportSetting exportSetting)
        {
            return exportsController.CameraExport(exportSetting);
        }

        public long EstimateExportSize(ExportSetting exportSetting)
        {
            return exportsController.EstimateExportSize(exportSetting);
        }

        public bool CancelExport(Guid exportId, AuthorizationContext authContext)
        {
            return exportsController.CancelExport(exportId, authContext);
        }

        public ExportStateInfo[] GetExportStates(Guid[] exportIds)
        {
            return exportsController.GetExportStates(exportIds);
        }

        /// <summary>
        /// Returns the full ExportResult contract type, whose EncryptionPassword the factory fills
        /// only for the full shape. GetSafeExportResults returns the safe shape instead.
        /// </summary>
        [Obsolete("Use GetSafeExportResults instead.")]
        public ExportResult[] GetExportResults(Guid[] exportIds, DateTime? initiatedAfter, DateTime? initiatedBefore, AuthorizationContext authContext)
        {
            return exportsController.GetExportResults(exportIds, initiatedAfter, initiatedBefore, authContext);
        }

        public SafeExportResult[] GetSafeExportResults(Guid[] exportIds, DateTime? initiatedAfter, DateTime? initiatedBefore, AuthorizationContext authContext)
        {
            return exportsController.GetSafeExportResults(exportIds, initiatedAfter, initiatedBefore, authContext);
        }

        public DriveDescription[] GetAvailableDrives()
        {
            return exportsController.GetAvailableDrives();
        }

        /// <summary>
        /// Logbook writes go to logbookController. The camera data, virtual input, e-mail and SMS
        /// calls go to genericController, and the four intrusion panel calls go to
        /// intrusionPanelController.
        /// </summary>
        public void WriteToLogbook(string message, AuthorizationContext authContext)
        {
            logbookController.WriteToLogbook(message, authContext);
        }

        public void SendCameraData(Guid cameraEntityId, string applicationId, DateTime dateTimeUtc, string[] dataStrings, AuthorizationContext authContext)
        {
            genericController.SendCameraData(cameraEntityId, applicationId, dateTimeUtc, dataStrings, authContext);
        }

        public void SendVirtualInputData(Guid virtualInputEntityId, string[] dataStrings, ulong externalId, AuthorizationContext authContext)
        {
            genericController.SendVirtualInputData(virtualInputEntityId, dataStrings, externalId, authContext);
        }

        public void SendEmail(Guid emailProviderId, string receivers, string subject, string message, AuthorizationContext authContext)
        {
            genericController.SendEmail(emailProviderId, receivers, subject, message, authContext);
        }

        public void SendSms(Guid smsProviderId, string phoneNumberReceiver, string message, AuthorizationContext authContext)
        {
            genericController.SendSms(smsProviderId, phoneNumberReceiver, message, authContext);
        }

        /// <summary>
        /// With ConcurrencyMode.Single, a session's instance handles one of these calls at a time,
        /// so a slow device command holds up that session's next call.
        /// </summary>
        public void ArmIntrusionPanelArea(Guid areaId, TypeOfArming typeOfArming, AuthorizationContext authContext)
        {
            intrusionPanelController.ArmIntrusionPanelArea(areaId, typeOfArming, authContext);
        }

        public void SilenceBellsForIntrusionPanelArea(Guid areaId, AuthorizationContext authContext)
        {
            intrusionPanelController.SilenceBellsForIntrusionPanelArea(areaId, authContext);
        }

        public void SendCommandToIntrusionPanelDoor(Guid doorId, DoorCommand doorCommand, AuthorizationContext authContext)
        {
            intrusionPanelController.SendCommandToIntrusionPanelDoor(doorId, doorCommand, authContext);
        }

        public void SwitchIntrusionPanelPointsBypassMode(Guid pointId, BypassMode bypassMode, AuthorizationContext authContext)
        {
            intrusionPanelController.SwitchIntrusionPanelPointsBypassMode(pointId, bypassMode, authContext);
        }
    }
}
