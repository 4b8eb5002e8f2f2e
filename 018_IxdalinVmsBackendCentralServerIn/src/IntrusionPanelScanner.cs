/*
 * Starts, tracks, cancels and reports scans of intrusion panels. StartScan gets a panel from the
 * shared container, wraps it in a ScanTaskInfo and a ScanTask, and queues the task on its
 * ScanExecutor. It also keeps the ScanTaskInfo in a short list of recent scans. CancelScan,
 * GetScanStates and GetScanResults look scans up only in that list, under syncObject, while the
 * worker thread writes into the same ScanResult objects. Disposing the scanner shuts down its
 * executor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Vms.Backend.CentralServer.IntrusionPanel.Scan.Imp.Resources;
using Ixdalin.Vms.Backend.CentralServer.IntrusionPanelLibrary;
using log4net;

namespace Ixdalin.Vms.Backend.CentralServer.IntrusionPanel.Scan.Imp
{
    /// <summary>
    ///     Implementation of IIntrusionPanelScanner.
    /// </summary>
    internal sealed class IntrusionPanelScanner : IIntrusionPanelScanner
    {
        #region Private members

        /// <summary>
        /// Size of the recent-scan list. When it already holds 10 entries, the oldest is dropped
        /// before the next is added, and its id can no longer be found by the other methods.
        /// </summary>
        private const int DefaultMaxRecentScansCount = 10;
        private static readonly ILog Logger = LogManager.GetLogger(typeof(IntrusionPanelScanner));

        private bool disposed;
        /// <summary>
        /// The same container is handed to every ScanTask, which removes its panel from it again
        /// when released.
        /// </summary>
        private readonly IIntrusionPanelsContainer panelsContainer;

        private readonly object syncObject = new object();
        /// <summary>
        /// Recent scans in start order, with the oldest at index 0; read and written only under
        /// syncObject.
        /// </summary>
        private readonly List<ScanTaskInfo> scans = new List<ScanTaskInfo>();
        private ScanExecutor scanExecutor = new ScanExecutor();

        #endregion

        #region Public methods

        /// <inheritdoc />
        internal IntrusionPanelScanner(IIntrusionPanelsContainer panelsContainer)
        {
            this.panelsContainer = panelsContainer;
        }

        /// <inheritdoc />
        public Guid StartScan(string host, int port, string password)
        {
            Panel panel;
            try
            {
                // An InvalidOperationException from the container is reported as the same device
                // being connected under other credentials.
                panel = panelsContainer.GetOrCreateIntrusionPanel(host, port, password);
            }
            catch (InvalidOperationException)
            {
                throw new IntrusionPanelScannerException(Resource.SameDeviceConnectedUnderOtherCredentials, IntrusionPanelScannerErrorType.ConnectedUnderOtherCredentials);
            }
            
            var scanId = Guid.NewGuid();

            var scanTaskInfo = new ScanTaskInfo(panel, scanId);
            var scanTask = new ScanTask(scanTaskInfo, panelsContainer);

            // The executor refuses the task when its queue is full or it is shutting down. The
            // panel is then released so the container does not keep it, and the caller gets
            // NoMoreScans.
            if (!scanExecutor.AddTask(scanTask))
            {
                scanTask.ReleasePanel();
                throw new IntrusionPanelScannerException(Resource.ScansQueueIsFull, IntrusionPanelScannerErrorType.NoMoreScans);
            }

            // The scan is recorded only after the executor accepted it, so a refused scan never
            // appears in the list.
            lock (syncObject)
            {
                if (scans.Count >= DefaultMaxRecentScansCount)
                {
                    scans.RemoveAt(0);
                }

                scans.Add(scanTaskInfo);
            }

            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("Scan started for panel {0}:{1}.", panel.Host, panel.Port);
            }

            return scanId;
        }

        /// <inheritdoc />
        public bool CancelScan(Guid scanId)
        {
            lock (syncObject)
            {
                // Only scans still in the recent list can be cancelled. The executor's own result
                // is not used: true means the id was found here, and the executor flags the task
                // only if it is still pending.
                var foundScan = scans.FirstOrDefault(scanItem => scanItem.ScanResult.ScanId == scanId);
                if (foundScan == null)
                {
                    return false;
                }

                scanExecutor.Cancel(scanId);

                return true;
            }
        }

        /// <inheritdoc />
        public ScanStateInfo[] GetScanStates(Guid[] scanIds)
        {
            var results = new List<ScanStateInfo>();
            // A null or empty id array selects every recent scan; otherwise unknown ids are simply
            // skipped.
            Predicate<ScanTaskInfo> filterPredicate =
                scan => 
                    scanIds == null
                    || scanIds.Length == 0
                    || scanIds.Contains(scan.ScanResult.ScanId);
            
            lock (syncObject)
            {
                foreach (ScanTaskInfo scanItem in scans)
                {
                    // Values are copied under the lock into new ScanStateInfo objects, so callers
                    // never hold the live ScanResult.
                    if(filterPredicate(scanItem))
                        results.Add(new ScanStateInfo
                        {
                            ScanId = scanItem.ScanResult.ScanId,
                            ScanState = scanItem.ScanResult.ScanState,
                            ErrorInfo = scanItem.ScanResult.ErrorInfo
                        });
                }
            }

            return results.ToArray();
        }


        /// <inheritdoc />
        public PanelEntity[] GetScanResults(Guid scanId, PanelEntityType panelEntityType, int from, int count)
        {
            ScanTaskInfo scanTaskInfo;
            lock (syncObject)
            {
                scanTaskInfo = scans.FirstOrDefault(scanItem => scanItem.ScanResult.ScanId == scanId);
                // Unknown ids, ids dropped from the recent list and scans not yet Succeeded all
                // give ResultsNotReady. The lists are read after the lock is released; DoScan
                // assigns them before it sets Succeeded.
                if (scanTaskInfo == null || scanTaskInfo.ScanResult.ScanState != ScanState.Succeeded)
                {
                    throw new IntrusionPanelScannerException(Resource.ScanResultsNotReady, IntrusionPanelScannerErrorType.ResultsNotReady);
                }
            }

            var resultsList = new List<PanelEntity>();
            switch (panelEntityType)
            {
                case PanelEntityType.PanelDevice:
                    {
                        // The device is a single entity, so it is returned only for a page
                        // starting at 0 with a positive count.
                        if (@from == 0 && count > 0)
                        {
                            resultsList.Add(scanTaskInfo.ScanResult.Device);
                        }

                        break;
                    }

                case PanelEntityType.PanelArea:
                    {
                        // Paging uses Skip and Take. With 5 areas, from 2 and count 2 return the
                        // third and fourth; a count of 0 or less returns none.
                        resultsList.AddRange(scanTaskInfo.ScanResult.Areas.Skip(@from).Take(count));

                        break;
                    }

                case PanelEntityType.PanelPoint:
                    {
                        resultsList.AddRange(scanTaskInfo.ScanResult.Points.Skip(@from).Take(count));

                        break;
                    }

                case PanelEntityType.PanelOutput:
                    {
                        resultsList.AddRange(scanTaskInfo.ScanResult.Outputs.Skip(@from).Take(count));

                        break;
                    }

                case PanelEntityType.PanelDoor:
                    {
                        resultsList.AddRange(scanTaskInfo.ScanResult.Doors.Skip(@from).Take(count));

                        break;
                    }

                default:
                    throw new ArgumentOutOfRangeException("panelEntityType");
            }

            return resultsList.ToArray();
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// disposed is set in finally, so even if the executor's shutdown throws, a later call
        /// returns at once.
        /// </summary>
        private void Dispose(bool disposing)
        {
            try
            {
                if (disposed)
                {
                    return;
                }

                if (disposing)
                {
                    if (scanExecutor != null)
                    {
                        // Disposing the executor stops further scans and releases the panels of
                        // tasks still pending.
                        scanExecutor.Dispose();
                        scanExecutor = null;
                    }
                }
            }
            finally
            {
                disposed = true;
            }
        }

        #endregion
    }
}
