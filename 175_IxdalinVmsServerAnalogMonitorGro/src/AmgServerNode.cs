/*
 * Drives one decoder-backed monitor at a grid position of a monitor wall, keeping live, active and
 * startup camera data per pane and sending the active set to the decoder as one control job. Mode
 * switches (live, alarm, blank) only rewrite pane and layout state under syncRuntimeData, and
 * UpdateNode must be called afterwards to send it. Updates are serialized under syncUpdate: a call
 * made while one is in flight only sets a flag. The decoder's update-finished event then clears
 * the busy state, raises NodeStateChanged on the thread pool and queues a single follow-up update.
 * Connection changes either start a new update on recovery or raise NodeStateChanged directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Utilities;
using Ixdalin.Vms.Infrastructure.Threading.ThreadPool;
using Ixdalin.Vms.Server.AnalogMonitorGroup.DecoderService;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.VcsDataStructures;
using ObjectRepository;
using ObjectRepository.Packages.Vms;

namespace Ixdalin.Vms.Server.AnalogMonitorGroup
{
    /// <summary>
    /// After Dispose the node is unsubscribed from its proxy, and UpdateNode and the event handlers
    /// return early.
    /// </summary>
    internal sealed class AmgServerNode : IDisposable
    {
        public event EventHandler<EventArgs> NodeStateChanged;

        private readonly List<AmgServerPane> panes;
        private readonly bool isDisplayOsdOnBottomConfigured;
        private readonly bool displayOsdCameraNameInLiveMode;
        private readonly bool displayOsdCameraNrInLiveMode;
        private readonly IDecoderService decoderService;
        private readonly ICameraDataProvider cameraDataProvider;
        private readonly string monitorWallName;
        /// <summary>
        /// Written under syncRuntimeData but read without a lock by IsInAlarmMode, hence volatile.
        /// </summary>
        private volatile AmgMonitorMode currentMode;
        private readonly IDecoderProxy decoderProxy;
        /// <summary>
        /// Guarded by syncUpdate; it is true from the moment UpdateNode claims an update until
        /// OnDecoderUpdateFinished runs.
        /// </summary>
        private bool updateInProgress;
        /// <summary>
        /// Starts as Ok so the first UpdateNode can go ahead before any connection event arrives;
        /// the proxy's event writes it and readers use no lock.
        /// </summary>
        private volatile DecoderConnectionState currentConnectionState = DecoderConnectionState.Ok;
        /// <summary>
        /// Any number of UpdateNode calls made during one update collapse into this single flag and
        /// so into one follow-up update.
        /// </summary>
        private volatile bool restartAnotherUpdateWhenFinished;
        private readonly PartitionedThreadPool amgThreadPool;
        private readonly object syncUpdate = new object();
        private readonly object syncRuntimeData = new object();
        private bool isDisposed;
        /// <summary>
        /// -1 marks that no volume is known yet; the AudioVolume getter replaces it with the
        /// decoder's value or with 0.
        /// </summary>
        private int audioVolume = -1;

        /// <summary>
        /// Without a decoder channel, or when the provider returns no service for it, DecoderId
        /// stays Guid.Empty and panes stays null, so most methods become no-ops or return defaults.
        /// </summary>
        public AmgServerNode(IDecoderServiceProvider decoderServiceProvider, IDecoderChannel decoderChannel,
                             IDisplayNameProviderService displayNameProvider, ObjectBroker broker,
                             ICameraDataProvider cameraDataProvider, string monitorWallName, int row, int col,
                             PartitionedThreadPool amgThreadPool, bool useAnyStream)
        {
            DecoderId = Guid.Empty;
            DecoderInstanceId = InstanceId.Empty;
            this.cameraDataProvider = cameraDataProvider;
            this.monitorWallName = monitorWallName;
            Row = row;
            Col = col;

            this.amgThreadPool = amgThreadPool;

            if (decoderChannel != null)
            {
                decoderService = decoderServiceProvider.DecoderService(decoderChannel);
            }

            if (decoderService != null && decoderChannel != null)
            {
                decoderProxy = decoderService.Create(decoderChannel);
                decoderProxy.UseAnyStream = useAnyStream;

                DecoderId = decoderChannel.ID;
                // InstanceId needs a server id, which only DataObject channels carry; for other
                // channels DecoderInstanceId stays InstanceId.Empty.
                var dataObject = decoderChannel as DataObject;
                if (dataObject != null)
                {
                    DecoderInstanceId = new InstanceId(decoderChannel.ID, dataObject.ServerId);
                }

                DecoderName = displayNameProvider.GetDisplayName(decoderChannel);
                SupportedLayouts = decoderService.GetSupportedLayouts(decoderChannel);
                StartupLayout = decoderService.GetInitialLayout(decoderChannel);
                CurrentLayout = StartupLayout;
                // The live layout starts equal to the startup layout, so SwitchToLiveMode restores
                // that layout until a caller changes CurrentLiveLayout.
                CurrentLiveLayout = CurrentLayout;
                RegisterEventHandler();
                AudioVolumeSettingSupported = decoderService.SupportsAudioVolumeSetting(decoderChannel);

                isDisplayOsdOnBottomConfigured = decoderService.IsDisplayOsdOnBottomConfigured(decoderChannel);
                displayOsdCameraNameInLiveMode = decoderService.DisplayOsdCameraNameInLiveMode(decoderChannel);
                displayOsdCameraNrInLiveMode = decoderService.DisplayOsdCameraNrInLiveMode(decoderChannel);

                var logicalMonitorNumbers = decoderService.LogicalMonitorNumbers(decoderChannel);
                // Creates one pane per logical monitor number, with Index set to its position; for
                // example, numbers {5, 6, 7} give panes 0, 1 and 2 with LogicalNumber 5, 6 and 7.
                panes = logicalMonitorNumbers.Select((number, idx) => new AmgServerPane { LogicalNumber = number, Index = idx }).ToList();

                var startupCamIds = decoderService.StartupCamIds(decoderChannel);
                // Only the shorter of the two lists is paired: with 4 panes and 2 startup ids,
                // panes 2 and 3 keep a null StartupCamera, and an empty id also leaves its pane
                // null.
                foreach (int i in Enumerable.Range(0, Math.Min(startupCamIds.Length, panes.Count)))
                {
                    panes[i].StartupCamera = startupCamIds[i] == Guid.Empty ? null : cameraDataProvider.GetCameraData((ICamera)broker.GetObjectById(startupCamIds[i]), Guid.Empty);
                }
            }

            TraceDiagnosticsData();
        }

        public string DecoderName { get; }

        public bool IsInAlarmMode => currentMode == AmgMonitorMode.Alarm;

        public int Row { get; }

        public int Col { get; }

        public bool HasDecoderAssigned => DecoderId != Guid.Empty;

        public bool AudioVolumeSettingSupported { get; }

        public Guid DecoderId { get; }

        public InstanceId DecoderInstanceId { get; }

        public bool IsDecoderOk => currentConnectionState == DecoderConnectionState.Ok;

        public DecoderConnectionState ConnectionState => currentConnectionState;

        /// <summary>
        /// A valid volume reported by the decoder wins and is cached. If neither it nor the cached
        /// value is valid, 0 is returned and stored.
        /// </summary>
        public uint AudioVolume
        {
            get {
                if (DecoderControlJob.IsVolumeValid(decoderProxy.Volume))
                {
                    audioVolume = decoderProxy.Volume;
                }

                if (!DecoderControlJob.IsVolumeValid(audioVolume))
                {
                    audioVolume = 0;
                }

                return (uint)audioVolume;
            }
            set {
                // The new value reaches the decoder only through a full node update, and the job
                // carries it only when some pane supplies an audio source.
                audioVolume = (int)value;
                UpdateNode();
            }
        }

        public bool IsCameraSupported(AmgCameraData camera)
        {
            if (decoderService == null)
            {
                return false;
            }

            return decoderService.WorksWith(camera);
        }

        public void UpdateNode()
        {
            // The call is skipped silently while the connection is not Ok; a later transition to
            // Ok calls UpdateNode again.
            if (!HasDecoderAssigned || !IsDecoderOk)
            {
                return;
            }

            lock (syncUpdate)
            {
                if (isDisposed)
                {
                    return;
                }

                if (updateInProgress)
                {
                    restartAnotherUpdateWhenFinished = true;
                    return;
                }

                // The busy flag is claimed inside the lock, but the job is built outside it, so
                // only the caller that claimed the flag builds and sends a job.
                updateInProgress = true;
            }

            StartDecoderUpdate();
        }

        public IEnumerable<int> GetAllLogicalNumbers()
        {
            return panes.Select(pane => pane.LogicalNumber);
        }

        public IEnumerable<AmgServerPane> GetAllPanes()
        {
            return panes ?? Enumerable.Empty<AmgServerPane>();
        }

        /// <summary>
        /// Yields panes 0 to N-1, where N is the pane count of the live or current layout. Because
        /// it is lazy, the layout is read when enumeration starts rather than when this is called.
        /// </summary>
        public IEnumerable<AmgServerPane> GetPanes(bool live)
        {
            int panesCount = live ? CurrentLiveLayoutPanesCount : CurrentLayoutPanesCount;
            for (int paneIndex = 0; paneIndex < panesCount; paneIndex++)
            {
                yield return panes[paneIndex];
            }
        }

        public void SwitchToLiveMode()
        {
            if (!HasDecoderAssigned)
            {
                return;
            }

            lock (syncRuntimeData)
            {
                // Restores the saved live layout and makes each live pane's active camera a fresh
                // clone of its live camera, so the OSD text set below belongs to the active copy
                // only.
                currentMode = AmgMonitorMode.LiveOrSequenceOrIdle;
                CurrentLayout = CurrentLiveLayout;

                foreach (AmgServerPane pane in GetPanes(true))
                {
                    pane.ActiveCameraData = pane.LiveCameraData?.Clone();
                    GetPane(0).PanoramicCameraPosition = null;
                    // Panes without a live camera end up with no active camera, so no text is
                    // stored for them.
                    SetCurrentOsdText(pane.Index);
                }
            }
        }

        public void SwitchToAlarmMode(AmgCameraData alarmCamera, IDewarperState panoramicCameraPosition, string osdText)
        {
            if (!HasDecoderAssigned)
            {
                return;
            }

            lock (syncRuntimeData)
            {
                currentMode = AmgMonitorMode.Alarm;

                // The other panes keep their active data, but StartDecoderUpdate only sends panes
                // up to the current layout's pane count.
                CurrentLayout = DecoderLayoutCodes.SingleView;

                GetPane(0).ActiveCameraData = alarmCamera;
                GetPane(0).PanoramicCameraPosition = panoramicCameraPosition;

                // The caller's alarm text replaces the live-mode camera number and name text for
                // pane 0.
                SetCurrentOsdText(0, osdText);
            }
        }

        public void SwitchToBlank()
        {
            if (!HasDecoderAssigned)
            {
                return;
            }

            lock (syncRuntimeData)
            {
                // Only pane 0 is cleared, so the next update has no video source for that
                // position.
                GetPane(0).ActiveCameraData = null;
                GetPane(0).PanoramicCameraPosition = null;
                CurrentLayout = DecoderLayoutCodes.SingleView;
                currentMode = AmgMonitorMode.LiveOrSequenceOrIdle;
            }
        }

        public void SetCurrentOsdText(int panePosition, string osdText)
        {
            lock (syncRuntimeData)
            {
                AmgCameraData activeCamera = GetActiveCamera(panePosition);
                if (activeCamera != null)
                {
                    // The text lives on the active camera wrapper and is lost when that wrapper is
                    // replaced; a null text is stored as empty.
                    activeCamera.OsdText = osdText ?? string.Empty;
                }
            }
        }

        public string GetCurrentOsdText(int panePosition)
        {
            lock (syncRuntimeData)
            {
                var activeCamera = GetActiveCamera(panePosition);
                return activeCamera?.OsdText ?? string.Empty;
            }
        }

        public void SetLiveCamera(int panePosition, AmgCameraData camera)
        {
            if (!HasDecoderAssigned)
            {
                return;
            }

            lock (syncRuntimeData)
            {
                GetPane(panePosition).LiveCameraData = camera;
            }
        }

        public void ClearLiveCamera(int panePosition)
        {
            if (!HasDecoderAssigned)
            {
                return;
            }

            lock (syncRuntimeData)
            {
                GetPane(panePosition).LiveCameraData = null;
            }
        }

        public int GetLogicalMonitorNr(int panePosition)
        {
            // This and the other per-position getters return defaults when no decoder is assigned,
            // but throw through GetPane for a position outside the pane list.
            return HasDecoderAssigned ? GetPane(panePosition).LogicalNumber : 0;
        }

        public Guid GetSequenceId(int panePosition)
        {
            if (!HasDecoderAssigned)
            {
                return Guid.Empty;
            }
            lock (syncRuntimeData)
            {
                return GetPane(panePosition).SequenceId;
            }
        }

        internal AmgCameraData GetActiveCamera(int panePosition)
        {
            return HasDecoderAssigned ? GetPane(panePosition).ActiveCameraData : null;
        }

        internal IDewarperState GetActivePanoramicCameraPosition(int panePosition)
        {
            return HasDecoderAssigned ? GetPane(panePosition).PanoramicCameraPosition : null;
        }

        internal AmgCameraData GetLiveCamera(int panePosition)
        {
            return HasDecoderAssigned ? GetPane(panePosition).LiveCameraData : null;
        }

        private AmgServerPane GetPane(int panePosition)
        {
            // Throws InvalidOperationException for a negative position, a position at or past the
            // pane count, or a node without panes.
            if (panePosition < 0 || panes == null || panePosition >= panes.Count)
                throw new InvalidOperationException($"Position {panePosition} not supported");

            return panes[panePosition];
        }

        public void SetSequenceId(int panePosition, Guid id)
        {
            if (!HasDecoderAssigned)
            {
                return;
            }
            lock (syncRuntimeData)
            {
                GetPane(panePosition).SequenceId = id;
            }
        }

        public void Dispose()
        {
            // Runs under syncUpdate so it cannot interleave with UpdateNode claiming an update or
            // with the finished handler. Setting isDisposed stops any handler already waiting on
            // this lock.
            lock (syncUpdate)
            {
                UnregisterEventHandler();
                if (decoderProxy != null)
                {
                    Logger.InfoFormat("AmgServerNode | decoder '{0}' with id '{1}' for AMG '{2}' at pos {3},{4} is going to be disposed", DecoderName, DecoderId, monitorWallName, Row, Col);
                    decoderProxy.Dispose();
                }

                isDisposed = true;
            }
        }

        public int StartupLayout { get; }

        /// <summary>
        /// The layout restored when switching back to live mode. It is kept apart from
        /// CurrentLayout, which alarm and blank override with the single view.
        /// </summary>
        public int CurrentLiveLayout { get; set; }

        public int CurrentLiveLayoutPanesCount => DecoderLayoutCodes.GetPanesCount(CurrentLiveLayout);

        public int CurrentLayout { get; private set; }

        public int CurrentLayoutPanesCount => DecoderLayoutCodes.GetPanesCount(CurrentLayout);

        public int[] SupportedLayouts { get; }

        private void RegisterEventHandler()
        {
            if (decoderProxy != null)
            {
                decoderProxy.ConnectionStateChanged += OnDecoderStateChanged;
                decoderProxy.DecoderUpdateFinished += OnDecoderUpdateFinished;
            }
        }

        private void UnregisterEventHandler()
        {
            if (decoderProxy != null)
            {
                decoderProxy.ConnectionStateChanged -= OnDecoderStateChanged;
                decoderProxy.DecoderUpdateFinished -= OnDecoderUpdateFinished;
            }
        }

        private void OnDecoderStateChanged(object sender, DecoderConnectionStateChangedEventArgs eventArgs)
        {
            DecoderConnectionState newState = eventArgs.State;

            // Logged before the comparison, so a repeated identical state is logged but otherwise
            // ignored.
            Logger.InfoFormat("Decoder '{0}' | connection state has changed from {1} to {2}", DecoderName ?? "<null>", currentConnectionState, newState);

            if (currentConnectionState != newState)
            {
                currentConnectionState = newState;

                if (newState == DecoderConnectionState.Ok)
                {
                    // Recovery sends the current pane state again; NodeStateChanged is raised when
                    // that update finishes.
                    UpdateNode();
                }
                else
                {
                    lock (syncUpdate)
                    {
                        if (isDisposed)
                        {
                            return;
                        }
                        // Queued inside the lock so no notification is scheduled once Dispose has
                        // marked the node.
                        amgThreadPool.QueueUserWorkItem(_ => FireStatusChangedNotification());
                    }
                }
            }
        }

        private void FireStatusChangedNotification()
        {
            NodeStateChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnDecoderUpdateFinished(object sender, DecoderUpdateFinishedEventArgs eventArgs)
        {
            // StartDecoderUpdate also calls this directly when the proxy rejects a job, so a
            // failed send still releases updateInProgress.
            bool restartUpdate = false;
            lock (syncUpdate)
            {
                if (isDisposed)
                {
                    return;
                }

                updateInProgress = false;
                if (restartAnotherUpdateWhenFinished)
                {
                    restartAnotherUpdateWhenFinished = false;
                    restartUpdate = true;
                }
            }

            // The notification and the follow-up update run on the pool, not on the decoder's
            // event thread.
            amgThreadPool.QueueUserWorkItem(_ => FireStatusChangedNotification());

            if (restartUpdate)
            {
                // The follow-up builds its job from the pane state current at that time, so
                // changes made during the previous update are sent together.
                amgThreadPool.QueueUserWorkItem(_ => UpdateNode());
            }
        }

        private void StartDecoderUpdate()
        {
            // Every pane up to the layout's pane count adds a video source when it has an active
            // camera with a non-empty connection string.
            var decoderControlJob = new DecoderControlJob(CurrentLayout, CurrentLayoutPanesCount);

            for (int i = 0; i < CurrentLayoutPanesCount; i++)
            {
                CreateVideoAudioSource(decoderControlJob, panes[i], i);
            }

            // Moves audio away from the last audio-capable pane to a pane whose camera has just
            // changed, following the rule documented below.
            if (decoderControlJob.AudioSource != null)
            {
                EnsureLatestAssignedAudioIsConnected(decoderControlJob);
            }

            // A false return means no asynchronous update began, so the finished handler runs here
            // to clear the busy flag and process any pending restart.
            if (!decoderProxy.UpdateDecoderAsynchronously(decoderControlJob))
            {
                OnDecoderUpdateFinished(this, new DecoderUpdateFinishedEventArgs(true));
            }
        }

        /// <summary>
        /// Runs only when some camera permitted audio. It scans panes in order, and at the first
        /// camera whose video differs from what the decoder shows now and that permits audio, audio
        /// moves to that camera unless it is already there. For example, if pane 1 newly switches to a camera while pane
        /// 0 was unchanged, audio follows pane 1.
        /// </summary>
        private void EnsureLatestAssignedAudioIsConnected(DecoderControlJob decoderControlJob)
        {
            if (decoderControlJob.AudioSource == null)
            {
                return;
            }

            for (int position = 0; position < CurrentLayoutPanesCount; position++)
            {
                AmgCameraData camData = panes[position].ActiveCameraData;
                if (camData != null && camData.Id != Guid.Empty)
                {
                    DecoderVideoSource jobVideoSource = decoderControlJob.GetVideoSource(position);
                    // Compared with what the decoder has connected now, using only the connection
                    // URI and the input number.
                    DecoderVideoSource currentVideoSource = decoderProxy.GetConnectedVideoSource(position);

                    if (!VideosAreEqual(jobVideoSource, currentVideoSource))
                    {
                        if (decoderControlJob.AudioSource.QuadPos == position)
                        {
                            // audio already assigned to this camera
                            break;
                        }

                        // This camera has to permit audio and give a non-empty audio connection
                        // string.
                        string audioSourceConnectionString = decoderService.GetAudioSourceConnectionString(camData);
                        if (camData.AudioPermitted && audioSourceConnectionString != string.Empty)
                        {
                            var audioSource = new DecoderAudioSource(audioSourceConnectionString, (byte)position, camData.AudioInputNumber, camData.UserRolePassword);
                            decoderControlJob.AudioSource = audioSource;
                            decoderControlJob.Volume = audioVolume;
                            break;
                        }
                    }
                }
            }
        }

        private void CreateVideoAudioSource(DecoderControlJob decoderControlJob, AmgServerPane pane, int quadPosition)
        {
            AmgCameraData camData = pane.ActiveCameraData;
            if (camData == null || camData.Id == Guid.Empty)
            {
                return;
            }

            // An empty connection string skips the pane, so the job carries no source for that
            // position.
            var connectionString = decoderService.GetVideoSourceConnectionString(camData);
            if (connectionString == string.Empty)
            {
                return;
            }

            var conString = connectionString;
            var layout = (byte)decoderControlJob.Layout;
            var quadPos = (byte)quadPosition;
            var inpNumber = camData.VideoInputNumber;
            var mode = camData.VcsVideoOperationMode;
            var text = camData.OsdText;
            var stream = camData.StreamNumber;
            var pass = camData.UserRolePassword;

            var dewarperState = new DecoderDewarperState(pane.PanoramicCameraPosition);


            // The dome flag is true only for the Dome camera type, and a null CameraType yields
            // false.
            var decoderVideoSource = new DecoderVideoSource(conString, layout, quadPos, inpNumber, mode, text, stream, pass, camData.CameraType == Shared.WebServices.Contracts.DataAccess.CameraType.Dome, dewarperState);
            decoderControlJob.AddVideoSource(quadPosition, decoderVideoSource);

            // Each audio-permitting pane overwrites the previous audio source, so after the loop
            // the job holds the highest-indexed one.
            if (camData.AudioPermitted)
            {
                var audioSourceConnectionString = decoderService.GetAudioSourceConnectionString(camData);
                if (audioSourceConnectionString != string.Empty)
                {
                    var audioSource = new DecoderAudioSource(audioSourceConnectionString, (byte)quadPosition, camData.AudioInputNumber, camData.UserRolePassword);
                    decoderControlJob.AudioSource = audioSource;
                    decoderControlJob.Volume = audioVolume;
                }
            }
        }

        /// <summary>
        /// The same reference, including both null, counts as equal. Otherwise only the URI and
        /// input number are compared, so stream, OSD text or mode changes do not count as a new
        /// video.
        /// </summary>
        private static bool VideosAreEqual(DecoderVideoSource videoSource1, DecoderVideoSource videoSource2)
        {
            if (videoSource1 == videoSource2)
            {
                return true;
            }

            if (videoSource1 == null || videoSource2 == null)
            {
                return false;
            }

            return (videoSource1.ConnectionUri == videoSource2.ConnectionUri) &&
                   (videoSource1.InputNumber == videoSource2.InputNumber);
        }

        /// <summary>
        /// Builds live-mode OSD text from the camera's number and name; a missing camera or one
        /// with an empty id gets empty text.
        /// </summary>
        private void SetCurrentOsdText(int quadPosition)
        {
            string osdText = string.Empty;
            AmgCameraData camera = GetActiveCamera(quadPosition);
            if (camera != null && camera.Id != Guid.Empty)
            {
                osdText = CreateOsdTextForCamera(camera.LogicalCameraNumber, camera.DisplayName);
            }
            SetCurrentOsdText(quadPosition, osdText);
        }

        /// <summary>
        /// With both flags set, camera 12 named Lobby gives "12 Lobby"; with only the number flag
        /// it gives "12", and with neither flag an empty string.
        /// </summary>
        private string CreateOsdTextForCamera(int cameraNumber, string cameraDisplayName)
        {
            string osdText = string.Empty;
            if (displayOsdCameraNrInLiveMode || displayOsdCameraNameInLiveMode)
            {
                osdText = string.Empty;
            }

            if (displayOsdCameraNrInLiveMode)
            {
                osdText += cameraNumber.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }

            if (displayOsdCameraNrInLiveMode && displayOsdCameraNameInLiveMode)
            {
                osdText += " ";
            }

            if (displayOsdCameraNameInLiveMode)
            {
                osdText += cameraDisplayName;
            }

            return osdText;
        }

        private void TraceDiagnosticsData()
        {
            // Skipping nodes without a decoder also ensures that panes is non-null in the loop
            // below.
            if (!Logger.IsDebugEnabled || !HasDecoderAssigned)
            {
                return;
            }

            Logger.DebugFormat("AmgServerNode | decoder '{0}' with id '{1}' for AMG '{2}' at pos {3},{4} | current Layout = '{5}'", DecoderName, DecoderId, monitorWallName, Row, Col, CurrentLayout);
            Logger.DebugFormat("\t| audio supported = '{0}', display osd on bottom = '{1}', display osd camera name = '{2}', display osd camera nr = '{3}'", AudioVolumeSettingSupported, isDisplayOsdOnBottomConfigured, displayOsdCameraNameInLiveMode, displayOsdCameraNrInLiveMode);
            Logger.DebugFormat("\t| supported logical monitors:");
            foreach (AmgServerPane pane in panes)
            {
                Logger.DebugFormat("\t| logical monitor {0}", pane.LogicalNumber);
                Logger.DebugFormat("\t| Startup camera {0}", pane.StartupCamera);
            }
        }

        /// <summary>
        /// The session id is stored on the proxy; without a decoder the value is dropped and
        /// GetLastAudioSession returns 0.
        /// </summary>
        public void SetLastAudioSession(uint audioSessionId)
        {
            if (decoderProxy != null)
            {
                decoderProxy.AudioSessionId = audioSessionId;
            }
        }

        public uint GetLastAudioSession()
        {
            if (decoderProxy == null)
            {
                return 0;
            }
            return decoderProxy.AudioSessionId;
        }

        /// <summary>
        /// Live, sequence and idle are not told apart here; only Alarm changes IsInAlarmMode.
        /// </summary>
        private enum AmgMonitorMode
        {
            LiveOrSequenceOrIdle,
            Alarm,
        }

        private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(AmgServerNode));
    }
}
