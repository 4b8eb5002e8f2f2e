/*
 * Converts the export engine's state, result and drive objects into the device control contract's
 * data objects. It also turns a camera list and a time span into the engine's camera-and-range
 * requests. Enum fields go through DeviceControlServiceEnumsConverter. Both result shapes share
 * one filling step, and only the full shape adds the password.
 */
using System;
using System.Linq;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Shared.Export;
using Contract = Ixdalin.Vms.Shared.WebServices.Contracts.DeviceControl;
using ContractAuthorizationContext = Ixdalin.Vms.Shared.WebServices.Contracts.Shared.AuthorizationContext;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DeviceControlService
{
    /// <summary>
    /// Makes the contract's objects from the exporter's ones and the exporter's from the call's.
    /// </summary>
    internal static class DeviceControlServiceFactory
    {
        public static Contract.ExportStateInfo CreateExportStateInfo(ExportStateInfo state)
        {
            // Export id and progress are copied unchanged; only the state is converted to the
            // contract's enum.
            return new Contract.ExportStateInfo
            {
                ExportId = state.ExportId,
                State = DeviceControlServiceEnumsConverter.Convert<Contract.ExportStateEx>(state.State),
                Progress = state.Progress
            };
        }

        public static Contract.SafeExportResult CreateSafeExportResult(ExportResult result)
        {
            // The safe shape gets every field Fill sets and never the encryption password.
            return Fill(new Contract.SafeExportResult(), result);
        }

        /// <summary>
        /// The result with the password the export was encrypted with.
        /// </summary>
        public static Contract.ExportResult CreateExportResult(ExportResult result)
        {
            // Fill accepts Contract.ExportResult because the constraint shows it derives from
            // Contract.SafeExportResult, so the shared fields are filled once and the password is
            // set afterwards.
            var exportResult = Fill(new Contract.ExportResult(), result);
            exportResult.EncryptionPassword = result.Password;
            return exportResult;
        }

        public static Contract.DriveDescription CreateDriveDescription(DriveDescription drive)
        {
            return new Contract.DriveDescription { Name = drive.Name, TotalSize = drive.TotalSize, FreeSpace = drive.FreeSpace };
        }

        /// <summary>
        /// Each camera with the one range from start to end.
        /// </summary>
        public static ExportCameraAndRanges[] CreateExportCameraAndRanges(IDeviceDataObject[] cameras, DateTime startUtc, DateTime endUtc)
        {
            // An empty camera array gives an empty result. Two cameras give two entries, each with
            // its own one-element range array holding the same start and end.
            return cameras.Select(camera => new ExportCameraAndRanges
            {
                Camera = camera,
                Ranges = new[] { new DateTimeRangeUtc { StartTimeUtc = startUtc, EndTimeUtc = endUtc } }
            }).ToArray();
        }

        /// <summary>
        /// Generic, so the caller gets back the derived type it passed in without a cast.
        /// </summary>
        private static T Fill<T>(T target, ExportResult result) where T : Contract.SafeExportResult
        {
            target.ExportId = result.ExportId;
            target.Name = result.Name;
            target.TargetDirectory = result.TargetDirectory;
            target.ExportType = DeviceControlServiceEnumsConverter.Convert<Contract.ExportTypeEx>(result.ExportType);
            target.State = DeviceControlServiceEnumsConverter.Convert<Contract.ExportStateEx>(result.State);
            target.InitiatedUtc = result.InitiatedUtc;
            // A result without an authorization context yields a null context, not an empty one.
            target.AuthorizationContext = result.AuthContext == null ? null
                : new ContractAuthorizationContext { UserName = result.AuthContext.UserName, UserGroupId = result.AuthContext.UserGroupId };
            return target;
        }
    }
}
