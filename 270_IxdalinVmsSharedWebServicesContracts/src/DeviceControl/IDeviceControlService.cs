/*
 * Declares the WCF operations of the device control service, together with the faults each one may
 * return as typed details. Exports run in steps: CameraExport takes an ExportSetting and returns
 * an export id, GetExportStates and CancelExport take that id, and the result queries filter by
 * ids and by a time window on initiation. The remaining operations send one-off messages or
 * commands: logbook, camera data, virtual input, e-mail, SMS, and intrusion panel areas, doors and
 * points. SessionMode.Allowed leaves it to the binding whether calls share a session.
 */
namespace Ixdalin.Vms.Shared.WebServices.Contracts.DeviceControl
{
    using System;
    using System.ServiceModel;
    using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;

    /// <summary>
    /// The central server's device control service: camera exports, logbook messages, camera and
    /// virtual input data, e-mail. An authorization context names the user a call is made for;
    /// null means the session's own user.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Allowed)]
    public interface IDeviceControlService
    {
        /// <summary>
        /// Only the fault types listed by FaultContract reach the client as typed
        /// FaultException&lt;T&gt;; any other failure arrives as an untyped fault.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(InvalidArgumentFault))]
        [FaultContract(typeof(DeviceControlFault))]
        [FaultContract(typeof(DataAccess.AuthorizationFault))]
        [FaultContract(typeof(EntityAccessFault))]
        Guid CameraExport(ExportSetting exportSetting);

        /// <summary>
        /// Takes the same ExportSetting as CameraExport, so an estimate can be requested before the
        /// export is started; it declares only InvalidArgumentFault.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(InvalidArgumentFault))]
        long EstimateExportSize(ExportSetting exportSetting);

        /// <summary>
        /// Takes the id that CameraExport returned, and authContext names the user the call is made
        /// for, as in the other operations here.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DataAccess.AuthorizationFault))]
        bool CancelExport(Guid exportId, AuthorizationContext authContext);

        [OperationContract]
        [FaultContract(typeof(InvalidArgumentFault))]
        ExportStateInfo[] GetExportStates(Guid[] exportIds);

        /// <summary>
        /// Returns ExportResult, which carries EncryptionPassword; GetSafeExportResults below takes
        /// the same filters and returns SafeExportResult without it. A null date leaves that side
        /// of the time window open.
        /// </summary>
        [Obsolete("Use GetSafeExportResults instead.")]
        [OperationContract]
        ExportResult[] GetExportResults(Guid[] exportIds, DateTime? initiatedAfter, DateTime? initiatedBefore, AuthorizationContext authContext);

        [OperationContract]
        SafeExportResult[] GetSafeExportResults(Guid[] exportIds, DateTime? initiatedAfter, DateTime? initiatedBefore, AuthorizationContext authContext);

        [OperationContract]
        DriveDescription[] GetAvailableDrives();

        [OperationContract]
        [FaultContract(typeof(InvalidArgumentFault))]
        [FaultContract(typeof(DeviceControlFault))]
        [FaultContract(typeof(DataAccess.AuthorizationFault))]
        void WriteToLogbook(string message, AuthorizationContext authContext);

        [OperationContract]
        [FaultContract(typeof(InvalidArgumentFault))]
        [FaultContract(typeof(DeviceControlFault))]
        [FaultContract(typeof(DataAccess.AuthorizationFault))]
        void SendCameraData(Guid cameraEntityId, string applicationId, DateTime dateTimeUtc, string[] dataStrings, AuthorizationContext authContext);

        /// <summary>
        /// externalId is a caller-supplied ulong sent along with the data strings;
        /// EntityAccessFault is declared only here and for CameraExport.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(InvalidArgumentFault))]
        [FaultContract(typeof(DeviceControlFault))]
        [FaultContract(typeof(DataAccess.AuthorizationFault))]
        [FaultContract(typeof(EntityAccessFault))]
        void SendVirtualInputData(Guid virtualInputEntityId, string[] dataStrings, ulong externalId, AuthorizationContext authContext);

        [OperationContract]
        [FaultContract(typeof(InvalidArgumentFault))]
        [FaultContract(typeof(DeviceControlFault))]
        [FaultContract(typeof(DataAccess.AuthorizationFault))]
        void SendEmail(Guid emailProviderId, string receivers, string subject, string message, AuthorizationContext authContext);

        /// <summary>
        /// Declares only DeviceControlFault, unlike SendEmail, so argument and authorization
        /// failures have no typed fault of their own here.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DeviceControlFault))]
        void SendSms(Guid smsProviderId, string phoneNumberReceiver, string message, AuthorizationContext authContext);

        [OperationContract]
        [FaultContract(typeof(InvalidArgumentFault))]
        [FaultContract(typeof(DeviceControlFault))]
        [FaultContract(typeof(DataAccess.AuthorizationFault))]
        void ArmIntrusionPanelArea(Guid areaId, TypeOfArming typeOfArming, AuthorizationContext authContext);

        [OperationContract]
        [FaultContract(typeof(InvalidArgumentFault))]
        [FaultContract(typeof(DeviceControlFault))]
        [FaultContract(typeof(DataAccess.AuthorizationFault))]
        void SilenceBellsForIntrusionPanelArea(Guid areaId, AuthorizationContext authContext);

        [OperationContract]
        [FaultContract(typeof(InvalidArgumentFault))]
        [FaultContract(typeof(DeviceControlFault))]
        [FaultContract(typeof(DataAccess.AuthorizationFault))]
        void SendCommandToIntrusionPanelDoor(Guid doorId, DoorCommand doorCommand, AuthorizationContext authContext);

        [OperationContract]
        [FaultContract(typeof(InvalidArgumentFault))]
        [FaultContract(typeof(DeviceControlFault))]
        [FaultContract(typeof(DataAccess.AuthorizationFault))]
        void SwitchIntrusionPanelPointsBypassMode(Guid pointId, BypassMode bypassMode, AuthorizationContext authContext);
    }
}
