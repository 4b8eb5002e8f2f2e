/*
 * WCF front end of the intrusion panel scanner. A new instance serves each call, so all scan state
 * lives in the static scanner held by the service host. Calls pass straight to the scanner. Its
 * states are copied into contract objects by enum member name, and its results by one page of
 * entities per type.
 */
using System;
using System.Linq;
using System.ServiceModel;
using Ixdalin.Vms.Backend.CentralServer.IntrusionPanel.Scan;
using Ixdalin.Vms.Shared.WebServices.Contracts.IntrusionPanelScan;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.IntrusionPanelScanService
{
    /// <summary>
    /// The scan service: passes the calls to the scanner and its states and results to the client.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class IntrusionPanelScanServiceImpl : IIntrusionPanelScanService
    {
        /// <summary>
        /// Results are read from offset 0 with this page size, so at most 1000 entities of each
        /// type reach the client.
        /// </summary>
        private const int PageSize = 1000;

        private static IIntrusionPanelScanner Scanner => IntrusionPanelScanServiceHost.Scanner;

        public IntrusionPanelScanState StartScan(string host, int port, string password)
        {
            try
            {
                // The new scan's id is returned with its current state through GetScanState.
                return GetScanState(Scanner.StartScan(host, port, password));
            }
            catch (IntrusionPanelScannerException ex)
            {
                // ConnectedUnderOtherCredentials and NoMoreScans map to the contract values of the
                // same names; any other scanner error becomes OtherError.
                var error = ex.ScannerErrorType == IntrusionPanelScannerErrorType.ConnectedUnderOtherCredentials
                    ? IntrusionPanelScanError.ConnectedUnderOtherCredentials
                    : ex.ScannerErrorType == IntrusionPanelScannerErrorType.NoMoreScans ? IntrusionPanelScanError.NoMoreScans : IntrusionPanelScanError.OtherError;
                // ScanId stays at its default, because no scan was created.
                return new IntrusionPanelScanState { Status = IntrusionPanelScanStatus.Failed, Error = error, ErrorText = ex.Message };
            }
        }

        public IntrusionPanelScanState GetScanState(Guid scanId)
        {
            var state = Scanner.GetScanStates(new[] { scanId }).FirstOrDefault();
            if (state == null)
            {
                // A scan the scanner no longer knows is reported as Failed with NoMoreScans.
                return new IntrusionPanelScanState { ScanId = scanId, Status = IntrusionPanelScanStatus.Failed, Error = IntrusionPanelScanError.NoMoreScans };
            }
            // Status and error are converted by name, so each scanner enum member must have a
            // contract member of the same name; otherwise Enum.Parse throws ArgumentException.
            return new IntrusionPanelScanState
            {
                ScanId = scanId,
                Status = (IntrusionPanelScanStatus)Enum.Parse(typeof(IntrusionPanelScanStatus), state.ScanState.ToString()),
                Error = state.ErrorInfo == null ? IntrusionPanelScanError.None : (IntrusionPanelScanError)Enum.Parse(typeof(IntrusionPanelScanError), state.ErrorInfo.Error.ToString()),
                ErrorText = state.ErrorInfo?.ErrorText
            };
        }

        public bool CancelScan(Guid scanId)
        {
            return Scanner.CancelScan(scanId);
        }

        public IntrusionPanelScanResult GetScanResult(Guid scanId)
        {
            // Reads the first entity of the PanelDevice kind. Single throws unless the scanner
            // returns exactly one, and the cast throws if it is not a PanelDevice.
            var device = (PanelDevice)Scanner.GetScanResults(scanId, PanelEntityType.PanelDevice, 0, 1).Single();
            return new IntrusionPanelScanResult
            {
                PanelId = device.Id,
                PanelTypeName = device.PanelTypeName,
                Areas = Entities<PanelArea>(scanId, PanelEntityType.PanelArea, a => a.Number, a => a.Name),
                Points = Entities<PanelPoint>(scanId, PanelEntityType.PanelPoint, p => p.Number, p => p.Name),
                Outputs = Entities<PanelOutput>(scanId, PanelEntityType.PanelOutput, o => o.Number, o => o.Name),
                Doors = Entities<PanelDoor>(scanId, PanelEntityType.PanelDoor, d => d.Number, d => d.Name)
            };
        }

        /// <summary>
        /// number and name pull the fields that differ per entity type. Cast throws if the scanner
        /// returns an entity of another type.
        /// </summary>
        private static IntrusionPanelEntityData[] Entities<T>(Guid scanId, PanelEntityType type, Func<T, int> number, Func<T, string> name) where T : PanelEntity
        {
            return Scanner.GetScanResults(scanId, type, 0, PageSize).Cast<T>()
                .Select(e => new IntrusionPanelEntityData { Id = e.Id, ParentId = e.ParentId, Number = number(e), Name = name(e) })
                .ToArray();
        }
    }
}
