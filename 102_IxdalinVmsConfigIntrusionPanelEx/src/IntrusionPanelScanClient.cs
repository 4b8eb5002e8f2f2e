/*
 * Runs one panel scan on a thread-pool task and merges the result into the panel data object.
 * Start reads the panel's address, port and passcode on the calling thread. The task then asks the
 * scan service to start a scan, polls its state until it leaves Scheduled and Running or Cancel is
 * called, fetches the result on success, and maps any failure onto ScanErrorType. The merge and
 * the ScanFinished event run together through the synchronization context captured in Start. When
 * that thread has a context, the data object is touched only on that thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.Vms.Shared.WebServices.Contracts.IntrusionPanelScan;
using log4net;
using ObjectRepository;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.OtherDevices.IntrusionPanel;

namespace Ixdalin.Vms.Config.IntrusionPanelExtensions
{
    /// <summary>
    /// Scans a panel through the central server's scan service and merges what was found into the panel's data
    /// object (areas with their points, keypads, outputs, doors; matched by number). ScanFinished is raised on the
    /// thread that called Start.
    /// </summary>
    internal class IntrusionPanelScanClient : IDisposable
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(IntrusionPanelScanClient));
        /// <summary>
        /// Pause between state queries. At five queries per second, a scan that takes 10 seconds
        /// costs about 50 GetScanState calls.
        /// </summary>
        private const int PollMilliseconds = 200;

        private readonly IntrusionPanelDeviceDataObject panel;
        private readonly IntrusionPanelScanServiceFactory scanServiceFactory;
        private readonly ObjectBroker broker;
        /// <summary>
        /// Written by Cancel on the UI thread and read by the polling task. It is volatile so the
        /// loop sees the change at its next check.
        /// </summary>
        private volatile bool canceled;

        public IntrusionPanelScanClient(IntrusionPanelDeviceDataObject panel, IntrusionPanelScanServiceFactory scanServiceFactory, ObjectBroker broker)
        {
            this.panel = panel;
            this.scanServiceFactory = scanServiceFactory;
            this.broker = broker;
        }

        public event EventHandler<ScanEventArgs> ScanFinished;

        public void Start()
        {
            // Captured here, on the calling thread, because the task's pool thread does not carry
            // the caller's UI context.
            var context = SynchronizationContext.Current;
            // Copied into locals so the background task never reads the data object while the UI
            // thread may be editing it.
            string host = panel.NetworkAddress;
            int port = panel.NetworkPort;
            string password = panel.UserPassword;
            Task.Run(() =>
            {
                IntrusionPanelScanState state = null;
                IntrusionPanelScanResult result = null;
                ScanErrorType error;
                try
                {
                    using (var client = scanServiceFactory.Create())
                    {
                        // The service client from the factory is disposed when the using block
                        // ends, including on the cancel return and when an exception is thrown.
                        state = client.Session.CallOperation(s => s.StartScan(host, port, password));
                        // Only Scheduled and Running keep the loop polling; any other status ends
                        // it. Each query uses the scan id from the last state received.
                        while (!canceled && (state.Status == IntrusionPanelScanStatus.Scheduled || state.Status == IntrusionPanelScanStatus.Running))
                        {
                            Thread.Sleep(PollMilliseconds);
                            Guid scanId = state.ScanId;
                            state = client.Session.CallOperation(s => s.GetScanState(scanId));
                        }
                        // A cancel ends the task here. The service is asked to cancel the scan,
                        // and neither the merge nor ScanFinished happens.
                        if (canceled)
                        {
                            Guid scanId = state.ScanId;
                            client.Session.CallOperation(s => s.CancelScan(scanId));
                            return;
                        }
                        if (state.Status == IntrusionPanelScanStatus.Succeeded)
                        {
                            Guid scanId = state.ScanId;
                            result = client.Session.CallOperation(s => s.GetScanResult(scanId));
                        }
                    }
                    // Maps the service's error onto ScanErrorType by member name; for example, a
                    // scan that did not succeed and reports AuthenticationError becomes
                    // ScanErrorType.AuthenticationError. A failed state reporting no error counts
                    // as OtherError. A name with no counterpart makes Enum.Parse throw
                    // ArgumentException, which the catch below reports as ConnectionError.
                    error = state.Status == IntrusionPanelScanStatus.Succeeded
                        ? ScanErrorType.None
                        : (ScanErrorType)Enum.Parse(typeof(ScanErrorType), (state.Error == IntrusionPanelScanError.None ? IntrusionPanelScanError.OtherError : state.Error).ToString());
                }
                catch (Exception ex)
                {
                    Logger.Error("The intrusion panel scan of " + host + ":" + port + " failed.", ex);
                    // Any exception, whether from the factory, a service call or the mapping, is
                    // logged and reported as ConnectionError. In that case state keeps the last
                    // value received, which may be null.
                    error = ScanErrorType.ConnectionError;
                }
                // The merge runs in the same callback as the event and before it, so subscribers
                // see the panel already updated.
                SendOrPostCallback finish = _ =>
                {
                    if (result != null)
                    {
                        Merge(panel, result);
                    }
                    ScanFinished?.Invoke(this, new ScanEventArgs(state, error));
                };
                // With a context, the callback is posted and runs later on that context's thread.
                // Without one, it runs at once on the pool thread.
                if (context != null)
                {
                    context.Post(finish, null);
                }
                else
                {
                    finish(null);
                }
            });
        }

        public void Cancel()
        {
            canceled = true;
        }

        public void Dispose()
        {
            // Disposing only requests cancellation. It neither waits for the task nor releases the
            // service client, which the task disposes itself.
            Cancel();
        }

        /// <summary>
        /// Makes the panel's entities those of the scan: an entity of a number already there is renamed, a new number
        /// is added, a number the panel no longer reports is removed. Points go to the area of their parent, points
        /// whose parent is the panel itself are its keypads.
        /// </summary>
        internal static void Merge(IntrusionPanelDeviceDataObject panel, IntrusionPanelScanResult result)
        {
            panel.PanelTypeName = result.PanelTypeName;
            // Areas are merged first so that the loop below finds every reported area already
            // present in the panel.
            Merge(panel.Areas, result.Areas, a => a.Number, (name, number) => new IntrusionPanelAreaDataObject(name, number));
            foreach (var area in panel.Areas)
            {
                // Each area finds its scanned entry by number, and its points are selected by that
                // entry's Id. After the merge above, every area number occurs in the result; a
                // number reported twice makes Single throw.
                var areaId = result.Areas.Single(a => a.Number == area.Number).Id;
                Merge(area.Points, result.Points.Where(p => p.ParentId == areaId), p => p.Number, (name, number) => new IntrusionPanelPointDataObject(name, number));
            }
            Merge(panel.Keypads, result.Points.Where(p => p.ParentId == result.PanelId), p => p.Number, (name, number) => new IntrusionPanelPointDataObject(name, number));
            Merge(panel.Outputs, result.Outputs, o => o.Number, (name, number) => new IntrusionPanelOutputDataObject(name, number));
            Merge(panel.Doors, result.Doors, d => d.Number, (name, number) => new IntrusionPanelDoorDataObject(name, number));
        }

        private static void Merge<T>(ValueCollection<T> existing, IEnumerable<IntrusionPanelEntityData> found, Func<T, int> number, Func<string, int, T> create)
            where T : CoreDataObject
        {
            // Materialized once, because found may be a deferred LINQ query that would otherwise
            // run again for every existing entity.
            var scanned = found.ToList();
            // Removals run first, over a list copied with ToList, so existing is not changed while
            // the Where query is still enumerating it. An entity is gone when no scanned entry
            // carries its number.
            foreach (var gone in existing.Where(e => scanned.All(f => f.Number != number(e))).ToList())
            {
                existing.Remove(gone);
            }
            foreach (var entity in scanned)
            {
                // Matched by number alone, so existing entities keep their other properties and
                // only take the scanned name. For example, with existing numbers 1 and 2 and
                // scanned numbers 2 and 3, number 1 is removed, number 2 is renamed and number 3
                // is added.
                var item = existing.FirstOrDefault(e => number(e) == entity.Number);
                if (item == null)
                {
                    existing.Add(create(entity.Name, entity.Number));
                }
                else
                {
                    item.DisplayName = entity.Name;
                }
            }
        }
    }
}
