/*
 * Keeps a rows-by-columns grid of monitor nodes for one analog monitor group, each node wrapping
 * one decoder channel, and sends position-based requests (live cameras, layouts, sequences, OSD
 * text, audio volume, logical monitor lookup) to the node at that position after a range check.
 * Alarm changes, next/previous buttons, layout changes and trunkline operations first change the
 * alarm list or node state and then call MergeCameras, which picks alarm, blank or live mode for
 * every node, pushes it to the decoder and refreshes the shared status container. SetupNodes must
 * run before any position-based method, because the node array starts with null entries. Cameras
 * that need a trunkline are acquired through the trunkline service before they are shown. They are
 * released when replaced or cleared, when a layout drops their pane, and at shutdown. Status
 * writes are serialized by locking the status container instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixdalin.Vms.Core;
using Ixdalin.Vms.Server.AnalogMonitorGroup.DecoderService;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.UserService;
using Ixdalin.Utilities;
using Ixdalin.Cctv.DeviceApi;
using ICamera = Ixdalin.Cctv.DeviceApi.ICamera;
using ObjectRepository;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Packages.Video;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.SharedResourcesBroker.ResourceManagement;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.VcsDataStructures;
using Ixdalin.Vms.Server.AnalogMonitorGroup.Resource;
using log4net;
using Ixdalin.Vms.Infrastructure.Threading.ThreadPool;

namespace Ixdalin.Vms.Server.AnalogMonitorGroup
{
    internal sealed class AmgServerMatrix
    {
        // AMG LiveStreamNumber ConfigReader parameter
        private static readonly int AmgLiveStreamNumber;

        /// <summary>
        /// When true, MergeCameras blanks monitors in alarm rows that have no alarm node of their
        /// own. When false, those monitors stay in live mode.
        /// </summary>
        private readonly bool amgBlankNotUsedMonitors;

        private readonly IDecoderServiceProvider decoderServiceProvider;

        private readonly IDisplayNameProviderService displayNameProvider;

        /// <summary>
        /// The field is readonly but the object is not; its RowCount and ColumnCount bound every
        /// grid loop and every position check in this class.
        /// </summary>
        public readonly AmgProperties Properties;

        /// <summary>
        /// Indexed as [row, col]. SetupNodes fills it, and until then every entry is null.
        /// </summary>
        private readonly AmgServerNode[,] nodes=null;

        /// <summary>
        /// Supplies the per-position alarm nodes, the alarm-row test and the stacked alarm counters
        /// that MergeCameras and UpdateStatusContainer read.
        /// </summary>
        private readonly AmgAlarmList alarmList = null;

        private readonly IServerTrunklineService trunklineService;

        private readonly ObjectBroker broker;

        private readonly IEncoderStreamConfiguration encoderStreamConfiguration;

        /// <summary>
        /// Client-facing snapshot of every monitor's state; GetStatusContainer hands out this same
        /// instance, and UpdateStatusContainer writes to it while holding a lock on it.
        /// </summary>
        private readonly AmgStatusContainer amgStatusContainer;

        private readonly PartitionedThreadPool amgThreadPool;

        private static readonly ILog Logger;

        private const string ServerSession = "Server";

        private readonly ICameraDataProvider cameraDataProvider;

        /// <summary>
        /// Passed unchanged to every node that SetupNodes creates.
        /// </summary>
        private bool UseAnyStream { get; }

        /// <summary>
        /// Runs once per process, so the configuration value is read a single time and later
        /// configuration changes are not picked up by this class.
        /// </summary>
        static AmgServerMatrix()
        {
            Logger = LogManager.GetLogger(typeof(AmgServerMatrix));

            // Read the AMG live stream override from the application configuration
            AmgLiveStreamNumber = ConfigReader.GetInt("StreamToUseForAMG", -1);
            if (AmgLiveStreamNumber != -1)
            {
                Logger.WarnFormat("Stream number for AMG has been overriden by application config and set to {0}", AmgLiveStreamNumber);
            }
        }

        /// <summary>
        /// Only allocates the empty node grid and the helpers; the nodes themselves are created
        /// later by SetupNodes from the group data object.
        /// </summary>
        public AmgServerMatrix(Guid id, int rows, int cols, string name, bool blankMonitors, AlarmMode fiFoLifoMode, IDecoderServiceProvider decoderServiceProvider, IDisplayNameProviderService displaynameProviderService, IServerTrunklineService trunklineService, ObjectBroker broker, IEncoderStreamConfiguration encoderStreamConfiguration, PartitionedThreadPool amgThreadPool, ICameraDataProvider cameraDataProvider, bool useAnyStream)
        {
            UseAnyStream = useAnyStream;

            this.Properties = new AmgProperties()
            {
                Name = name, 
                RowCount = rows,
                ColumnCount = cols,
                Id = id
            };

            // Properties must be assigned first, because the status container is built from it and
            // the alarm list takes its name.
            this.amgStatusContainer = new AmgStatusContainer(Properties);
            this.nodes = new AmgServerNode[rows, cols];
            this.alarmList = new AmgAlarmList(rows, fiFoLifoMode, Properties.Name, displaynameProviderService);
            this.amgBlankNotUsedMonitors = blankMonitors;

            this.displayNameProvider = displaynameProviderService;
            this.decoderServiceProvider = decoderServiceProvider;
            this.trunklineService = trunklineService;
            this.broker = broker;
            this.encoderStreamConfiguration = encoderStreamConfiguration;
            this.amgThreadPool = amgThreadPool;
            this.cameraDataProvider = cameraDataProvider;
        }

        /// <summary>
        /// Array.Clone makes a shallow copy: callers get their own array, but its entries are the
        /// same node instances this matrix keeps using.
        /// </summary>
        internal AmgServerNode[,] GetNodesCopy()
        {
            return this.nodes.Clone() as AmgServerNode[,];
        }

        #region Interface to AmgServerComponent

        public Guid Id
        {
            get { return this.Properties.Id; }
        }

        /// <summary>
        /// Called once per AMG group at AMG server initialization
        /// </summary>
        public void SetupNodes(AnalogMonitorGroupDataObject amgGroupDataObject)
        {
            // Visits every position in the grid, so the group data object's indexer must yield an
            // entry for each row/column pair.
            for (int row = 0; row < this.Properties.RowCount; ++row)
            {
                for (int col = 0; col < this.Properties.ColumnCount; ++col)
                {
                    AmgServerNode amgServerNode = new AmgServerNode(this.decoderServiceProvider, amgGroupDataObject[row, col].DecoderChannel, this.displayNameProvider, this.broker, this.cameraDataProvider, this.Properties.Name, row, col, this.amgThreadPool, this.UseAnyStream);
                    // Initializes the status entry before the node is stored and subscribed, so
                    // the monitor name and audio capability are already in place when the first
                    // state-change event updates the status.
                    this.InitStatusContainer(row, col, amgServerNode);

                    // The NodeStateChanged subscription made right after this is removed again in
                    // ReleaseNodes before the node is disposed.
                    this.nodes[row, col] = amgServerNode;

                    // register for AMG matrix UI updates
                    amgServerNode.NodeStateChanged += OnMonitorNodeStatusChanged;
                }
            }
        }

        /// <summary>
        /// The permission is checked against the decoder of the addressed monitor. The pane
        /// position is only validated, not used, and an out-of-range row or column throws before
        /// permissions are consulted.
        /// </summary>
        internal bool CheckUsersDecoderPermission(IUserPermissions userPermissions, IAmgMonitorPosition pos)
        {
            return userPermissions.IsPermitted(this.GetNode(pos).DecoderId);
        }

        /// <summary>
        /// Shows a camera on one pane. Any trunkline held by the pane's current camera is released
        /// first. When clearPositionIfFailure is set, the pane is cleared before the attempt and
        /// cleared again if the attempt fails, so a failure never leaves the old picture. The
        /// camera is then routed through the trunkline or the standard path. A null camera or one
        /// with an empty id simply clears the pane and yields Ok.
        /// </summary>
        internal AmgShowLiveResult ShowLiveCamWithTrunklineAndAudioHandling(AmgCameraData camera, AmgDisplayPosition pos, bool clearPositionIfFailure, string sessionUri)
        {
            AmgServerNode amgNode = this.GetNode(pos);
            AmgCameraData oldCamera = amgNode.GetLiveCamera(pos.PanePosition);
            AmgShowLiveResult ret;

            // The pane is cleared only after the trunkline service confirms the release. Otherwise
            // the method returns at once and the new camera is not attempted.
            if (oldCamera?.RequiresTrunkline == true)
            {
                // old camera requires trunkline, release it
                bool ok = this.trunklineService.ReleaseTrunkline(oldCamera.Id);
                Logger.InfoFormat("ReleaseTrunkline returned {0}", ok);
                if (!ok)
                {
                    // error releasing the trunkline
                    return AmgShowLiveResult.VideoCodecNotSupported;
                }

                amgNode.ClearLiveCamera(pos.PanePosition);
            }

            // Clearing up front means that if the new camera fails, the pane ends up empty instead
            // of still showing the camera it had before.
            if (clearPositionIfFailure)
            {
                amgNode.ClearLiveCamera(pos.PanePosition);
                this.ReleaseTrunkline(pos.Row, pos.Col, pos.PanePosition);
            }

            ret = AmgShowLiveResult.Ok;

            // An empty camera id is treated like a null camera: the else branch clears the pane
            // and the result stays Ok.
            if (camera != null && (camera.Id != Guid.Empty))
            {
                if (camera.RequiresTrunkline)
                {
                    ret = this.ShowLiveCamWithTrunkline(camera, pos);
                }
                else
                {
                    ret = this.ShowLiveCamStandard(camera, pos);
                }

                // Only a failed attempt with the flag set triggers this cleanup; without the flag
                // the pane keeps whatever state the failed path left it in.
                if (clearPositionIfFailure && ret != AmgShowLiveResult.Ok)
                {
                    amgNode.ClearLiveCamera(pos.PanePosition);
                    this.ReleaseTrunkline(pos.Row, pos.Col, pos.PanePosition);
                }
            }
            else
            {
                amgNode.ClearLiveCamera(pos.PanePosition);
            }

            return ret;
        }

        /// <summary>
        /// The node decides codec support. An unsupported camera leaves the pane untouched and is
        /// reported as VideoCodecNotSupported.
        /// </summary>
        private AmgShowLiveResult ShowLiveCamStandard(AmgCameraData camera, AmgDisplayPosition pos)
        {
            AmgServerNode amgNode = this.GetNode(pos);
            if (!amgNode.IsCameraSupported(camera))
            {
                return AmgShowLiveResult.VideoCodecNotSupported;
            }

            amgNode.SetLiveCamera(pos.PanePosition, camera);
            return AmgShowLiveResult.Ok;
        }

        /// <summary>
        /// Acquires a trunkline by camera id and logical number. A null result leaves the pane
        /// untouched and returns AcquireTrunklineFailed. Otherwise the camera data is updated in
        /// place with the acquired encoder before it is assigned. Indexing the grid directly relies
        /// on the caller having validated the position through GetNode.
        /// </summary>
        private AmgShowLiveResult ShowLiveCamWithTrunkline(AmgCameraData camera, AmgDisplayPosition pos)
        {
            ICamera trunklineCamera = this.trunklineService.AcquireTrunklineCamera(camera.Id, camera.LogicalCameraNumber);
            if (trunklineCamera == null)
            {
                return AmgShowLiveResult.AcquireTrunklineFailed;
            }

            //Update camera data with new acquired encoderId and trunkline info
            this.cameraDataProvider.UpdateEncoder(trunklineCamera, camera);

            this.nodes[pos.Row, pos.Col].SetLiveCamera(pos.PanePosition, camera);

            return AmgShowLiveResult.Ok;
        }

        /// <summary>
        /// Steps first through the panes of the current live layout and then, in row-major order,
        /// to pane 0 of the next monitor that has a decoder. It returns null at the end of the grid
        /// instead of wrapping.
        /// </summary>
        public AmgDisplayPosition GetNextDisplayPosition(AmgDisplayPosition pos)
        {
            AmgServerNode amgNode = this.GetNode(pos);
            if (pos.PanePosition < amgNode.CurrentLiveLayoutPanesCount - 1)
            {
                return new AmgDisplayPosition(pos.Amg, pos.Row, pos.Col, pos.PanePosition + 1);
            }

            // For now, following the business logic implemented in the Ixdalin.Vms.Server.ServerHostPlugins.AmgService.AmgTable.GetNextNode
            // layouts with more than one empty pane are not considered another layouts with 
            // all panes filled
            var row = pos.Row;
            // Example in a 2x3 grid with a single-pane layout at (0,2): pane 0 is not below 1-1,
            // col becomes 3, which moves to row 1, col 0; if that node has a decoder the result is
            // (1,0,0). Starting at (1,2), row becomes 2 and the method returns null.
            var col = pos.Col + 1;

            while (true)
            {
                if (col >= this.Properties.ColumnCount)
                {
                    row++;
                    col = 0;
                    if (row >= this.Properties.RowCount)
                    {
                        if (Logger.IsDebugEnabled)
                        {
                            Logger.DebugFormat("GetNextDisplayPosition: No next position possible for Amg{0}({1},{2},{3}) (wrap around to pos [0,0,0] not implemented)", this.Properties.Name, pos.Row, pos.Col, pos.PanePosition);
                        }

                        return null;
                    }

                }

                // Monitors without a decoder are skipped, so several empty columns in a row are
                // passed over within the same scan.
                if (this.nodes[row, col].HasDecoderAssigned)
                {
                    return new AmgDisplayPosition(pos.Amg, row, col, 0);
                }

                col++;
            }
        }

        /// <summary>
        /// Same lookup as the IAmgMonitorPosition overload; both return the sequence id of the
        /// addressed pane.
        /// </summary>
        public Guid GetSequenceIdAssigned(AmgDisplayPosition pos)
        {
            AmgServerNode amgNode = this.GetNode(pos);
            return amgNode.GetSequenceId(pos.PanePosition);
        }

        public void SetSequenceId(IAmgMonitorPosition pos, Guid sequenceId)
        {
            AmgServerNode amgNode = this.GetNode(pos);
            amgNode.SetSequenceId(pos.PanePosition, sequenceId);
        }

        /// <summary>
        /// Each supported layout code is turned into a display layout carrying its pane count and
        /// string form, both taken from DecoderLayoutCodes.
        /// </summary>
        internal IEnumerable<AmgDisplayLayout> GetSupportedDisplayLayouts(IAmgMonitorPosition pos)
        {
            AmgServerNode amgNode = this.GetNode(pos);
            return amgNode.SupportedLayouts.Select(code =>
                new AmgDisplayLayout(code, DecoderLayoutCodes.GetPanesCount(code), DecoderLayoutCodes.GetStringRepresentation(code)));
        }

        /// <summary>
        /// Reports the node's CurrentLayout. Only the live layout (CurrentLiveLayout) is changed by
        /// SetLayout, so the two can be read as separate node properties.
        /// </summary>
        internal AmgDisplayLayout GetSelectedDisplayLayout(IAmgMonitorPosition pos)
        {
            AmgServerNode amgNode = this.GetNode(pos);
            return new AmgDisplayLayout(amgNode.CurrentLayout, DecoderLayoutCodes.GetPanesCount(amgNode.CurrentLayout), DecoderLayoutCodes.GetStringRepresentation(amgNode.CurrentLayout));
        }

        internal Guid GetSequenceIdAssigned(IAmgMonitorPosition pos)
        {
            AmgServerNode amgNode = this.GetNode(pos);
            return amgNode.GetSequenceId(pos.PanePosition);
        }

        /// <summary>
        /// Returns Guid.Empty when the pane has no live camera, so callers cannot tell an empty
        /// pane from a camera with no user.
        /// </summary>
        public Guid GetLiveCameraUserIdAssigned(AmgDisplayPosition pos)
        {
            AmgServerNode amgNode = this.GetNode(pos);
            return amgNode.GetLiveCamera(pos.PanePosition)?.UserId ?? Guid.Empty;
        }

        /// <summary>
        /// Every alarm list change is followed by a full merge, so all monitors, not only the
        /// alarm's row, are re-evaluated and pushed to their decoders.
        /// </summary>
        public void AddAlarm(AmgAlarmRow item)
        {
            this.alarmList.AddRow(item);
            this.MergeCameras();
        }

        public void RemoveAlarm(Guid alarmId)
        {
            this.alarmList.RemoveRow(alarmId);
            this.MergeCameras();
        }

        /// <summary>
        /// Clears every visible pane whose live camera streams through the given encoder, and drops
        /// an alarm camera on that encoder at the same position. One merge at the end then pushes
        /// the new state to all decoders.
        /// </summary>
        public void ProcessTrunklineStealing(Guid encoderId)
        {
            for (int row = 0; row < this.Properties.RowCount; row++)
            {
                for (int col = 0; col < this.Properties.ColumnCount; col++)
                {
                    AmgServerNode node = this.nodes[row, col];
                    foreach (AmgServerPane pane in node.GetPanes(true))
                    {
                        AmgCameraData camData = pane.LiveCameraData;
                        // Panes without a live camera map to Guid.Empty and are skipped, so
                        // passing Guid.Empty as encoderId clears no live camera.
                        Guid camEncoderId = camData?.EncoderId ?? Guid.Empty;
                        if (camEncoderId != Guid.Empty)
                        {
                            bool encoderIsStolen = (camEncoderId == encoderId);
                            if (encoderIsStolen)
                            {
                                Logger.DebugFormat("ProcessTrunklineStealing: Clear camera for AMG {0}, camera [{1},{2},{3}]", this.Properties.Name, row, col, pane.Index);
                                node.ClearLiveCamera(pane.Index);
                            }
                        }
                    } // foreach pane

                    AmgAlarmNode alarmNode = this.alarmList.GetNode(row, col);
                    if (alarmNode?.AlarmCam != null && alarmNode.AlarmCam.EncoderId == encoderId)
                    {
                        Logger.ErrorFormat("ProcessTrunklineStealing. Error, unexpected usecase: Disconnect for alarmcam occurred");
                        alarmNode.AlarmCam = null;
                    }
                } // foreach col
            } // foreach row

            this.MergeCameras();
        }


        /// <summary>
        /// The alarm list moves to the next stacked alarm, and the merge then shows the result on
        /// the monitors.
        /// </summary>
        public void ProcessNextButton()
        {
            this.alarmList.ProcessNextButton();
            this.MergeCameras();
        }

        /// <summary>
        /// Same as ProcessNextButton but moves to the previous stacked alarm.
        /// </summary>
        public void ProcessPrevButton()
        {
            this.alarmList.ProcessPrevButton();
            this.MergeCameras();
        }

        /// <summary>
        /// Called at AMG server shutdown
        /// </summary>
        public void ReleaseNodes()
        {
            // Unsubscribes before disposing, so events raised while a node shuts down no longer
            // reach the status handling. SetupNodes must have run, since every entry is
            // dereferenced.
            Logger.Info("Amg group '" + (this.Properties.Name ?? "<null>") + "' | releasing monitor nodes");
            for (int row = 0; row < this.Properties.RowCount; row++)
            {
                for (int col = 0; col < this.Properties.ColumnCount; col++)
                {
                    AmgServerNode node = this.nodes[row, col];
                    node.NodeStateChanged -= this.OnMonitorNodeStatusChanged;
                    node.Dispose();
                }
            }
        }

        /// <summary>
        /// Searches in row-major order and pane order and returns the first pane whose logical
        /// number matches, so a duplicate number found later is never returned. With
        /// skipInvisiblePanes only the panes of the current layout are searched (GetPanes(true));
        /// otherwise every pane is.
        /// </summary>
        internal AmgRemotingMonitorPosition FindMonitorByLogicalNumber(int logicalMonitorNumber, bool skipInvisiblePanes)
        {
            // 0 is the default value that is set if no monitor number is configured
            if (logicalMonitorNumber == 0)
            {
                return null;
            }

            for (int row = 0; row < this.Properties.RowCount; row++)
            {
                for (int col = 0; col < this.Properties.ColumnCount; col++)
                {
                    AmgServerNode node = this.nodes[row, col];
                    IEnumerable<AmgServerPane> panes = skipInvisiblePanes ? node.GetPanes(true) : node.GetAllPanes();

                    foreach (AmgServerPane pane in panes)
                    {
                        if (logicalMonitorNumber == pane.LogicalNumber)
                        {
                            if (Logger.IsDebugEnabled)
                            {
                                Logger.DebugFormat("Monitor {0} ==> AMG group '{1}', row/col = {2},{3}, quad={4}", logicalMonitorNumber, this.Properties.Name, row, col, pane.Index);
                            }

                            var ret = new AmgRemotingMonitorPosition(this.Properties.Id, row, col, pane.Index);
                            return ret;
                        }
                    } // foreach pane
                } // foreach col
            } // foreach row

            return null;
        }

        /// <summary>
        /// Returns the logical monitor number configured for the addressed pane, as kept by the
        /// node.
        /// </summary>
        internal int FindMonitorByPosition(IAmgMonitorPosition pos)
        {

            var node = this.GetNode(pos);
            return node.GetLogicalMonitorNr(pos.PanePosition);
        }

        /// <summary>
        /// Uses the node's active camera rather than its live camera and returns InstanceId.Empty
        /// when the pane shows nothing. Otherwise it pairs the camera id with its server id.
        /// </summary>
        internal InstanceId GetConnectedCamera(IAmgMonitorPosition pos)
        {
            var node = this.GetNode(pos);
            var cam = node.GetActiveCamera(pos.PanePosition);

            if (cam == null)
            {
                return InstanceId.Empty;
            }

            return new InstanceId(cam.Id, cam.ServerId);
        }

        /// <summary>
        /// Identifies the decoder behind the addressed monitor; the pane position is validated but
        /// does not affect the result.
        /// </summary>
        internal InstanceId GetDecoderId(IAmgMonitorPosition pos)
        {
            var node = this.GetNode(pos);

            return node.DecoderInstanceId;
        }

        /// <summary>
        /// Only stores the volume on the node; the status container reflects it on the next
        /// UpdateStatusContainer for this node, and only when the node supports volume setting.
        /// </summary>
        internal void SetDecoderVolume(IAmgMonitorPosition pos, uint volume)
        {
            var node = this.GetNode(pos);

            node.AudioVolume = volume;
        }

        internal uint GetDecoderVolume(IAmgMonitorPosition pos)
        {
            var node = this.GetNode(pos);

            return node.AudioVolume;
        }

        /// <summary>
        /// The pane in pos is ignored: text is written to pane 0 and sent to the decoder only when
        /// the current layout has exactly one pane. In any other layout nothing changes and only a
        /// debug message is logged.
        /// </summary>
        internal void SetLiveCameraOsdText(IAmgMonitorPosition pos, string text)
        {
            var node = this.GetNode(pos);

            // only do OSD text for single view. For quad view its difficult to determine 
            // the top left corner of the quad, right?
            if (node.CurrentLayoutPanesCount == 1)
            {
                node.SetCurrentOsdText(0, text);

                // send the text to the decoder
                node.UpdateNode();
                return;
            }

            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("Note: OSD text can only be set when the monitor at {0}, {1} of monitor wall '{2}' is in single-view mode!", pos.Row, pos.Col, this.Properties.Name);
            }
        }

        /// <summary>
        /// Mirrors SetLiveCameraOsdText: it reads pane 0 in single-pane layouts and returns an
        /// empty string in every other layout.
        /// </summary>
        internal string GetLiveCameraOsdText(IAmgMonitorPosition pos)
        {
            var node = this.GetNode(pos);

            // only do OSD text for single view. For quad view its difficult to determine 
            // the top left corner of the quad, right?
            if (node.CurrentLayoutPanesCount == 1)
            {
                return node.GetCurrentOsdText(0);
            }

            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("Note: OSD text can only be get when the monitor at {0}, {1} of monitor wall '{2}' is in single-view mode!", pos.Row, pos.Col, this.Properties.Name);
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns false without side effects when the layout is unsupported or already active.
        /// Otherwise the order matters: sequences stop first, then trunklines are released for
        /// panes the new layout drops, which needs the old pane count, and only then is the layout
        /// switched and merged.
        /// </summary>
        internal bool SetLayout(IAmgMonitorPosition pos, int layout, IAmgSequenceManager seqManager)
        {
            var node = this.GetNode(pos);
            if ((node.SupportedLayouts.Any(l => l == layout)) && node.CurrentLiveLayout != layout)
            {
                // stop sequences, it makes no sense to have a sequence controlling the monitor 
                // when in 4-pane mode
                this.StopSequencesForNode(node, seqManager);

                // release trunklines for last panes of former layout if required by new layout
                this.ReleaseTrunklineBeforeLayoutAssigment(node, layout);

                // now set the layout
                node.CurrentLiveLayout = layout;

                this.MergeCameras();
                return true;
            }

            return false;
        }

        /// <summary>
        /// For every monitor with a decoder it stops sequences, trims trunklines, restores the
        /// startup layout and re-shows the startup cameras. A single merge follows, and only if at
        /// least one monitor was reset.
        /// </summary>
        internal void ResetToDefaultSettings(IAmgSequenceManager sequenceManager, string sessionUri)
        {
            bool doMerge = false;

            foreach (AmgServerNode node in this.GetNodesWithDecoderAssigned())
            {
                int startupLayout = node.StartupLayout;
                this.StopSequencesForNode(node, sequenceManager);
                this.ReleaseTrunklineBeforeLayoutAssigment(node, startupLayout);
                node.CurrentLiveLayout = startupLayout;

                this.SetDefaultCamerasForNode(node, sessionUri);

                doMerge = true;
            }

            if (doMerge)
            {
                this.MergeCameras();
            }
        }

        /// <summary>
        /// Covers every pane of the node, not only the visible ones. A pane whose startup camera is
        /// null is cleared, because the display method treats a null camera as a clear request.
        /// </summary>
        private void SetDefaultCamerasForNode(AmgServerNode node, string sessionUri)
        {
            foreach (AmgServerPane pane in node.GetAllPanes())
            {
                this.ShowLiveCamWithTrunklineAndAudioHandling(
                    pane.StartupCamera, 
                    new AmgDisplayPosition(this, node.Row, node.Col, pane.Index), 
                    true, sessionUri);
            }
        }


        /// <summary>
        /// Only panes of the current layout are checked, so sequences on panes hidden by the layout
        /// are not stopped here.
        /// </summary>
        private void StopSequencesForNode(AmgServerNode node, IAmgSequenceManager sequenceManager)
        {
            foreach (AmgServerPane pane in node.GetPanes(true))
            {
                sequenceManager.CheckAndStopSequence(new AmgDisplayPosition(this, node.Row, node.Col, pane.Index));
            }
        }

        /// <summary>
        /// Foreach over a two-dimensional array visits elements in row-major order. The nodes are
        /// yielded lazily, so the array is read while the caller is iterating.
        /// </summary>
        private IEnumerable<AmgServerNode> GetNodesWithDecoderAssigned()
        {
            foreach (AmgServerNode node in this.nodes)
            {
                if (node.HasDecoderAssigned)
                {
                    yield return node;
                }
            }
        }

        /// <summary>
        /// Releases panes from the new pane count up to the old one. Example: going from a 4-pane
        /// to a 1-pane layout releases panes 1, 2 and 3. When the new layout has as many panes or
        /// more, the loop does nothing.
        /// </summary>
        private void ReleaseTrunklineBeforeLayoutAssigment(AmgServerNode node, int layout)
        {
            int currentPanesCount = node.CurrentLiveLayoutPanesCount;
            int targetPanesCount = DecoderLayoutCodes.GetPanesCount(layout);

            for (int pane = targetPanesCount; pane < currentPanesCount; ++pane)
            {
                this.ReleaseTrunkline(node.Row, node.Col, pane);
            }
        }

        /// <summary>
        /// Indexes the grid without a range check, so callers pass positions that come from grid
        /// loops or were already validated. Only cameras that require a trunkline are affected. A
        /// successful release also clears the pane, while a failed release leaves the camera in
        /// place and only logs an error.
        /// </summary>
        private void ReleaseTrunkline(int row, int col, int panePosition)
        {
            AmgServerNode amgNode = this.nodes[row, col];

            if (amgNode == null)
            {
                // amgNode does not exist, wrong row/col??
                return;
            }

            AmgCameraData camData = amgNode.GetLiveCamera(panePosition);
            if (camData?.RequiresTrunkline == true)
            {
                if (this.trunklineService.ReleaseTrunkline(camData.Id))
                {
                    Logger.InfoFormat("Releasing trunkline for AMG {0}, camera [{1},{2},{3}]", this.Properties.Name, row, col, panePosition);
                    amgNode.ClearLiveCamera(panePosition);
                }
                else
                {
                    Logger.ErrorFormat("Releasing trunkline for AMG {0}, camera [{1},{2},{3}] failed.", this.Properties.Name, row, col, panePosition);
                }
            }
        }

        /// <summary>
        /// Any pane count other than one counts as quad mode here, including layouts with more than
        /// four panes.
        /// </summary>
        internal bool IsLiveQuadMode(IAmgMonitorPosition pos)
        {
            var node = this.GetNode(pos);

            return node.CurrentLiveLayoutPanesCount != 1;
        }


        /// <summary>
        /// For each monitor, an alarm node puts it into alarm mode with that alarm's camera,
        /// panoramic position and OSD text. Otherwise it is blanked if blanking is enabled and its
        /// row is an alarm row, and shows live video in all other cases. Example: with blanking on
        /// and an alarm only at [0,0] of alarm row 0, [0,0] shows the alarm, [0,1] is blanked and
        /// row 1 stays live.
        /// </summary>
        internal void MergeCameras()
        {
            for (int row = 0; row < this.Properties.RowCount; ++row)
            {
                bool isAlarmRow = this.alarmList.IsAlarmRow(row);

                for (int col = 0; col < this.Properties.ColumnCount; ++col)
                {
                    AmgAlarmNode alarmNode = this.alarmList.GetNode(row, col);

                    AmgServerNode amgServerNode = this.nodes[row, col];
                    if (alarmNode != null)
                    {
                        amgServerNode.SwitchToAlarmMode(alarmNode.AlarmCam, alarmNode.AlarmCameraPanoramicPosition, this.alarmList.GetAlarmOsdText(row, col));
                    }
                    else if (this.amgBlankNotUsedMonitors & isAlarmRow)
                    {
                        amgServerNode.SwitchToBlank();
                    }
                    else
                    {
                        amgServerNode.SwitchToLiveMode();
                    }

                    amgServerNode.UpdateNode();
                    // The status handler is called directly for every monitor, so each merge
                    // refreshes the whole status container and triggers one status update per
                    // monitor, whether or not the node raised an event itself.
                    this.OnMonitorNodeStatusChanged(amgServerNode, EventArgs.Empty);
                }
            }
        }

        #endregion

        #region Status container

        /// <summary>
        /// Returns the live instance, not a copy; UpdateStatusContainer writes to it while holding
        /// a lock on this same object.
        /// </summary>
        public AmgStatusContainer GetStatusContainer()
        {

            return this.amgStatusContainer;
        }

        /// <summary>
        /// Monitors without a decoder are marked blank with the "no decoder" text once here.
        /// UpdateStatusContainer returns early for them, so this state is never overwritten later.
        /// </summary>
        private void InitStatusContainer(int row, int col, AmgServerNode amgServerNode)
        {
            if(!amgServerNode.HasDecoderAssigned)
            {
                this.amgStatusContainer.Nodes[row, col].MonitorState = AmgStatusNode.AmgMonitorState.Blank;
                this.amgStatusContainer.Nodes[row, col].MonitorName = Resource.Resource.NoDecoderConfigured;
                return;
            }

            this.amgStatusContainer.Nodes[row, col].AudioVolumeSettingSupported = amgServerNode.AudioVolumeSettingSupported;
            this.amgStatusContainer.Nodes[row, col].MonitorName = amgServerNode.DecoderName;
        }

        /// <summary>
        /// Shared by node events and by MergeCameras. The sender is expected to be an
        /// AmgServerNode, and the component is notified after the status container has been
        /// updated.
        /// </summary>
        private void OnMonitorNodeStatusChanged(object sender, EventArgs eventArgs)
        {
            this.UpdateStatusContainer(sender as AmgServerNode);

            AmgServerComponent.TriggerStatusUpdate(this);
        }

        /// <summary>
        /// Full sweep over the grid, refreshing the status of every monitor that has a decoder.
        /// </summary>
        internal void UpdateStatusContainer()
        {
            for (int row = 0; row < Properties.RowCount; ++row)
            {
                for (int col = 0; col < Properties.ColumnCount; ++col)
                {
                    this.UpdateStatusContainer(this.nodes[row, col]);
                }
            }
        }

        /// <summary>
        /// Under the container lock, it copies the stacked-alarm counters on every call. A decoder
        /// that is not OK only gets its state set, Unauthorized or White, so its other fields keep
        /// their last values. A working decoder gets its volume (if supported), layout, alarm or
        /// normal state and a freshly built pane array.
        /// </summary>
        private void UpdateStatusContainer(AmgServerNode amgServerNode)
        {
            if(!amgServerNode.HasDecoderAssigned)
            {
                return;
            }

            lock (this.amgStatusContainer)
            {
                this.amgStatusContainer.NumberOfStackedAlarms = this.alarmList.NumberOfStackedAlarms;
                this.amgStatusContainer.DisplayedStackedAlarm = this.alarmList.DisplayedStackedAlarm;
                int row = amgServerNode.Row;
                int col = amgServerNode.Col;
                AmgStatusNode statusNode = this.amgStatusContainer.Nodes[row, col];
                if (!amgServerNode.IsDecoderOk)
                {
                    statusNode.MonitorState = amgServerNode.ConnectionState == DecoderConnectionState.NotAuthorized ? AmgStatusNode.AmgMonitorState.Unauthorized : AmgStatusNode.AmgMonitorState.White;
                    return;
                }

                if (statusNode.AudioVolumeSettingSupported)
                {
                    statusNode.AudioVolume = amgServerNode.AudioVolume;
                }

                statusNode.CurrentLayout = amgServerNode.CurrentLayout;
                statusNode.MonitorState = amgServerNode.IsInAlarmMode ? AmgStatusNode.AmgMonitorState.Alarm : AmgStatusNode.AmgMonitorState.Normal;
                statusNode.Panes = amgServerNode.GetPanes(false)
                    .Select(this.CreateStatusPane)
                    .ToArray();
            }
        }

        /// <summary>
        /// A pane running a sequence never reports audio. Otherwise audio needs both permission and
        /// a non-empty audio network address. Example: a camera with AudioPermitted true but an
        /// empty address reports IsAudioEnabled false, and an empty pane reports a null camera and
        /// a server id of Guid.Empty.
        /// </summary>
        private AmgStatusPane CreateStatusPane(AmgServerPane pane)
        {
            return new AmgStatusPane
            {
                LocalNumber = pane.LogicalNumber,
                CurrentCamera = pane.ActiveCameraData == null ? null : AmgList.CreateIpDeviceFromAmgCamera(pane.ActiveCameraData),
                IsSequence = pane.SequenceId != Guid.Empty,
                IsAudioEnabled = pane.SequenceId == Guid.Empty && (pane.ActiveCameraData?.AudioPermitted ?? false) && !string.IsNullOrEmpty(pane.ActiveCameraData?.AudioNetworkAddress),
                CurrentCameraServerId = pane.ActiveCameraData?.ServerId ?? Guid.Empty,
                SnapshotImageUrl = pane.ActiveCameraData?.SnapshotImageUrl
            };
        }
        #endregion Status container
 
        #region node handling

        /// <summary>
        /// Every public position-based operation goes through this check, so invalid positions fail
        /// with InvalidOperationException before any node is touched.
        /// </summary>
        private AmgServerNode GetNode(IAmgMonitorPosition position)
        {
            this.CheckPosition(position);

            return this.nodes[position.Row, position.Col];
        }

        #endregion node handling

        /// <summary>
        /// Takes over the state of the previous matrix only when both grids have the same
        /// dimensions. This is done per monitor, and only where the new monitor has a decoder, it
        /// is the same decoder as before, and it supports the old live layout. The layout is set
        /// before the cameras are re-shown, so the old pane indexes exist. The method returns true
        /// if any monitor was taken over.
        /// </summary>
        internal bool UseOldSettingsAfterRestart(AmgServerMatrix matrixOld, string sessionUri)
        {
            bool isSettingReused = false;
            if (this.Properties.RowCount == matrixOld.Properties.RowCount && this.Properties.ColumnCount == matrixOld.Properties.ColumnCount)
            {
                for (int i = 0; i < Properties.RowCount; i++)
                {
                    for (int j = 0; j < Properties.ColumnCount; j++)
                    {
                        AmgServerNode node = this.nodes[i, j];
                        AmgServerNode oldNode = matrixOld.nodes[i, j];
                        if (node.HasDecoderAssigned && node.DecoderId == oldNode.DecoderId && node.SupportedLayouts.Any(layout => layout == oldNode.CurrentLiveLayout))
                        {
                            isSettingReused = true;
                            node.SetLastAudioSession(oldNode.GetLastAudioSession());
                            node.CurrentLiveLayout = oldNode.CurrentLiveLayout;
                            foreach (AmgServerPane pane in oldNode.GetPanes(true))
                            {
                                AmgCameraData camera = pane.LiveCameraData;
                                // Only cameras that still exist are replayed, and they are
                                // replayed with clear-on-failure, so a camera that cannot be shown
                                // leaves its pane empty.
                                if (camera != null && IsValid(camera))
                                {
                                    this.ShowLiveCamWithTrunklineAndAudioHandling(camera, new AmgDisplayPosition(this, i, j, pane.Index), true, sessionUri);
                                }
                            }

                            node.AudioVolume = oldNode.AudioVolume;
                        }
                    }
                }
            }
            return isSettingReused;
        }

        /// <summary>
        /// Cameras owned by another server are always accepted. Local cameras need both the camera
        /// and its encoder object to exist in the broker and not be marked removed.
        /// </summary>
        private bool IsValid(AmgCameraData camera)
        {
            if (camera == null)
            {
                return false;
            }
            if (this.broker.ServerId == camera.ServerId)
            {
                var cameraObject = this.broker.GetObjectById(camera.Id);
                var encoderObject = this.broker.GetObjectById(camera.EncoderId);
                if (cameraObject == null || this.broker.IsRemoved(cameraObject) || encoderObject == null || this.broker.IsRemoved(encoderObject))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Fills only visible panes that have no live camera yet, so cameras restored by
        /// UseOldSettingsAfterRestart or set by users are not overwritten.
        /// </summary>
        internal void SetStartupCameras(string sessionUri)
        {
            for (int row = 0; row < this.Properties.RowCount; row++)
            {
                for (int col = 0; col < this.Properties.ColumnCount; col++)
                {
                    AmgServerNode node = this.nodes[row, col];
                    if (node.HasDecoderAssigned)
                    {
                        IEnumerable<AmgServerPane> panes = node.GetPanes(true);

                        foreach (AmgServerPane pane in panes)
                        {
                            AmgCameraData startupCam = pane.StartupCamera;

                            if (pane.LiveCameraData == null && startupCam != null)
                            {
                                ShowLiveCamWithTrunklineAndAudioHandling(startupCam, new AmgDisplayPosition(this, row, col, pane.Index), true, sessionUri);
                            }
                        }
                    }
                }
            }
        }

        #region decoder camera handling

        /// <summary>
        /// For a camera reached through a proxy, the proxy camera is returned as the encoder; any
        /// other camera is its own encoder.
        /// </summary>
        private static ICamera GetEncoder(ICamera camera)
        {
            IProxyAttachedCamera proxyAttachedCamera = camera.ProxyAttachedCamera;

            if (proxyAttachedCamera != null) // Is streaming gateway camera
            {
                // The proxy attached camera object is always the encoder
                return proxyAttachedCamera.ProxyCamera;
            }

            return camera;
        }

        private static bool IsStreamingGatewayCamera(ICamera cam)
        {
            return cam.ProxyAttachedCamera != null;
        }

        /// <summary>
        /// Checks in this order: streaming gateway cameras, then the configuration override, then
        /// the default used when there is no stream configuration, and finally the stream
        /// configuration's live encoder number for the camera.
        /// </summary>
        private int GetLiveStream(ICamera camera)
        {
            // AMG group feeds must be non-mirrored!
            if (IsStreamingGatewayCamera(camera))
            {
                // For streaming gateway cameras we return always to the last stream
                return 1;
            }

            // Read the live stream, if configured!!!
            if (AmgLiveStreamNumber != -1)
            {
                return AmgLiveStreamNumber;
            }

            if (this.encoderStreamConfiguration == null)
            {
                return 2;
            }

            return this.encoderStreamConfiguration.LiveEncoderNumber(camera);
        }

        /// <summary>
        /// The null-configuration check comes first, so even gateway cameras yield Unknown without
        /// a stream configuration. For other cameras the cast requires a CameraDataObject, and any
        /// codec other than Mpeg4 or Htm maps to Mpeg1.
        /// </summary>
        private VcsVideoOperationMode GetVideoCodecType(ICamera camera)
        {
            if (this.encoderStreamConfiguration == null)
            {
                return VcsVideoOperationMode.Unknown;
            }
            if (IsStreamingGatewayCamera(camera))
            {
                return VcsVideoOperationMode.Mpeg4SP;
            }

            CameraDataObject coCamera = (CameraDataObject)camera;
            IVideoStream videoStream = coCamera.VideoStreamSettings(this.encoderStreamConfiguration.LiveEncoderNumber(camera));

            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("Video encoding used by camera {0} is {1}", coCamera.DisplayName, videoStream.CodecType);
            }

            switch (videoStream.CodecType)
            {
                case VideoCodecType.Mpeg4:
                    return VcsVideoOperationMode.Mpeg4SP;
                case VideoCodecType.Htm:
                    return VcsVideoOperationMode.Htm;
                default:
                    return VcsVideoOperationMode.Mpeg1;
            }
        }

        #endregion decoder camera handling
        #region system shutdown methods


        /// <summary>
        /// Releases all trunklines for this AMG matrix.
        /// </summary>
        /// <remarks>
        /// This method is called from the AMG server chosen for shutdown. All the trunklines acquired
        /// thru this very server instance shall be free'd. This is mainly important for dedicated
        /// streaming gateway cameras, because in the regular case, the GARTEVO server does not have the
        /// chance to free the camera because it might shutdown before doing so.
        /// Important: After this method was called, a AMG reconfiguration should be forced!!!
        /// </remarks>
        public void ReleaseAllTrunklines()
        {
            // Only visible panes are released. A pane whose release fails keeps its camera, and
            // the closing merge pushes the resulting state to every decoder.
            Logger.InfoFormat("Releasing all trunklines for AMG {0} ..", this.Properties.Name);
            for (int row = 0; row < this.Properties.RowCount; row++)
            {
                for (int col = 0; col < this.Properties.ColumnCount; col++)
                {
                    AmgServerNode node = this.nodes[row, col];
                    foreach (AmgServerPane pane in node.GetPanes(true))
                    {
                        this.ReleaseTrunkline(row, col, pane.Index);
                    }
                }
            }

            this.MergeCameras();
        }

        /// <summary>
        /// Validates the position first, then returns every logical number configured on that
        /// monitor, whatever its current layout.
        /// </summary>
        public IEnumerable<int> GetLogicalNumbers(IAmgMonitorPosition pos)
        {
            this.CheckPosition(pos);
            return this.nodes[pos.Row, pos.Col].GetAllLogicalNumbers();
        }

        /// <summary>
        /// Row and column are checked against both bounds, but the pane index only against zero; an
        /// upper bound is left to the node. Example: in a 2x2 grid, row 2 throws here, while pane 7
        /// passes.
        /// </summary>
        private void CheckPosition(IAmgMonitorPosition position)
        {
            if (position.Row >= this.Properties.RowCount ||
                    position.Col >= this.Properties.ColumnCount ||
                    position.Row < 0 ||
                    position.Col < 0)
            {
                throw new InvalidOperationException("Error: invalid position row = " + position.Row + " col = " + position.Col);
            }

            if (position.PanePosition < 0)
            {
                throw new InvalidOperationException("Error: invalid quad position " + position.PanePosition);
            }
        }

        #endregion system shutdown methods
    }
}
