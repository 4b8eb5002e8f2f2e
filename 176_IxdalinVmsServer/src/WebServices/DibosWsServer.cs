/*
 * Connects to one DiBos server over web services and routes what it reports to the camera, input
 * and relay objects created for it. Initialize builds the service URI and credentials, creates a
 * DiBosWsProxy, creates every configured sub-device keyed by its numeric DiBos id, and then
 * connects. When the proxy reports device info, the long-id map is turned into a Guid map. Event
 * batches are looked up in that Guid map and passed on to each device's Update in a
 * time-consistent order. Connection changes and failed drives are reported through the server's
 * own events. Every proxy callback is ignored unless it comes from the proxy currently held in
 * DibosWsProxy.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel.Channels;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces;
using Ixdalin.Vms.Backend.Shared.Utilities;
using Ixdalin.Vms.Core;
using Ixdalin.VideoSDKs.DVR.DVRService.DataContracts;
using Ixdalin.Vms.Dvs.Dibos.WebServices;
using log4net;
using ObjectRepository.Packages.Dibos;

namespace Ixdalin.Vms.Server.WebServices
{
    /// <summary>
    /// Class representing a DiBos server over web services.
    /// </summary>
    internal class DibosWsServer : IDibosServer
    {
        protected static readonly ILog Logger = LogManager.GetLogger(typeof(DibosWsServer));

        private const string ClientInfo = "GARTEVO/CentralServer";

        /// <summary>
        /// Guid-to-device map rebuilt by each device-info report and read by event batches. It is
        /// only swapped whole, never changed in place, so readers copy it into a local first.
        /// </summary>
        private volatile Dictionary<Guid, IDibosWsDevice> subDevices;
        /// <summary>
        /// Devices keyed by their numeric DiBos id, filled once in Initialize before the proxy
        /// connects.
        /// </summary>
        private volatile Dictionary<long, IDibosWsDevice> subDevicesByLongId;
        /// <summary>
        /// Last known state per drive name, guarded by locking on the dictionary itself.
        /// </summary>
        private volatile Dictionary<string, DriveState> driveStates;
        private volatile string uri;
        private volatile Ixdalin.VideoSDKs.DVR.DVRService.DataContracts.UserCredentials userCredentials;

        private volatile WorkerThread workerThread;
        private volatile TimerThread timerThread;
        private volatile ReconnectionMgr reconnectionMgr;
        private volatile DiBosWsProxy dibosWsProxy;
        private volatile string networkAddress;

        internal WorkerThread WorkerThread
        {
            get { return workerThread; }
            private set { workerThread = value; }
        }

        private TimerThread TimerThread
        {
            get { return timerThread; }
            set { timerThread = value; }
        }

        private ReconnectionMgr ReconnectionMgr
        {
            get { return reconnectionMgr; }
            set { reconnectionMgr = value; }
        }

        internal string Uri
        {
            get { return uri; }
            private set { uri = value; }
        }

        internal Ixdalin.VideoSDKs.DVR.DVRService.DataContracts.UserCredentials UserCredentials
        {
            get { return userCredentials; }
            private set { userCredentials = value; }
        }

        internal Binding Binding
        {
            // Null while no proxy exists, i.e. after a failed CreateDvrProxy or after Stop.
            get { return DibosWsProxy?.Binding; }
        }

        private DiBosWsProxy DibosWsProxy
        {
            get { return dibosWsProxy; }
            set { dibosWsProxy = value; }
        }

        /// <summary>
        /// Needs Uri, WorkerThread, TimerThread and ReconnectionMgr to be set already, because they
        /// go straight into the proxy constructor. Any exception is logged and reported as
        /// ConnectionState.Error, and no proxy is stored.
        /// </summary>
        private void CreateDvrProxy(string userName, string password)
        {
            try
            {
                UserCredentials = DibosWsHelper.CreateUserCredentials(userName, password, ClientInfo);

                var proxy = new DiBosWsProxy(
                    WorkerThread,
                    TimerThread,
                    ReconnectionMgr,
                    Uri,
                    UserCredentials);

                // Handlers are attached before the proxy is published, so no callback is missed
                // once it is in use. Stop detaches the same four handlers.
                proxy.ConnectionStateChanged += DibosProxyConnectionStateChanged;
                proxy.DvrInfoAvailable += OnDvrInfoAvailable;
                proxy.DvrEventsAvailable += OnDvrEventsAvailable;
                proxy.DatabaseInfoAvailable += OnDatabaseInfoAvailable;

                DibosWsProxy = proxy;
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
                ConnectionStateChanged(ConnectionState.Error);
            }
        }

        private void DibosProxyConnectionStateChanged(object sender, ConnectionState connectionState)
        {
            // Callbacks from a proxy that was replaced or cleared by Stop are dropped.
            if (DibosWsProxy == sender)
            {
                ConnectionStateChanged(connectionState);
            }
        }

        private void OnDvrInfoAvailable(object sender, DVRInfo2 dvrInfo2)
        {
            // Read once into a local so the null check and the lookups use the same map.
            var longToWsDevice = subDevicesByLongId;
            if (DibosWsProxy == sender && longToWsDevice != null)
            {
                var guidToDevice = new Dictionary<Guid, IDibosWsDevice>();

                if (dvrInfo2.SubDevices != null)
                {
                    int nr = 0;
                    List<SubDeviceToUpdate> subDevicesToUpdate = new List<SubDeviceToUpdate>();

                    foreach (SubDeviceInfo subDeviceInfo in dvrInfo2.SubDevices)
                    {
                        // Only video, alarm-output and alarm-input records are mapped; other
                        // sub-device types are skipped silently.
                        if (subDeviceInfo.DeviceType == SubDeviceType.Video ||
                            subDeviceInfo.DeviceType == SubDeviceType.AlarmOutput ||
                            subDeviceInfo.DeviceType == SubDeviceType.InputAlarm)
                        {
                            long longId;

                            // Resolution is two-step: the record's Guid gives a long id via the
                            // server's own table, and that long id gives the locally created
                            // device. Guids missing from the table are skipped without logging.
                            if (dvrInfo2.GuidToLongIdDictionary.TryGetValue(subDeviceInfo.Id, out longId))
                            {
                                IDibosWsDevice dibosWsDevice;

                                if (longToWsDevice.TryGetValue(longId, out dibosWsDevice))
                                {
                                    guidToDevice[subDeviceInfo.Id] = dibosWsDevice;

                                    subDevicesToUpdate.Add(new SubDeviceToUpdate
                                        {
                                            Nr = ++nr,
                                            DiBosDevice = dibosWsDevice,
                                            SubDeviceInfo = subDeviceInfo
                                        });
                                }
                                else
                                {
                                    Logger.Error("Device not found: " + subDeviceInfo.Name);
                                }
                            }
                        }
                    }

                    // Devices receive their initial state here, before the new Guid map is
                    // published below.
                    UpdateSubDevices(subDevicesToUpdate);
                }

                // If the info has no sub-devices, the map becomes empty, so later event batches
                // find no device.
                subDevices = guidToDevice;
            }
        }

        /// <summary>
        /// Nr is the arrival position, starting at 1 per batch, and serves as the unique key into
        /// the sort-key table and as the tie-breaker.
        /// </summary>
        private struct SubDeviceToUpdate
        {
            internal int Nr;
            internal IDibosWsDevice DiBosDevice;
            internal SubDeviceInfo SubDeviceInfo;
        }

        private void OnDvrEventsAvailable(object sender, DVREvents dvrEvents)
        {
            if (DibosWsProxy != sender)
            {
                return;
            }
            
            if(dvrEvents.SubDeviceEvents != null)
            {
                // Uses the map from the last device-info report. Until one arrives, event batches
                // are dropped.
                var guidToDevice = subDevices;
                if (guidToDevice != null)
                {
                    int nr = 0;
                    List<SubDeviceToUpdate> subDevicesToUpdate = new List<SubDeviceToUpdate>();

                    foreach (var subDeviceEvents in dvrEvents.SubDeviceEvents)
                    {
                        if (subDeviceEvents != null && subDeviceEvents.Events != null && subDeviceEvents.Events.Count > 0)
                        {
                            IDibosWsDevice dibosWsDevice = null;

                            foreach (var subDeviceInfo in subDeviceEvents.Events)
                            {
                                // Only the first event of a group is looked up; every later event
                                // in the same group is sent to that device.
                                if (dibosWsDevice == null)
                                {
                                    if (!guidToDevice.TryGetValue(subDeviceInfo.Id, out dibosWsDevice))
                                    {
                                        Logger.Error(subDeviceInfo.Name + ": device not found");
                                        // An unknown device skips the rest of its group, but other
                                        // groups are still processed.
                                        break;
                                    }
                                }

                                subDevicesToUpdate.Add(new SubDeviceToUpdate
                                    {
                                        Nr = ++nr,
                                        DiBosDevice = dibosWsDevice,
                                        SubDeviceInfo = subDeviceInfo
                                    });
                            }

                            if (subDeviceEvents.BufferOverflow)
                            {
                                // Events[0] exists because groups with no events are skipped
                                // above.
                                Logger.Warn(subDeviceEvents.Events[0].Name + ": event buffer overflow");
                            }
                        }
                    }

                    UpdateSubDevices(subDevicesToUpdate);
                }
            }
            
            if(dvrEvents.ConfigurationChanged)
            {
                // Raised after the batch has been delivered, so devices are updated before
                // listeners react to the reset.
                ServerResetEvent.Raise(this);
            }
        }

        /// <summary>
        /// Orders updates by timestamp across devices while keeping each device's own updates in
        /// arrival order. Each update's key is its timestamp, raised to the largest key already
        /// seen for the same device. Example: A@05, B@03, A@01 (arrival 1, 2, 3) get keys 05, 03,
        /// 05 and are delivered as B, A(1), A(3).
        /// </summary>
        private static void UpdateSubDevices(List<SubDeviceToUpdate> subDevicesToUpdate)
        {
            var sortKeys = new Dictionary<int, DateTime>();
            var lastKeyByDevice = new Dictionary<IDibosWsDevice, DateTime>();

            foreach (var update in subDevicesToUpdate)
            {
                DateTime key = update.SubDeviceInfo.TimeStamp;
                DateTime lastKey;

                if (lastKeyByDevice.TryGetValue(update.DiBosDevice, out lastKey) && lastKey > key)
                {
                    key = lastKey;
                }

                lastKeyByDevice[update.DiBosDevice] = key;
                sortKeys[update.Nr] = key;
            }

            subDevicesToUpdate.Sort((x, y) =>
                {
                    // Within one device, arrival order wins over timestamps, so a device's own
                    // updates are never reordered: each key is at least the device's earlier keys.
                    int result = DateTime.Compare(sortKeys[x.Nr], sortKeys[y.Nr]);
                    if (result != 0)
                    {
                        return result;
                    }

                    // List.Sort is not stable, so the arrival number breaks ties. Without it,
                    // equal keys from one device could swap.
                    return x.Nr - y.Nr;
                });

            foreach (var subDevice in subDevicesToUpdate)
            {
                Logger.DebugFormat(subDevice.SubDeviceInfo.ToString());
                subDevice.DiBosDevice.Update(subDevice.SubDeviceInfo);
            }
        }

        #region IDibosServer interface

        public event Action<IDibosServer, ConnectionState> ConnectionStateEvent;
        public event Action<IDibosServer> ServerResetEvent;
        public event Action<IDibosServer, string> DiskFailedEvent;

        public void Initialize(
            Guid deviceId,
            string name,
            IDeviceAdapter adapter,
            IDictionary<string, object> args)
        {
            // The cast and the indexer throw if "DibosDataObject" is missing or of another type,
            // before any state is set.
            ObjectRepository.Packages.Dibos.DiBosServerDeviceDataObject dataObject = (DiBosServerDeviceDataObject)args["DibosDataObject"];

            networkAddress = dataObject.NetworkAddress;
            Uri = DibosWsHelper.CreateNetTcpUriAsString(dataObject.NetworkAddress);

            Logger.InfoFormat("Start dibos {0} over web services", Uri);

            driveStates = new Dictionary<string, DriveState>();

            // WorkerThread, TimerThread and ReconnectionMgr must be set before CreateDvrProxy,
            // which passes them to the proxy.
            var dibosAdapter = (DibosAdapter)adapter;
            WorkerThread = dibosAdapter.WorkerThread;
            TimerThread = dibosAdapter.TimerThread;
            ReconnectionMgr = dibosAdapter.ReconnectionMgr;

            // The proxy is created before the devices because the relay and video objects read
            // Binding, Uri and UserCredentials from this server through the "DibosServer"
            // argument, and Binding comes from the proxy.
            CreateDvrProxy(dataObject.UserName, dataObject.UserPassword);

            Logger.DebugFormat("Dibos {0}: Initializing, creating devices ({1} cameras, {2} inputs, {3} relais)",
                networkAddress, dataObject.Cameras.Count, dataObject.Inputs.Count, dataObject.Relays.Count);

            Dictionary<long, IDibosWsDevice> dictionary = new Dictionary<long, IDibosWsDevice>();

            foreach (DiBosCameraDataObject camera in dataObject.Cameras)
            {
                // Keyed by DibosId through the indexer, so a repeated id replaces the earlier
                // device instead of throwing.
                dictionary[camera.DibosId] =
                    dibosAdapter.CreateDevice<DibosVideo>(
                            camera.Id,
                            camera.DisplayName,
                        new Dictionary<string, object>
                            {
                                {"Number", camera.Number}, {"IsDomeCamera", camera.IsDomeCamera},
                                {"DibosGuid", camera.DibosGuid}, {"DibosServer", this},
                                {"UseWebServices", true}
                            }).DiBosWsDevice;
            }

            foreach (DiBosInputDataObject diBosInput in dataObject.Inputs)
            {
                dictionary[diBosInput.DibosId] =
                    dibosAdapter.CreateDevice<DibosInput>(
                            diBosInput.Id,
                            diBosInput.DisplayName,
                        new Dictionary<string, object>
                            {
                                {"UseWebServices", true}
                            }).DiBosWsDevice;
            }

            foreach (DiBosRelayDataObject diBosRelay in dataObject.Relays)
            {
                dictionary[diBosRelay.DibosId] =
                    dibosAdapter.CreateDevice<DibosRelay>(
                            diBosRelay.Id,
                            diBosRelay.DisplayName,
                        new Dictionary<string, object>
                            {
                                {"DibosGuid", diBosRelay.DibosGuid}, {"DibosServer", this}, {"UseWebServices", true}
                            }).DiBosWsDevice;
            }

            // Published before Connect so that the first device-info report can resolve devices.
            // Before this point, OnDvrInfoAvailable ignores reports.
            subDevicesByLongId = dictionary;

            Logger.DebugFormat("Connect to DiBos {0}", networkAddress);
            // Skipped when CreateDvrProxy failed; in that case the error state was already
            // reported.
            DibosWsProxy?.Connect();
        }

        public void Stop()
        {
            DiBosWsProxy proxy = DibosWsProxy;

            if (proxy != null)
            {
                // The field is cleared before the handlers are detached, so callbacks already
                // running fail the sender check.
                DibosWsProxy = null;

                proxy.ConnectionStateChanged -= DibosProxyConnectionStateChanged;
                proxy.DvrInfoAvailable -= OnDvrInfoAvailable;
                proxy.DvrEventsAvailable -= OnDvrEventsAvailable;
                proxy.DatabaseInfoAvailable -= OnDatabaseInfoAvailable;

                proxy.Disconnect();
            }

            Logger.DebugFormat("DiBos {0}: DiBos server device stopped", networkAddress);
        }

        private void ConnectionStateChanged(ConnectionState connectionState)
        {
            ConnectionStateEvent.Raise(this, connectionState);

            // Any state other than Connected puts every created sub-device into its error state.
            if (connectionState != ConnectionState.Connected)
            {
                var longToWsDevice = subDevicesByLongId;
                if (longToWsDevice != null)
                {
                    foreach (var dibosWsDevice in longToWsDevice.Values)
                    {
                        dibosWsDevice.SetError();
                    }
                }
            }
        }

        public void Shutdown()
        {
            Stop();
        }

        void OnDatabaseInfoAvailable(object sender, DatabaseInfo databaseInfo)
        {
            var driveStates = this.driveStates;
            if (databaseInfo != null && databaseInfo.DriveInfo != null && driveStates != null)
            {
                List<string> failedDrives = null;

                lock (driveStates)
                {
                    foreach (DriveInfo driveInfo in databaseInfo.DriveInfo)
	                {
                        DriveState state;

                        // For a drive not seen before, state stays at the enum's default value.
                        driveStates.TryGetValue(driveInfo.Name, out state);
                        driveStates[driveInfo.Name] = driveInfo.State;

                        // Reports only a change into Failed, so a drive that stays failed is
                        // reported once.
                        if (driveInfo.State != state && driveInfo.State == DriveState.Failed)
                        {
                            if (failedDrives == null)
                            {
                                failedDrives = new List<string>();
                            }

                            failedDrives.Add(driveInfo.Name);
                        }
                    }
                }

                // Events are raised after the lock is released, so handlers do not run while the
                // drive table is locked.
                if (failedDrives != null)
                {
                    foreach (string failedDrive in failedDrives)
                    {
                        DiskFailedEvent.Raise(this, failedDrive);
                    }
                }
            }
        }

        #endregion
    }
}
