using Ixdalin.Cctv.DeviceApi;
using ICamera = Ixdalin.Cctv.DeviceApi.ICamera;
using Ixdalin.Collections.Generic;
using Ixdalin.Utilities;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.SharedResourcesBroker.ResourceManagement;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Core.AmgInterface;
using Ixdalin.Vms.Infrastructure.Threading;
using Ixdalin.Vms.Infrastructure.Threading.ThreadPool;
using Ixdalin.Vms.Server.AnalogMonitorGroup;
using Ixdalin.Vms.Server.AnalogMonitorGroup.DecoderService;
using Ixdalin.Vms.Server.ServerHostPlugins.AlarmService;
using Ixdalin.Vms.Service.Server.Modules.Amg.AmgServerServices;
using Ixdalin.Vms.Service.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.Alarms;
using Ixdalin.Vms.Shared.Alarms.AlarmInterfaces;
using Ixdalin.Vms.Shared.AnalogMonitor.Services;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.Sequences;
using Ixdalin.Vms.Shared.UserService;
using Ixdalin.Vms.Shared.VcsServices;
using Ixdalin.Vms.Shared.WebServices;
using Ixdalin.Vms.Shared.WebServices.Contracts.DecoderManagement;
using ObjectRepository.Packages.Allegiant;
using Belikov.GenuineChannels;
using Belikov.GenuineChannels.TransportContext;
using log4net;
using ObjectRepository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Ixdalin.Vms.Server.AnalogMonitorGroup
{
    internal class AmgServerComponent : MarshalByRefObject, IAmgServerComponent, IStartAware, IAmgServerService, IAmgStatePublisher
    {
        #region Constructor and class members

        /// <summary>
        /// main constructor for the central server
        /// </summary>
        /// <param name="decoderServiceProvider">instance of the IDecoderService Provider</param>
        /// <param name="broker">instance of the ObjectRepository Broker</param>
        /// <param name="alarmProv">instance of the IAlarmProvider</param>
        /// <param name="objDiscovery">instance of the IObjectDiscoveryService</param>
        /// <param name="userProfile">instance of the IUserProfileDiscoveryService</param>
        /// <param name="sequMgr">instance of the Sequence manager</param>
        /// <param name="displayNameProvider"> instance of the display name provider service</param>
        /// <param name="userPermissions"> instance of the specific user service</param>
        /// <param name="trunklineService">instance of the ServerTrunklineService</param>
        /// <param name="authProv">instance of the IAuthenticationProvider</param>
        /// <param name="sessionObserver">instance of the ISessionObserver</param>
        /// <param name="encoderStreamConfiguration">instance of the IEncoderStreamConfiguration</param>
        /// <param name="cameraDataProvider">Used by AMG to get the details of a camera</param>
        public AmgServerComponent(IDecoderServiceProvider decoderServiceProvider, ObjectBroker broker, IAlarmProvider alarmProv,
            IObjectDiscoveryService objDiscovery, IUserProfileDiscoveryService userProfile, IAmgSequenceManager sequMgr,
            IDisplayNameProviderService displayNameProvider, IUserPermissions userPermissions,
            IServerTrunklineService trunklineService, IAuthenticationProvider authProv,
            ISessionObserver sessionObserver, IEncoderStreamConfiguration encoderStreamConfiguration, ICameraDataProvider cameraDataProvider) :
            this(decoderServiceProvider, broker, sequMgr, displayNameProvider, userPermissions, trunklineService, encoderStreamConfiguration, cameraDataProvider)
        {
            this.objDiscovery = objDiscovery;
            this.alarmProv = alarmProv;
            this.userProfile = userProfile;
            this.authProv = authProv;
            this.sessionObserver = sessionObserver;

        }

        /// <summary>
        /// constructor mostly for unit testing purposes
        /// </summary>
        /// <param name="decoderServiceProvider">instance of the IDecoderService Provider</param>
        /// <param name="broker">instance of the ObjectRepository Broker</param>
        /// <param name="sequMgr">instance of the Sequence manager</param>
        /// <param name="displayNameProvider"> instance of the display name provider service</param>
        /// <param name="userPermissions"> instance of the specific user service</param>
        /// <param name="trunklineService">instance of the ServerTrunklineService</param>
        /// <param name="encoderStreamConfiguration">instance of the IEncoderStreamConfiguration</param>
        /// <param name="cameraDataProvider">Used by AMG to get the details of a camera</param>
        internal AmgServerComponent(IDecoderServiceProvider decoderServiceProvider, ObjectBroker broker, IAmgSequenceManager sequMgr,
            IDisplayNameProviderService displayNameProvider, IUserPermissions userPermissions, IServerTrunklineService trunklineService,
            IEncoderStreamConfiguration encoderStreamConfiguration, ICameraDataProvider cameraDataProvider)
        {
            // A null provider is only logged. Init would later call it and throw.
            if (decoderServiceProvider == null)
                Logger.Error("decoderServiceProvider == null, AMG will not be operable");

            this.decoderServiceProvider = decoderServiceProvider;

            this.userPermissions = userPermissions;
            this.displayNameProvider = displayNameProvider;
            this.trunklineService = trunklineService;

            this.broker = broker;

            this.encoderStreamConfiguration = encoderStreamConfiguration;
            this.cameraDataProvider = cameraDataProvider;

            seqManager = sequMgr;

            // The queue holds up to 10000 items. When it overflows, new work is still accepted and
            // only a warning is logged.
            ThreadPoolQueuePolicy queuePolicy = new ThreadPoolQueuePolicy(10000, QueueOverflowStrategy.AcceptNewWithWarning);
            // The pool uses one worker per logical processor. It is created once in the
            // constructor and cancelled in Stop.
            threadPool = new PartitionedThreadPool("AMGAsyncExecutionPool", Environment.ProcessorCount, new ThreadPoolPolicy(queuePolicy));

            // The constructor subscribes to trunkline forced-unlock events for the object's whole
            // lifetime. Stop does not unsubscribe them.
            this.trunklineService.ForcedUnlock += TrunklineService_ForcedUnlock;
        }

        private readonly IDecoderServiceProvider decoderServiceProvider;
        private readonly IObjectDiscoveryService objDiscovery;
        private readonly ISessionObserver sessionObserver;
        private readonly ICameraDataProvider cameraDataProvider;
        private static readonly ILog Logger = LogManager.GetLogger(typeof(AmgServerComponent));
        private static readonly ILog LifeCycleLogger = LogManager.GetLogger(typeof(IStartAware).FullName + ".Imp");
        private readonly IUserProfileDiscoveryService userProfile;

        /// <summary>
        /// isInit is static, so it is shared by every instance in the process.
        /// </summary>
        private static bool isInit;
        private readonly object syncObject = new object();
        /// <summary>
        /// The cache maps logical monitor numbers to positions. It has its own lock, separate from
        /// syncObject, and is cleared on Init. RemoveAllQuadViewMonitorsFromCache removes single
        /// entries from it.
        /// </summary>
        private readonly IDictionary<int, AmgRemotingMonitorPosition> logicalNumber2AnalogMonitor = new Dictionary<int, AmgRemotingMonitorPosition>();

        internal AmgList Amgs;
        private AmgAlarmController alarmController;
        private readonly IAmgSequenceManager seqManager;

        private static readonly AmgEventHandler LocalEventHandler = new AmgEventHandler();

        private readonly ObjectBroker broker;
        private const string UriLocal = "UnnamedLocalThreadUri";

        /// <summary>
        /// Indicates if and where the AMG alarms will be shown in VMS.
        /// VIP-XD can still be notified about it or the alarm will be neglected.
        /// </summary>
        private readonly IAlarmProvider alarmProv;
        private readonly IDisplayNameProviderService displayNameProvider;
        private readonly IUserPermissions userPermissions;
        private readonly IServerTrunklineService trunklineService;
        private readonly IAuthenticationProvider authProv;
        private readonly IEncoderStreamConfiguration encoderStreamConfiguration;
        private readonly PartitionedThreadPool threadPool;

        private static Thread updateLocalSubscribersThread;
        private static readonly ManualResetEvent TerminatePushStateChangeThreadEvent = new ManualResetEvent(false);
        private static readonly AutoResetEvent AmgStatusChangedEvent = new AutoResetEvent(false);

        /// <summary>
        /// This holds the walls waiting to be pushed to local subscribers. It is guarded by its own
        /// lock and drained by the push thread.
        /// </summary>
        private static readonly Hashset<AmgServerMatrix> ChangedMonitorWalls = new Hashset<AmgServerMatrix>();
        /// <summary>
        /// This maps each remote session URI to the walls that changed since that session last
        /// called GetAmgStatus.
        /// </summary>
        private static readonly Dictionary<string, Hashset<AmgServerMatrix>> SecurityContext2ChangedAmgs = new Dictionary<string, Hashset<AmgServerMatrix>>();
        #endregion // Constructor and class members


        #region own private methodes

        private void Init()
        {
            // isInit is static and is set only at the end of PostInit. A second Start before that
            // finishes runs Init again. Stop resets the flag so a restart rebuilds everything.
            if (isInit)
            {
                return;
            }

            Logger.Info("AMG Init");
            decoderServiceProvider.Init();

            // Cached logical-number positions belong to the previous configuration and must not
            // outlive a reload.
            lock (logicalNumber2AnalogMonitor)
            {
                logicalNumber2AnalogMonitor.Clear();
            }

            // After a config-change stop Amgs is kept, and CopyAllAmgs keeps the old walls so
            // their state can be carried over. After a full shutdown Stop sets Amgs to null and a
            // new list is built.
            if (Amgs != null)
            {
                Amgs.CopyAllAmgs();
            }
            else
            {
                Amgs = new AmgList(displayNameProvider, trunklineService, encoderStreamConfiguration, threadPool, cameraDataProvider);
            }

            // If reading the settings fails, Init stops here. The alarm controller is not created
            // and the session handler is not attached, yet Start still runs PostInit.
            if (!Amgs.ReadSettingsFromRepository(broker, decoderServiceProvider))
            {
                return;
            }

            string sessionUri = GetSessionUri();
            // The session URI is passed so that state restored from before the restart is
            // attributed to this session, or to UriLocal when there is no authentication provider.
            Amgs.UseOldSettingsAfterRestart(sessionUri);

            alarmController = new AmgAlarmController(Amgs, cameraDataProvider);

            // Init can run again after Stop, and Stop detaches this handler, so it is attached
            // once per start cycle.
            if (sessionObserver != null)
            {
                sessionObserver.SessionShutdown += SessionObserverSessionShutdown;
            }
        }

        /// <summary>
        /// This runs outside syncObject. Alarm subscription comes before the replay of existing
        /// alarms, so an alarm raised between the two is not missed. It may instead be processed
        /// twice.
        /// </summary>
        private void PostInit()
        {
            if (alarmProv != null)
            {
                alarmProv.Alarm += AlarmProvAlarm;
            }

            ProcessExistingAlarms();

            StartPushStateChangeThread();

            // Sequences restart only after the push thread is running, so the status changes they
            // cause reach local subscribers.
            seqManager.RestartAllSequences();
            isInit = true;
        }

        /// <summary>
        /// Processes all existing alarms in the AlarmProvider
        /// </summary>
        private void ProcessExistingAlarms()
        {
            if (alarmProv == null)
            {
                return;
            }

            foreach (var alarm in alarmProv.Alarms)
            {
                // The lock is taken per alarm rather than around the whole loop, so other commands
                // can run between alarms on a large backlog.
                lock (syncObject)
                {
                    alarmController?.ProcessAlarmNotification(alarm);
                }
            }
        }

        private void AlarmProvAlarm(IAlarm alarm)
        {
            lock (syncObject)
            {
                // Only active and transient alarms are forwarded from live events. The startup
                // replay in ProcessExistingAlarms forwards every state.
                if (alarm.State == AlarmState.Active || alarm.State == AlarmState.Transient)
                {
                    alarmController?.ProcessAlarmNotification(alarm);
                }
            }
        }

        /// <summary>
        /// The method is static, as are the shared collections, so dropping a context affects every
        /// instance. Removing a key that does not exist does nothing.
        /// </summary>
        private static void SessionObserverSessionShutdown(object sender, SessionObserverEventArgs e)
        {
            lock (SecurityContext2ChangedAmgs)
            {
                if (SecurityContext2ChangedAmgs.ContainsKey(Convert.ToString(e.SecurityContext)))
                {
                    SecurityContext2ChangedAmgs.Remove(Convert.ToString(e.SecurityContext));
                    Logger.InfoFormat("removed remote client context '{0}' that was needed for AMG state changed events | {1} total context information remaining", e.SecurityContext, SecurityContext2ChangedAmgs.Keys.Count);
                }
            }
        }

        /// <summary>
        /// Init runs under syncObject so that no command sees a half-built Amgs. PostInit runs
        /// outside it because the alarm replay takes the lock per alarm.
        /// </summary>
        private void Start()
        {
            lock (syncObject)
            {
                Init();
            }

            PostInit();
        }

        /// <summary>
        /// Stops the AMg Component by disposing all copied hw objects, releasing it's trunklines and killing all associated sequences
        /// </summary>
        /// <param name="isConfigChange">indicates whether the shutdown is planned and require a restart or not</param>
        private void Stop(bool isConfigChange)
        {
            Logger.InfoFormat("Stopping AMG component due to {0}", isConfigChange ? "a configuration change" : "shut down of the server");

            // Dequeueing is paused first so that no queued notifications run against walls that
            // are being torn down. After 5000 ms the stop goes on anyway and only logs the
            // timeout.
            if (!threadPool.PauseDequeueing(5000))
            {
                Logger.ErrorFormat("Pausing worker threads for processing AMG notifications timed out (queued = {0}, max. exec. time = {1}).", threadPool.ThreadPoolInfo.CurrentQueuedWorkItems, threadPool.ThreadPoolInfo.MaximumExecutionTime);
            }

            // The push thread is joined before the walls are released, so it does not clone status
            // containers while they are being released.
            StopPushStateChangeThread();

            if (alarmProv != null)
            {
                alarmProv.Alarm -= AlarmProvAlarm;
            }

            if (sessionObserver != null)
            {
                sessionObserver.SessionShutdown -= SessionObserverSessionShutdown;
            }

            lock (syncObject)
            {
                // On a config change, sequences are paused so they can be restarted. On shutdown
                // they are unloaded.
                if (isConfigChange)
                {
                    seqManager.PauseAllSequences();
                }
                else
                {
                    seqManager.UnloadAllSequences();
                }

                if (Amgs != null)
                {
                    Amgs.ReleaseAllTrunklines();
                    Amgs.ReleaseNodes();
                }

                isInit = false;
            }

            // The pool is cancelled and then drained with no timeout, so Stop blocks until every
            // work item still running has ended.
            threadPool.Cancel();
            threadPool.WaitForOutstandingWorkCompleted(-1, true);

            Logger.InfoFormat("AMG async execution thread pool statistics: max. concurrent = {0}, max. queued = {1}, total overflows = {2}, total calls = {3}, max. execution time = {4}", threadPool.ThreadPoolInfo.MaxConcurrentWorkers, threadPool.ThreadPoolInfo.MaxWorkItemsQueued, threadPool.ThreadPoolInfo.TotalQueueOverflows, threadPool.ThreadPoolInfo.TotalExecutedWorkItems, threadPool.ThreadPoolInfo.MaximumExecutionTime);

            // Remote session contexts are dropped. After a restart each client gets a full status
            // again on its first GetAmgStatus.
            lock (SecurityContext2ChangedAmgs)
            {
                SecurityContext2ChangedAmgs.Clear();
            }

            // Amgs is kept on a config change so that the next Init can copy the old walls.
            if (!isConfigChange)
                Amgs = null;

            Logger.InfoFormat("AMG component stopped");
        }
        #endregion // own private methodes


        #region MarshalByRef overrides

        /// <summary>
        /// for remoting purposes
        /// </summary>
        /// <returns></returns>
        public override object InitializeLifetimeService()
        {
            // Returning null gives the remoted object an infinite lease, so remoting never
            // collects it while the server runs.
            return null;
        }
        #endregion // MarshalByRef overrides


        #region Threadmethods

        /// <summary>
        /// The thread and events are static, so only one push thread exists for the process. The
        /// event is reset before the thread starts, so a stop signal from an earlier cycle does not
        /// end the new thread at once.
        /// </summary>
        private static void StartPushStateChangeThread()
        {
            TerminatePushStateChangeThreadEvent.Reset();

            if (updateLocalSubscribersThread == null)
            {
                updateLocalSubscribersThread = new Thread(PushStateChangesThread) { Name = "AmgPushStateChangesThread" };
                updateLocalSubscribersThread.Start();
            }
        }

        private static void StopPushStateChangeThread()
        {
            // The event is set before Join, so the thread's wait returns index 0 and the loop
            // exits. Join has no timeout.
            TerminatePushStateChangeThreadEvent.Set();
            if (updateLocalSubscribersThread != null)
            {
                updateLocalSubscribersThread.Join();
                updateLocalSubscribersThread = null;
            }
        }

        private static void PushStateChangesThread(object state)
        {
            const int timeoutMilliSeconds = 300;
            WaitHandle[] waitHandles = { TerminatePushStateChangeThreadEvent, AmgStatusChangedEvent };

            while (true)
            {
                // WaitOnEvent returns as soon as index 0 (terminate) fires, or once 330 ms (300 +
                // 30) have passed since the wait began. A status-changed signal therefore does not
                // wake the loop early. Changes that arrive inside one window are batched into a
                // single push per wall.
                int eventResult = WaitOnEvent(waitHandles, timeoutMilliSeconds + 30);
                // Index 0 is the terminate event. Every other result, a status signal or a
                // timeout, falls through and flushes whatever is pending, even when the set is
                // empty.
                if (eventResult == 0)
                {
                    break;
                }

                // AMG status has changed push this information to local subscribers

                AmgServerMatrix[] copyChangedAmgs;
                // The pending set is copied and cleared under its lock, so TriggerStatusUpdate can
                // keep adding walls while subscribers are being called. A wall added after the
                // copy is picked up on the next round.
                lock (ChangedMonitorWalls)
                {
                    copyChangedAmgs = new AmgServerMatrix[ChangedMonitorWalls.Count];
                    ChangedMonitorWalls.CopyTo(copyChangedAmgs, 0);
                    ChangedMonitorWalls.Clear();
                }

                //post all changed monitor walls
                foreach (AmgServerMatrix amgMatrix in copyChangedAmgs)
                {
                    if (Logger.IsDebugEnabled) Logger.DebugFormat("AMG | Pushing status about monitor wall '{0}' to local subscribers", amgMatrix.Properties.Name);
                    // Each local subscriber gets a clone of the status container, so a handler
                    // cannot alter the matrix's own container.
                    LocalEventHandler.OnAmgStateChanged(AmgStatusContainer.Clone(amgMatrix.GetStatusContainer()));
                }
            }
        }

        /// <summary>
        /// waits until events in waitHandles were signaled or the timeout updateIntervallInMilliseconds expires
        /// </summary>
        /// <param name="waitHandles"></param>
        /// <param name="updateIntervallInMilliseconds"></param>
        /// <returns>0 = event handled,  1..n index of w.h.WaitHandle.WaitTimeout = timeout</returns>
        private static int WaitOnEvent(WaitHandle[] waitHandles, int updateIntervallInMilliseconds)
        {
            // The first wait is infinite. A signal from AmgStatusChangedEvent only starts the
            // countdown, and later rounds wait for just the time left in the window.
            int waitInterval = Timeout.Infinite;
            int handleIndex;
            int tickCountBefore = Environment.TickCount;
            while (true)
            {
                handleIndex = WaitHandle.WaitAny(waitHandles, waitInterval, false);
                // Environment.TickCount wraps about every 24.9 days. Math.Abs keeps the elapsed
                // value positive, but across a wrap it is wrong and can end the window early.
                int skippedMilliSeconds = Math.Abs(Environment.TickCount - tickCountBefore);
                // Example with a 330 ms window: a status signal at 100 ms leaves 230 ms to wait.
                // Another status signal at 250 ms leaves 80 ms. The loop breaks once 330 ms or
                // more have passed, or at once on terminate.
                if ((handleIndex == 0) || (skippedMilliSeconds >= updateIntervallInMilliseconds))
                {
                    break;
                }

                // else continue with the reduced waitTimer to avoid endless waiting due to changes on the event (e.g. continuation saved)
                waitInterval = updateIntervallInMilliseconds - skippedMilliSeconds;
            }

            // The value returned is the index of the last handle that fired, or
            // WaitHandle.WaitTimeout. The caller only tests it against 0.
            return handleIndex;
        }
        #endregion // Threadmethods


        #region internal methods

        public static void TriggerStatusUpdate(AmgServerMatrix monitorWall)
        {
            lock (ChangedMonitorWalls)
            {
                // Adding the wall and setting the event happen inside the same lock as the
                // copy-and-clear in PushStateChangesThread. A wall therefore cannot be added after
                // a copy without its signal also following that copy.
                ChangedMonitorWalls.Add(monitorWall);

                AmgStatusChangedEvent.Set();
            }

            lock (SecurityContext2ChangedAmgs)
            {
                // Every known remote session gets the wall added to its own pending set.
                // GetAmgStatus hands that set out and replaces it with an empty one. The pending
                // set is a Hashset, so repeated triggers of the same wall are stored once.
                foreach (Hashset<AmgServerMatrix> changedMatrixes in SecurityContext2ChangedAmgs.Values)
                {
                    changedMatrixes.Add(monitorWall);
                }
            }
        }

        public AmgAlarmController GetAmgAlarmController()
        {
            return alarmController;
        }

        private AmgShowLiveResult ShowLiveCamWithOutPermissionCheck(AmgCameraData camera, IAmgMonitorPosition pos, bool clearPositionIfFailure, string sessionUri)
        {
            AmgServerMatrix origAmg = Amgs.FindAmgMatrix(pos.AmgId);
            if (origAmg == null)
            {
                return AmgShowLiveResult.ShowCameraFailed;
            }

            if (camera != null)
            {
                // Audio is switched off for every camera shown through this path.
                camera.AudioPermitted = false;
            }

            AmgDisplayPosition realDisplayPosition = new AmgDisplayPosition(origAmg, pos.Row, pos.Col, pos.PanePosition);
            AmgShowLiveResult result = origAmg.ShowLiveCamWithTrunklineAndAudioHandling(camera, realDisplayPosition, clearPositionIfFailure, sessionUri);

            // merge cameras over all node borders if the cell content has changed
            origAmg.MergeCameras();

            return result;
        }

        /// <summary>
        /// Show sequence based on the activation sequenceSeed.
        /// In fact this methode force the position to display the sequence.
        /// If another sequence is displayed the same camera (based on its Virtual Input Uint) it will take the Vip-XD out of the sequence (sequenceSeed, monitor).
        /// </summary>
        /// <param name="sequenceSeed">The activation sequence id.</param>
        /// <param name="logicalMonitorNumber">Logical monitor number</param>
        /// <param name="allowedPositions"> list of allowed positions </param>
        /// <returns>
        /// true=command successfull, false=command could not been performed
        /// </returns>
        public AmgSequenceActionResult ShowSequence(InstanceId sequenceSeed, int logicalMonitorNumber, IEnumerable<IAmgMonitorPosition> allowedPositions)
        {
            IAmgMonitorPosition pos = FindMonitorByLogicalNumber(logicalMonitorNumber);
            if (pos == null)
            {
                return new AmgSequenceActionResult(Guid.Empty, isAutomatedSequence: false, permissionsError: false);
            }

            return ShowSequence(sequenceSeed, pos, allowedPositions);
        }

        /// <summary>
        /// Show automated sequence based on the camera list passed in, manual control is permitted from any Vip-XD which supports that monitor(AmgId, col, row, pane position).
        /// If another sequence is displayed the same camera (based on its Virtual Input Uint) it will take the Vip-XD out of the sequence (AmgId, col, row, pane position).
        /// </summary>
        /// <param name="displayName">the name of this automated sequence</param>
        /// <param name="cameraIds">the camera list of the automated sequence</param>
        /// <param name="userDwellTime">time in seconds the cameras will be displayed before going to the next camera</param>
        /// <param name="logicalMonitorNumber">Logical monitor number</param>
        /// <param name="allowedPositions">list of allowed monitor positions</param>
        /// <returns>
        /// true=command successfull, false=command could not been performed
        /// </returns>
        public AmgSequenceActionResult ShowAutomatedSequence(string displayName,
            IEnumerable<InstanceId> cameraIds,
            int userDwellTime,
            int logicalMonitorNumber,
            IEnumerable<IAmgMonitorPosition> allowedPositions)
        {
            IAmgMonitorPosition pos = FindMonitorByLogicalNumber(logicalMonitorNumber);
            if (pos == null)
            {
                return new AmgSequenceActionResult(Guid.Empty, isAutomatedSequence: false, permissionsError: false);
            }

            return ShowAutomatedSequence(displayName, cameraIds, userDwellTime, pos, allowedPositions);
        }

        public AmgShowLiveResult ShowLiveCam(InstanceId camera, int logicalMonitorNumber)
        {
            IAmgMonitorPosition pos = FindMonitorByLogicalNumber(logicalMonitorNumber);
            return pos == null ? AmgShowLiveResult.ShowCameraFailed : ShowLiveCam(camera, pos);
        }

        public AmgShowLiveResult ShowLiveCam(MonitorGroupCamera camera, int logicalMonitorNumber)
        {
            // Invisible panes are skipped only when a camera is given. Clearing with a null camera
            // can target any pane.
            IAmgMonitorPosition pos = FindMonitorByLogicalNumber(logicalMonitorNumber, skipInvisiblePanes: camera != null);
            return pos == null ? AmgShowLiveResult.ShowCameraFailed : ShowLiveCam(camera, pos);
        }

        private AmgCameraData GetAmgCameraWithPermissionsCheck(Guid cameraId, Guid userId)
        {
            object device = broker.GetObjectById(cameraId);
            var cam = device as ICamera;
            AmgCameraData camera = cameraDataProvider.GetCameraDataWithPermissionsCheck(cam, userId, broker.ServerId);
            if (camera == null || camera.Id == Guid.Empty)
            {
                Logger.Debug($"User {userId} failed permissions check");
            }
            return camera;
        }

        private AmgShowLiveResult ShowLiveCam(InstanceId cameraId, IAmgMonitorPosition pos)
        {
            // A non-empty camera that belongs to another server is rejected before any lock is
            // taken. An empty ObjectId passes through to the empty-camera check.
            if (cameraId.ObjectId != Guid.Empty &&
                cameraId.ServerId != broker.ServerId) //check whether camera is located on server
            {
                return AmgShowLiveResult.ShowCameraFailed;
            }
            try
            {
                Logger.DebugFormat("ShowLiveCam | camera {0} | position {1}", cameraId, pos);

                lock (syncObject)
                {
                    // The caller's position is replaced by one resolved against the current Amgs
                    // while the lock is held.
                    pos = new AmgDisplayPosition(pos, Amgs);

                    RetrieveUserInfo(out var userId, out var sessionUri);

                    // An empty id clears the cell, and no camera permission check is done.
                    if (cameraId == InstanceId.Empty)
                        return ShowLiveCamInternal(null, pos, false, sessionUri);

                    AmgCameraData camera = GetAmgCameraWithPermissionsCheck(cameraId.ObjectId, userId);
                    // A camera is treated as denied both when it is null and when its Id is
                    // Guid.Empty.
                    return (camera == null || camera.Id == Guid.Empty) ? AmgShowLiveResult.ShowCameraFailed : ShowLiveCamInternal(camera, pos, false, sessionUri);
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception ", e);
                return AmgShowLiveResult.ShowCameraFailed;
            }
        }

        private AmgShowLiveResult ShowLiveCam(MonitorGroupCamera camera, IAmgMonitorPosition pos)
        {
            try
            {
                Logger.DebugFormat("ShowLiveCam | camera {0} | position {1}", camera?.NetworkAddress ?? "empty", pos);

                lock (syncObject)
                {
                    pos = new AmgDisplayPosition(pos, Amgs);

                    RetrieveUserInfo(out var userId, out var sessionUri);

                    var amgCameraData = new AmgCameraData(camera, userId);

                    return ShowLiveCamInternal(amgCameraData, pos, false, sessionUri);
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception ", e);
                return AmgShowLiveResult.ShowCameraFailed;
            }
        }

        private void RetrieveUserInfo(out Guid userId, out string sessionUri)
        {
            IUserProfile profile = userProfile.CurrentProfile;
            userId = profile?.ProfileId ?? Guid.Empty;
            string userName = profile?.UserName ?? string.Empty;
            sessionUri = GetSessionUri();
            Logger.InfoFormat("ShowLiveCam from user {0} with Guid {1}", userName, userId);
        }

        /// <summary>
        /// Show a live cam on a monitor grid based on the 'pos'.
        /// First we search the monitor to display to and inform the old position of the disconnection.
        /// If look up fails we return (AmgShowLiveResult::ShowCameraFailed).
        /// Then we force a update on the sequence if is requiered.
        /// If the method is success we update all the views.
        /// </summary>
        /// <param name="camera">camera to display</param>
        /// <param name="pos">the monitor position to display the camera</param>
        /// <param name="clearPositionIfFailure">true if the position should be cleared when the command fails, false otherwise</param>
        /// <param name="sessionUri">session where the call is made</param>
        /// <returns>Success or fail code</returns>
        internal AmgShowLiveResult ShowLiveCamInternal(AmgCameraData camera, IAmgMonitorPosition pos, bool clearPositionIfFailure, string sessionUri)
        {
            AmgServerMatrix origAmg = Amgs.FindAmgMatrix(pos.AmgId);
            if (origAmg == null)
            {
                return AmgShowLiveResult.ShowCameraFailed;
            }

            // The decoder permission check happens before any running sequence is stopped, so a
            // denied request leaves the sequence playing.
            if (!origAmg.CheckUsersDecoderPermission(userPermissions, pos))
            {
                Logger.InfoFormat("User {0} has no permission for decoder", camera?.UserId);
                return AmgShowLiveResult.ShowCameraFailed;
            }

            // Any sequence on the position is stopped before the live camera replaces it.
            seqManager.CheckAndStopSequence(pos);

            AmgDisplayPosition realDisplayPosition = new AmgDisplayPosition(origAmg, pos.Row, pos.Col, pos.PanePosition);
            AmgShowLiveResult result = origAmg.ShowLiveCamWithTrunklineAndAudioHandling(camera, realDisplayPosition, clearPositionIfFailure, sessionUri);

            // merge cameras over all node borders if the cell content has changed
            origAmg.MergeCameras();

            return result;
        }

        /// <summary>
        /// Show live cam on <paramref name="pos"/> for the given camera.
        /// </summary>
        /// <remarks>
        /// <paramref name="cameraId"/> is allowed to be empty to clear the cell and show nothing instead.
        /// Permissions check for the camera is performed if the camera is found on this instance.
        /// </remarks>
        AmgShowLiveResult IAmgServerService.ShowLiveCam(Guid cameraId, IAmgMonitorPosition pos)
        {
            try
            {
                lock (syncObject)
                {
                    string sessionUri = GetSessionUri();
                    pos = new AmgDisplayPosition(pos, Amgs);
                    //user permission was already determined on client
                    if (cameraId == Guid.Empty)
                        return ShowLiveCamWithOutPermissionCheck(null, pos, true, sessionUri);

                    var vmsCamera = broker.GetObjectById(cameraId) as ICamera;
                    // The camera data is fetched with an empty user id, because this path relies
                    // on the client having checked permissions already.
                    var camera = cameraDataProvider.GetCameraData(vmsCamera, Guid.Empty);
                    if (decoderServiceProvider.HasCompatibleDecoderService(camera))
                        return ShowLiveCamWithOutPermissionCheck(camera, pos, true, sessionUri);

                    //start with an empty camera
                    return ShowLiveCamWithOutPermissionCheck(null, pos, true, sessionUri);
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception ", e);
                return AmgShowLiveResult.ShowCameraFailed;
            }
        }

        bool IAmgServerService.CameraCanBeHwDecoded(ICamera camera)
        {
            try
            {
                AmgCameraData amgCamera = cameraDataProvider.GetCameraData(camera, Guid.Empty);
                return decoderServiceProvider.HasCompatibleDecoderService(amgCamera);
            }
            catch (Exception e)
            {
                Logger.Error("Exception ", e);
                return false;
            }
        }

        /// <summary>
        /// Check whether @p pos is the position of a monitor.
        /// </summary>
        /// <param name="pos">the position to validate</param>
        /// <returns>True if @p pos is a valid position.</returns>
        public bool IsPositionValid(IAmgMonitorPosition pos)
        {
            var logNr = Amgs.FindMonitorByPosition(pos);
            // A logical number of 0 means no monitor matched. FindMonitorByLogicalNumber likewise
            // rejects 0.
            return logNr != 0;
        }

        /// <summary>
        /// Show sequence via a pane based on the cameras(based on the virtual input unit) passed.
        /// If another sequence is displayed the same camera (based on its Virtual Input Uint) it will take the Vip-XD out of the sequence (AmgId, col, row, pane position).
        /// </summary>
        /// <param name="displayName">the name of this autometed sequence</param>
        /// <param name="cameraIds">the camera list of the automeated sequence</param>
        /// <param name="userDwellTime">time in seconds the cameras will be displayed before going to the next camera</param>
        /// <param name="pos">the position for the automated sequence to be played</param>
        /// <param name="allowedPos">list of allowed positions.</param>
        /// <returns>
        /// true= command successful, false= command could not been performed
        /// </returns>
        private AmgSequenceActionResult ShowAutomatedSequence(string displayName, IEnumerable<InstanceId> cameraIds, int userDwellTime, IAmgMonitorPosition pos, IEnumerable<IAmgMonitorPosition> allowedPos)
        {
            try
            {
                lock (syncObject)
                {
                    //this list contains all monitor positions that are to be used for the new sequence
                    List<IAmgMonitorPosition> allowedPositions = allowedPos.ToList();

                    if (Logger.IsDebugEnabled)
                    {
                        foreach (IAmgMonitorPosition allowedPosition in allowedPositions)
                        {
                            Logger.DebugFormat("ShowSequence allowedPos: {0}", allowedPosition);
                        }
                    }

                    pos = new AmgDisplayPosition(pos, Amgs);

                    // Every allowed position is resolved against the current Amgs inside the lock,
                    // like pos itself.
                    Ixdalin.Collections.Generic.Func<IAmgMonitorPosition, IAmgMonitorPosition> create = p => new AmgDisplayPosition(p, Amgs);
                    IEnumerable<IAmgMonitorPosition> allowedAmgRealMonitorPositions = Adapt.Transform(allowedPositions, create);

                    AmgSequenceActionResult res = seqManager.CreateNewAutomatedSequence(displayName, cameraIds, pos, allowedAmgRealMonitorPositions, userDwellTime);

                    return res;
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception", e);
                return new AmgSequenceActionResult(Guid.Empty, isAutomatedSequence: false, permissionsError: false);
            }
        }

        /// <summary>
        /// Show sequence based on the activation sequenceSeed.
        /// In fact this methode force the position 'pos' to display the sequence.
        /// If another sequence is displayed the same camera (based on its Virtual Input Uint) it will take the Vip-XD out of the sequence (sequenceSeed, monitor) based upon the allowedPos.
        /// </summary>
        /// <param name="sequenceSeed">The activation sequence id.</param>
        /// <param name="pos">The position.</param>
        /// <param name="allowedPos">The allowed position.</param>
        /// <returns>
        /// true=command successful, false= command could not been performed
        /// </returns>
        private AmgSequenceActionResult ShowSequence(InstanceId sequenceSeed, IAmgMonitorPosition pos, IEnumerable<IAmgMonitorPosition> allowedPos)
        {
            try
            {
                Logger.DebugFormat("ShowSequence | sequence {0} | position {1}", sequenceSeed, pos);

                lock (syncObject)
                {
                    //this list contains all monitor positions that are to be used for the new sequence
                    List<IAmgMonitorPosition> allowedPositions = allowedPos.ToList();

                    if (Logger.IsDebugEnabled)
                    {
                        foreach (IAmgMonitorPosition allowedPosition in allowedPositions)
                        {
                            Logger.DebugFormat("ShowSequence allowedPos: {0}", allowedPosition);
                        }
                    }

                    pos = new AmgDisplayPosition(pos, Amgs);

                    Ixdalin.Collections.Generic.Func<IAmgMonitorPosition, IAmgMonitorPosition> create = p => new AmgDisplayPosition(p, Amgs);
                    IEnumerable<IAmgMonitorPosition> allowedAmgRealMonitorPositions = Adapt.Transform(allowedPositions, create);

                    AmgSequenceActionResult res = seqManager.CreateNewSequence(sequenceSeed, pos, allowedAmgRealMonitorPositions);

                    return res;
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception", e);
                return new AmgSequenceActionResult(Guid.Empty, isAutomatedSequence: false, permissionsError: false);
            }
        }

        public AmgUserAction CanExecuteAction(IEnumerable<InstanceId> itemIds)
        {
            if (seqManager.CanCreateAutomatedSequence(itemIds))
                return AmgUserAction.CreateAutomatedSequenceViaPane;

            return AmgUserAction.None;
        }

        /// <summary>
        /// Sets the  (remote) decoder volume of a monitor
        /// </summary>
        /// <param name="logicalMonitorNumber">Logical monitor number</param>
        /// <param name="volume">volume in percent</param>
        /// <returns>true if the volume was successfully set, otherwise false</returns>
        public bool SetDecoderVolume(int logicalMonitorNumber, uint volume)
        {
            IAmgMonitorPosition pos = FindMonitorByLogicalNumber(logicalMonitorNumber);
            return pos != null && SetDecoderVolume(pos, volume);
        }

        /// <summary>
        /// Gets the (remote) decoder volume of a monitor
        /// </summary>
        /// <param name="logicalMonitorNumber">Logical monitor number</param>
        /// <returns>the volume of the decoder; if the monitor is not found 0 is returned; </returns>
        public uint GetDecoderVolume(int logicalMonitorNumber)
        {
            IAmgMonitorPosition pos = FindMonitorByLogicalNumber(logicalMonitorNumber);
            return pos == null ? 0 : GetDecoderVolume(pos);
        }

        public bool SetQuadMode(int logicalMonitorNumber, bool enableQuadMode) =>
            SetLayout(logicalMonitorNumber, enableQuadMode ? 2 : 1);

        /// <summary>
        /// Sets the live-cam to quad mode and vice versa
        /// </summary>
        /// <param name="logicalMonitorNumber">Logical monitor number</param>
        /// <param name="layout">DisplayLayout enumeration</param>
        /// <returns>true if the mode was set successfully</returns>
        public bool SetLayout(int logicalMonitorNumber, int layout)
        {
            // Invisible panes are not skipped, so layout changes can reach every pane of the
            // monitor.
            IAmgMonitorPosition pos = FindMonitorByLogicalNumber(logicalMonitorNumber, skipInvisiblePanes: false);
            if (pos == null)
            {
                return false;
            }

            return SetLayout(pos, layout);
        }

        /// <summary>
        /// Get the live-cam quad mode on/off
        /// </summary>
        /// <param name="logicalMonitorNumber">Logical monitor number</param>
        /// <returns>true if the quad mode is on, false if the quad mode is off</returns>
        public bool IsLiveQuadMode(int logicalMonitorNumber)
        {
            IAmgMonitorPosition pos = FindMonitorByLogicalNumber(logicalMonitorNumber);
            return pos != null && IsLiveQuadMode(pos);
        }

        public AmgUserAction CanExecuteAction(InstanceId itemId)
        {
            try
            {
                if (seqManager.CanCreateSequence(itemId))
                    return AmgUserAction.CreateSequenceViaMap;

                ICamera vmsCamera = objDiscovery.FindObject<ICamera>(itemId.ObjectId, itemId.ServerId);
                if (vmsCamera == null)
                    return AmgUserAction.None;

                AmgCameraData cameraData = cameraDataProvider.GetCameraData(vmsCamera, Guid.Empty);
                if (decoderServiceProvider.HasCompatibleDecoderService(cameraData))
                    return AmgUserAction.DirectShow;

                // Cameras that need a trunkline are offered for direct show even without a
                // compatible decoder service.
                if (cameraData.RequiresTrunkline)
                    return AmgUserAction.DirectShow;
            }
            catch (Exception e)
            {
                Logger.Error("Exception ", e);
            }

            return AmgUserAction.None;
        }

        /// <summary>
        /// Methode to set the volume of the (remote) decoder
        /// </summary>
        /// <param name="pos">the monitor to to set the volume</param>
        /// <param name="volume">the volume of the decoder; value between 0 and 100</param>
        /// <returns>true if the volume was set; in all other cases false</returns>
        internal bool SetDecoderVolume(IAmgMonitorPosition pos, uint volume)
        {
            Logger.DebugFormat("SetDecoderVolume | volume {0} | position {1}", volume, pos);

            lock (syncObject)
            {
                return Amgs.SetDecoderVolume(pos, volume);
            }
        }

        /// <summary>
        /// gets the actual decoder volume for a given monitor
        /// </summary>
        /// <param name="pos">the monitor to get the volume from</param>
        /// <returns>if supported the value of the decoder volume; otherwise 0</returns>
        private uint GetDecoderVolume(IAmgMonitorPosition pos)
        {
            Logger.DebugFormat("GetDecoderVolume | position {0}", pos);

            lock (syncObject)
            {
                return Amgs.GetDecoderVolume(pos);
            }
        }

        public bool SetLiveCameraOsdText(int logicalMonitorNumber, string text)
        {
            //Find monitor position
            IAmgMonitorPosition pos = FindMonitorByLogicalNumber(logicalMonitorNumber);
            return pos != null && SetLiveCameraOsdText(pos, text);
        }

        public string GetLiveCameraOsdText(int logicalMonitorNumber)
        {
            //Find monitor position
            IAmgMonitorPosition pos = FindMonitorByLogicalNumber(logicalMonitorNumber);
            return pos == null ? string.Empty : GetLiveCameraOsdText(pos);
        }

        public List<AmgStatusContainer> GetAmgStatus()
        {
            string sessionUri = GetSessionUri();

            Hashset<AmgServerMatrix> changedAmgs = null;
            lock (SecurityContext2ChangedAmgs)
            {
                // A session with no entry gets every wall on its first call, and from then on only
                // the walls that changed between calls. The key is the session URI, so all callers
                // without authentication share the UriLocal entry.
                if (!SecurityContext2ChangedAmgs.ContainsKey(sessionUri))
                {
                    changedAmgs = Amgs.GetAmgs();
                    Logger.InfoFormat("AMG | created new context information for remote client ip '{0}', context '{1}' | {2} total context information", GetRemoteAdr(), sessionUri, 1 + SecurityContext2ChangedAmgs.Keys.Count);
                }
                else
                {
                    changedAmgs = SecurityContext2ChangedAmgs[sessionUri];
                }

                // The set handed out is replaced before the lock is released. Triggers that arrive
                // from this point on land in the new set and are not lost.
                SecurityContext2ChangedAmgs[sessionUri] = new Hashset<AmgServerMatrix>();
            }

            var result = new List<AmgStatusContainer>();
            // This runs outside the lock on the set just taken out. No other thread can reach that
            // set any more, because the dictionary now holds its replacement.
            foreach (AmgServerMatrix amgMatrix in changedAmgs)
            {
                if (Logger.IsDebugEnabled) Logger.DebugFormat("AMG | Informing client with ip '{0}' about changes of monitor wall '{1}'", GetRemoteAdr(), amgMatrix.Properties.Name);
                result.Add(amgMatrix.GetStatusContainer());
            }

            return result;
        }

        private static string GetRemoteAdr()
        {
            try
            {
                HostInformation current = GenuineUtility.CurrentRemoteHost;
                if (current?.PhysicalAddress != null)
                    return current.PhysicalAddress.ToString();
            }
            catch { }

            return "Unknown";
        }

        /// <summary>
        /// Sets an OSD-Text for the (remote) camera
        /// </summary>
        /// <param name="pos">the monitor position to display the camera</param>
        /// <param name="text">the text to display</param>
        private bool SetLiveCameraOsdText(IAmgMonitorPosition pos, string text)
        {
            Logger.DebugFormat("SetLiveCameraOsdText | text '{0}' | position {1}", text, pos);

            lock (syncObject)
            {
                return Amgs.SetLiveCameraOsdText(pos, text);
            }
        }

        /// <summary>
        /// gets the actual osd text of the camera
        /// </summary>
        /// <param name="pos">the monitor to get the text from</param>
        /// <returns>if supported the value the OSD text; otherwise empty string</returns>
        private string GetLiveCameraOsdText(IAmgMonitorPosition pos)
        {
            Logger.DebugFormat("GetLiveCameraOsdText | position {0}", pos);

            lock (syncObject)
            {
                return Amgs.GetLiveCameraOsdText(pos);
            }
        }

        /// <summary>
        /// Sets the layout of the live-cam for this monitor, e.g. quad mode and vice versa
        /// </summary>
        /// <param name="pos">the monitor to set the layout on</param>
        /// <param name="layout">the layout to set</param>
        private bool SetLayout(IAmgMonitorPosition pos, int layout)
        {
            Logger.DebugFormat("SetQuadMode | enableQuadMode '{0}' | position {1}", layout, pos);

            lock (syncObject)
            {
                // The cached positions for every logical number on this monitor are dropped first,
                // because a layout change can alter which positions those numbers resolve to.
                RemoveAllQuadViewMonitorsFromCache(pos);
                return Amgs.SetLayout(pos, layout, seqManager);
            }
        }

        private void RemoveAllQuadViewMonitorsFromCache(IAmgMonitorPosition pos)
        {
            AmgServerMatrix ones = Amgs.FindAmgMatrix(pos.AmgId);
            if (ones != null)
            {
                IEnumerable<int> list = ones.GetLogicalNumbers(pos);
                lock (logicalNumber2AnalogMonitor)
                {
                    list.ToList().ForEach(number => { logicalNumber2AnalogMonitor.Remove(number); });
                }
            }
        }

        /// <summary>
        /// Check whether @p pos is in quad mode.
        /// </summary>
        /// <param name="pos">the position to validate</param>
        /// <returns>True if AMG monitor @p pos is in quad mode.</returns>
        private bool IsLiveQuadMode(IAmgMonitorPosition pos)
        {
            lock (syncObject)
            {
                return Amgs.IsLiveQuadMode(pos);
            }
        }

        /// <summary>
        /// Search a AmgMonitorPosition based on a logical monitor number. The monitor positions is cached to speed up
        /// repeated access with the same logical number
        /// </summary>
        /// <param name="logicalMonitorNumber">monitor logical monitor number</param>
        /// <param name="skipInvisiblePanes">true if panes but the first one should be ignored, false otherwise</param>
        /// <returns>corresponding AmgMonitorPosition</returns>
        public IAmgMonitorPosition FindMonitorByLogicalNumber(int logicalMonitorNumber, bool skipInvisiblePanes = true)
        {
            AmgRemotingMonitorPosition pos = null;

            try
            {
                // 0 is reserved for no monitor and is never looked up or cached.
                if (logicalMonitorNumber == 0)
                {
                    Logger.WarnFormat("Logical monitor number 0 is not supported!");
                    return null;
                }

                lock (logicalNumber2AnalogMonitor)
                {
                    // A cache hit returns without checking skipInvisiblePanes. The first lookup of
                    // a number decides which pane is cached for both variants.
                    if (logicalNumber2AnalogMonitor.TryGetValue(logicalMonitorNumber, out pos))
                    {
                        return pos;
                    }

                    // A null result is not cached, so an unknown number is looked up again on
                    // every call.
                    pos = Amgs.FindMonitorByLogicalNumber(logicalMonitorNumber, skipInvisiblePanes);

                    if (pos != null)
                    {
                        logicalNumber2AnalogMonitor.Add(logicalMonitorNumber, pos);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception ", e);
            }

            return pos;
        }

        /// <summary>
        /// Returns the object id of the camera which is connected to the monitor
        /// </summary>
        /// <param name="logicalMonitorNumber">logical monitor number</param>
        /// <returns>the camera object id, InstanceId.Empty if the camera is not allowed or in any other case of error</returns>
        public InstanceId GetConnectedCamera(int logicalMonitorNumber)
        {
            IAmgMonitorPosition pos = FindMonitorByLogicalNumber(logicalMonitorNumber);
            return pos == null ? InstanceId.Empty : GetConnectedCamera(pos);
        }

        /// <summary>
        /// Returns the id of the playing sequence.
        /// </summary>
        /// <param name="logicalMonitorNumber">logical monitor number</param>
        /// <returns>the id (as defined when the sequence was created) of the playing sequence</returns>
        public Guid GetRunningSequence(int logicalMonitorNumber)
        {
            IAmgMonitorPosition pos = FindMonitorByLogicalNumber(logicalMonitorNumber);
            return pos == null ? Guid.Empty : GetRunningSequence(pos);
        }

        /// <summary>
        /// Returns the decoder instance id. 
        /// </summary>
        /// <param name="logicalMonitorNumber">logical monitor number</param>
        /// <returns>the instance id of the playing sequence or InstanceId.Empty</returns>
        public InstanceId GetDisplayDataObjectId(int logicalMonitorNumber)
        {
            IAmgMonitorPosition pos = FindMonitorByLogicalNumber(logicalMonitorNumber);
            return pos == null ? InstanceId.Empty : GetDecoderChannelId(pos);
        }

        /// <summary>
        /// Pause, stops or continue a sequence.
        /// </summary>
        /// <param name="cmd">See @see AmgSequenceCommand</param>
        /// <param name="logicalMonitorNumber">logical monitor number</param>
        /// <returns>true= successful, false= failed</returns>
        public bool ControlSequence(AmgSequenceCommand cmd, int logicalMonitorNumber)
        {
            IAmgMonitorPosition pos = FindMonitorByLogicalNumber(logicalMonitorNumber);
            return pos != null && ControlSequence(cmd, pos);
        }

        /// <summary>
        /// Returns the object id of the camera which is connected to the monitor
        /// </summary>
        /// <param name="pos">monitor position</param>
        /// <returns>the camera object id, InstanceId.Empty if the camera is not allowed or in any other case of error</returns>
        public InstanceId GetConnectedCamera(IAmgMonitorPosition pos)
        {
            InstanceId cam = InstanceId.Empty;
            try
            {
                lock (syncObject)
                {
                    cam = Amgs.GetConnectedCamera(pos);
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception ", e);
            }

            return cam;
        }

        /// <summary>
        /// Get the decoder instance id
        /// </summary>
        /// <param name="pos">monitor position</param>
        /// <returns>the decoder instance id</returns>
        public InstanceId GetDecoderChannelId(IAmgMonitorPosition pos)
        {
            InstanceId cam = InstanceId.Empty;
            try
            {
                lock (syncObject)
                {
                    cam = Amgs.GetDecoderId(pos);
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception ", e);
            }

            return cam;
        }


        /// <summary>
        /// Pause, Stop or continues a sequence based on the monitor position 'pos'.
        /// In fact this methode forces that the monitor to use in the pause is the PlayingMonitor. (AmgId, col, row).
        /// </summary>
        /// <param name="cmd">sequence command see AmgSequenceCommand</param>
        /// <param name="pos">the monitor position</param>
        /// <returns>true= command performed, false= commad could not be performed.</returns>
        private bool ControlSequence(AmgSequenceCommand cmd, IAmgMonitorPosition pos)
        {
            bool ret = false;
            try
            {
                lock (syncObject)
                {
                    pos = new AmgDisplayPosition(pos, Amgs);
                    switch (cmd)
                    {
                        case AmgSequenceCommand.Start:
                        case AmgSequenceCommand.Pause:
                        case AmgSequenceCommand.Continue:
                        case AmgSequenceCommand.Next:
                        case AmgSequenceCommand.Previous:
                            seqManager.ControlSequence(cmd, pos);
                            ret = true;
                            break;
                        case AmgSequenceCommand.Stop:
                            // Stop leaves ret false, so this method reports false even after a
                            // successful stop.
                            seqManager.CheckAndStopSequence(pos);
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception ", e);
                return false;
            }

            return ret;
        }

        /// <summary>
        /// Pause, Stop or continues a sequence based on the sequenceId
        /// </summary>
        /// <param name="cmd">sequence command</param>
        /// <param name="sequenceId">the guid defined at creation of the sequence</param>
        /// <returns>true= command performed, false= commad could not be performed.</returns>
        public bool ControlSequence(AmgSequenceCommand cmd, Guid sequenceId)
        {
            bool ret = false;
            try
            {
                lock (syncObject)
                {
                    switch (cmd)
                    {
                        case AmgSequenceCommand.Start:
                        case AmgSequenceCommand.Pause:
                        case AmgSequenceCommand.Continue:
                        case AmgSequenceCommand.Next:
                        case AmgSequenceCommand.Previous:
                            seqManager.ControlSequence(cmd, sequenceId);
                            ret = true;
                            break;
                        case AmgSequenceCommand.Stop:
                            // As with the position overload, Stop returns false.
                            seqManager.CheckAndStopSequence(sequenceId);
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception ", e);
                return false;
            }

            return ret;
        }


        /// <summary>
        /// Get the running sequence at the monitor position 'pos'
        /// </summary>
        /// <param name="pos">the monitor position to get the sequence from</param>
        /// <returns>empty guid if noting found; otherwise running sequence </returns>
        private Guid GetRunningSequence(IAmgMonitorPosition pos)
        {
            return seqManager.GetRunningSequence(pos);
        }

        /// <summary>
        /// Get the runtime IDs of all running sequences for a sequence seed
        /// </summary>
        /// <param name="sequenceSeed">the guid defined at creation of the sequence</param>
        /// <returns>an enumerable of guids containing all active runtime IDs (empty if there is no associated sequence or not sequence running)</returns>
        public IEnumerable<Guid> GetRunningSequences(Guid sequenceSeed)
        {
            return seqManager.GetRunningSequences(sequenceSeed);
        }

        /// <summary>
        /// Get the seedID of a sequence by its runtime ID
        /// </summary>
        /// <param name="runtimeId">runtime id (as typed returned by ControlSequence.</param>
        /// <returns>empty guid if not possible, otherwise the map id </returns>
        public Guid GetSequenceSeed(Guid runtimeId)
        {
            return seqManager.GetSequenceSeed(runtimeId);
        }

        void IAmgServerService.UpdateAmgServerMatrix(Guid amgId)
        {
            try
            {
                // This runs without syncObject.
                var updateAmg = Amgs.FindAmgMatrix(amgId);
                if (updateAmg != null)
                {
                    updateAmg.MergeCameras();
                    updateAmg.UpdateStatusContainer();
                    TriggerStatusUpdate(updateAmg);
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception ", e);
            }
        }

        /// <summary>
        /// Reads out the information about supported AMG layouts
        /// </summary>
        /// <param name="pos">the monitor position</param>
        /// <returns>Supported layouts</returns>
        private IEnumerable<AmgDisplayLayout> GetSupportedDisplayLayouts(IAmgMonitorPosition pos)
        {
            try
            {
                lock (syncObject)
                {
                    return Amgs.GetSupportedDisplayLayouts(pos);
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception ", e);
            }

            // A null return signals a failure. The public overload calls ToList on it, which would
            // throw.
            return null;
        }

        /// <summary>
        /// Reads out the information about selected AMG layout
        /// </summary>
        /// <param name="pos">the monitor position</param>
        /// <returns>Selected layout</returns>
        private AmgDisplayLayout GetSelectedDisplayLayout(IAmgMonitorPosition pos)
        {
            try
            {
                lock (syncObject)
                {
                    return Amgs.GetSelectedDisplayLayout(pos);
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception ", e);
            }

            return null;
        }

        /// <summary>
        /// Sets the selected AMG layout
        /// </summary>
        /// <param name="pos">the monitor position</param>
        /// <param name="displayLayout">Selected layout</param>
        private bool SetDisplayLayout(IAmgMonitorPosition pos, AmgDisplayLayout displayLayout)
        {
            try
            {
                lock (syncObject)
                {
                    RemoveAllQuadViewMonitorsFromCache(pos);
                    return Amgs.SetLayout(pos, displayLayout.LayoutID, seqManager);
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception ", e);
            }

            return false;
        }

        public bool CheckIfHwDecodableCam(Guid objectId)
        {
            try
            {
                if (objDiscovery != null)
                {
                    // The lookup uses an empty server id.
                    var camera = objDiscovery.FindObject<ICamera>(objectId, Guid.Empty);
                    AmgCameraData amgCamera = cameraDataProvider.GetCameraData(camera, Guid.Empty);
                    return decoderServiceProvider.HasCompatibleDecoderService(amgCamera);
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception ", e);
                return false;
            }

            return false;
        }

        public void ProcessNextButtonOnAmg(Guid amgId)
        {
            try
            {
                lock (syncObject)
                {
                    if (Amgs != null)
                    {
                        Amgs.ProcessNextButton(amgId);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception ", e);
            }
        }

        public void ProcessPrevButtonOnAmg(Guid amgId)
        {
            try
            {
                lock (syncObject)
                {
                    if (Amgs != null)
                    {
                        Amgs.ProcessPrevButton(amgId);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception ", e);
            }
        }

        public void RequestClientUpdate()
        {
            try
            {
                if (Logger.IsDebugEnabled) Logger.DebugFormat("AMG | Client with ip '{0}' requests status update of all monitor walls ", GetRemoteAdr());
                if (Amgs != null)
                {
                    foreach (AmgServerMatrix amgMatrix in Amgs.GetAmgs())
                    {
                        TriggerStatusUpdate(amgMatrix);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception ", e);
            }
        }

        void IAmgStatePublisher.RegisterEventHandler(IAmgEventHandler amgEventHandler)
        {
            if (Logger.IsDebugEnabled) Logger.DebugFormat("RegisterEventHandler | local client registered for AMG state changed events");
            LocalEventHandler.AmgStateChangedEvent += amgEventHandler.OnAmgStateChanged;
        }

        void IAmgStatePublisher.UnRegisterEventHandler(IAmgEventHandler amgEventHandler)
        {
            if (Logger.IsDebugEnabled) Logger.DebugFormat("UnRegisterEventHandler | local client unregistered");
            LocalEventHandler.AmgStateChangedEvent -= amgEventHandler.OnAmgStateChanged;
        }

        private string GetSessionUri()
        {
            if (authProv == null)
            {
                return UriLocal;
            }

            // An empty security context falls back to UriLocal, so that caller shares the local
            // entry in SecurityContext2ChangedAmgs.
            string sessionUri = authProv.GetSecurityContext().ToString();
            if (!string.IsNullOrEmpty(sessionUri))
            {
                return sessionUri;
            }

            return UriLocal;
        }

        void IStartAware.InitializeModule()
        {
            LifeCycleLogger.Info("Processing InitializeModule: Doing nothing.");
        }

        void IStartAware.ShutdownModule()
        {
            LifeCycleLogger.Info("Processing ShutdownModule: Doing nothing.");
        }

        void IStartAware.StopModule(StartContext context)
        {
            LifeCycleLogger.Info("Processing StopModule...");
            // Only a Restarting context counts as a config change, which keeps Amgs and pauses
            // sequences instead of unloading them.
            Stop(context == StartContext.Restarting);
            LifeCycleLogger.Info("Processing StopModule done.");
        }

        void IStartAware.StartModule(StartContext context)
        {
            LifeCycleLogger.Info("Processing StartModule...");
            Start();
            LifeCycleLogger.Info("Processing StartModule done.");
        }

        private void ProcessTrunklineStealing(Guid boundObjectId)
        {
            // Find InstanceId of the object this trunkline is bound
            AllegiantMonitorDataObject allegiantMonitorDataObject = broker.GetObjectById(boundObjectId) as AllegiantMonitorDataObject;
            if (allegiantMonitorDataObject != null)
            {
                lock (syncObject)
                {
                    ICamera assignedCamera = allegiantMonitorDataObject.AssignedEncoderCamera;
                    // The walls are told which encoder lost its trunkline (the id that the camera
                    // provider gives as EncoderId), so that affected positions can be updated.
                    Guid? encoderId = (assignedCamera as ObjectRepository.Packages.Devices.CompositeDeviceDataObject)?.Parent?.DataObjectId;
                    if (encoderId.HasValue)
                    {
                        Amgs.ProcessTrunklineStealing(encoderId.Value);
                    }
                }
            }
            else if (Logger.IsErrorEnabled)
            {
                Logger.ErrorFormat("Could not find Camera {0}. Trunkline might not be stolen!", boundObjectId);
            }
        }

        private void TrunklineService_ForcedUnlock(object sender, TrunklineForcedUnlockEventArgs e)
        {
            ProcessTrunklineStealing(e.TrunklineId);
        }

        /// <summary>
        /// Links monitor position onPos with sequence in amgservermatrix
        /// </summary>
        /// <param name="onPos">this monitor gets sequence id</param>
        /// <param name="sequenceId">associated sequence</param>
        void IAmgServerService.SetSequenceId(IAmgMonitorPosition onPos, Guid sequenceId)
        {
            try
            {
                AmgServerMatrix updateAmg = Amgs.FindAmgMatrix(onPos.AmgId);
                if (updateAmg != null)
                {
                    updateAmg.SetSequenceId(onPos, sequenceId);
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception ", e);
            }
        }
        
        /// <summary>
        /// Get active sequence at monitor position onPos
        /// </summary>
        /// <param name="onPos">Monitor pos where the sequence is played</param>
        /// <returns>sequence id if exist or guid.Empty</returns>
        Guid IAmgServerService.GetSequenceAssigned(IAmgMonitorPosition onPos)
        {
            try
            {
                AmgServerMatrix updateAmg = Amgs.FindAmgMatrix(onPos.AmgId);
                if (updateAmg != null)
                {
                    return updateAmg.GetSequenceIdAssigned(onPos);
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception ", e);
            }

            return Guid.Empty;
        }

        public IList<AmgDisplayLayout> GetSupportedDisplayLayouts(int logicalMonitorNumber)
        {
            IAmgMonitorPosition pos = FindMonitorByLogicalNumber(logicalMonitorNumber, skipInvisiblePanes: false);
            return pos == null ? null : GetSupportedDisplayLayouts(pos).ToList();
        }

        public AmgDisplayLayout GetSelectedDisplayLayout(int logicalMonitorNumber)
        {
            IAmgMonitorPosition pos = FindMonitorByLogicalNumber(logicalMonitorNumber, skipInvisiblePanes: false);
            return pos == null ? null : GetSelectedDisplayLayout(pos);
        }

        public bool SetDisplayLayout(int logicalMonitorNumber, AmgDisplayLayout displayLayout)
        {
            IAmgMonitorPosition pos = FindMonitorByLogicalNumber(logicalMonitorNumber);
            return pos != null && SetDisplayLayout(pos, displayLayout);
        }

        /// <summary>
        /// Restore AMG settings to the one used after initialisation.
        /// This will recreate the AMG settings, restart sequences,
        /// release the matrix decoders that are not in use anymore and reconnect all cameras and decoders.
        /// </summary>
        public void ResetToDefaultSettings(Guid monitorGroupId)
        {
            // This runs without syncObject and uses the caller's session URI.
            Amgs.ResetToDefaultSettings(monitorGroupId, seqManager, GetSessionUri());
        }
        #endregion // internal methods
    }
}
