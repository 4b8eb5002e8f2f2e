/*
 * Maps enum values between the device control contract and the exporter by matching member names.
 */
using System;
using Ixdalin.Vms.Shared.Export;
using Ixdalin.Vms.Shared.WebServices.Contracts.DeviceControl;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DeviceControlService
{
    /// <summary>
    /// Converts between the contract's enums and the exporter's ones, value by name.
    /// </summary>
    internal static class DeviceControlServiceEnumsConverter
    {
        public static ExportType ConvertExportTypeEx2ExportType(ExportTypeEx exportType)
        {
            return Convert<ExportType>(exportType);
        }

        public static DriveHandling ConvertDriveHandling(DriveHandlingEx driveHandling)
        {
            return Convert<DriveHandling>(driveHandling);
        }

        public static DeviceControlFaultType ConvertArchiveExporter2DeviceControlFaultType(ArchiveExporterErrorType errorType)
        {
            // Error types with no fault type of the same name become General, instead of failing
            // in Enum.Parse.
            return Enum.IsDefined(typeof(DeviceControlFaultType), errorType.ToString()) ? Convert<DeviceControlFaultType>(errorType) : DeviceControlFaultType.General;
        }

        internal static T Convert<T>(Enum value)
        {
            // The name of the value is parsed as a member of T, and Enum.Parse throws
            // ArgumentException if T has no such name.
            return (T)Enum.Parse(typeof(T), value.ToString());
        }
    }
}
