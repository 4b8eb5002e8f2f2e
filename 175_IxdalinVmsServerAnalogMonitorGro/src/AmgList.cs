/*
 * Keeps the server's analog monitor groups as AmgServerMatrix objects keyed by group id, and
 * routes each group request to the matching matrix. ReadSettingsFromRepository builds the map from
 * repository data objects. It combines each group's rows, columns and name with global and system
 * settings and with the shared services given to the constructor. Before a reload, CopyAllAmgs
 * moves the current map into a second map. UseOldSettingsAfterRestart can then give each rebuilt
 * matrix its predecessor with the same id, and falls back to startup cameras when that is not
 * possible. Most position-based calls look the group up by the position's AmgId; an unknown id is
 * logged and yields null, zero, false or an empty value.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Collections.Generic;
using Ixdalin.Utilities;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.SharedResourcesBroker.ResourceManagement;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Infrastructure.Threading.ThreadPool;
using Ixdalin.Vms.Server.AnalogMonitorGroup.DecoderService;
using Ixdalin.Vms.Shared.Events.EventInterfaces;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using ObjectRepository;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.SystemSettings;
using ObjectRepository.Vms;

namespace Ixdalin.Vms.Server.AnalogMonitorGroup
{
    internal class AmgList
    {
        private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(AmgList));
        /// <summary>
        /// Current groups keyed by matrix Id. ReadSettingsFromRepository fills this map through
        /// Add, and every lookup and broadcast method reads it.
        /// </summary>
        private readonly IDictionary<Guid, AmgServerMatrix> allAmgs = new Dictionary<Guid, AmgServerMatrix>();
        /// <summary>
        /// Snapshot of the previous groups. Only CopyAllAmgs writes it and only
        /// UseOldSettingsAfterRestart reads it, matching old and new matrices by id.
        /// </summary>
        private readonly IDictionary<Guid, AmgServerMatrix> allAmgsOld = new Dictionary<Guid, AmgServerMatrix>();
        private readonly IDisplayNameProviderService displayNameProvider;
        private readonly IServerTrunklineService trunklineService;
        private readonly IEncoderStreamConfiguration encoderStreamConfiguration;
        private readonly PartitionedThreadPool amgThreadPool;
        private readonly ICameraDataProvider cameraDataProvider;

        public AmgList(IDisplayNameProviderService displayNameProvider, IServerTrunklineService trunklineService, IEncoderStreamConfiguration encoderStreamConfiguration, PartitionedThreadPool amgThreadPool, ICameraDataProvider cameraDataProvider)
        {
            this.displayNameProvider = displayNameProvider;
            this.trunklineService = trunklineService;
            this.encoderStreamConfiguration = encoderStreamConfiguration;
            this.amgThreadPool = amgThreadPool;
            this.cameraDataProvider = cameraDataProvider;
        }

        /// <summary>
        /// Moves every current entry into allAmgsOld, replacing any earlier snapshot, and leaves
        /// allAmgs empty. The same matrix objects are referenced, not cloned. It has to run before
        /// the map is rebuilt, or UseOldSettingsAfterRestart finds no predecessors.
        /// </summary>
        internal void CopyAllAmgs()
        {
            allAmgsOld.Clear();
            foreach (KeyValuePair<Guid, AmgServerMatrix> p in allAmgs)
            {
                allAmgsOld.Add(p);
            }

            allAmgs.Clear();
        }

        /// <summary>
        /// Returns the matrix for the id, or logs an error and returns null. Callers use ?. or a
        /// null check, so an unknown id turns into a no-op or a default result.
        /// </summary>
        internal AmgServerMatrix FindAmgMatrix(Guid amgId)
        {
            AmgServerMatrix retVal;
            if (allAmgs.TryGetValue(amgId, out retVal))
            {
                return retVal;
            }

            Logger.ErrorFormat("FindAmgMatrix: Invalid amgId {0}: Object not found", amgId);
            return null;
        }

        internal bool HasAmgs
        {
            get { return allAmgs.Count > 0; }
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if a matrix with the same Id is already present,
        /// so duplicate group ids abort the rebuild.
        /// </summary>
        private void Add(AmgServerMatrix item)
        {
            allAmgs.Add(item.Id, item);
        }

        public void AddAlarm(Guid amgId, AmgAlarmRow item)
        {
            AmgServerMatrix amg = FindAmgMatrix(amgId);
            amg?.AddAlarm(item);
        }

        public void RemoveAlarm(Guid amgId, Guid alarmId)
        {
            AmgServerMatrix amg = FindAmgMatrix(amgId);
            amg?.RemoveAlarm(alarmId);
        }

        /// <summary>
        /// Uses the matrix that the position itself references, with no lookup in allAmgs.
        /// </summary>
        public Guid GetSequenceIdAssigned(AmgDisplayPosition pos)
        {
            return pos.Amg.GetSequenceIdAssigned(pos);
        }

        public Guid GetUserIdAssigned(AmgDisplayPosition pos)
        {
            return pos.Amg.GetLiveCameraUserIdAssigned(pos);
        }

        internal void ProcessNextButton(Guid amgId)
        {
            AmgServerMatrix amg = FindAmgMatrix(amgId);
            amg?.ProcessNextButton();
        }

        internal void ProcessPrevButton(Guid amgId)
        {
            AmgServerMatrix amg = FindAmgMatrix(amgId);
            amg?.ProcessPrevButton();
        }

        /// <summary>
        /// Returns a new set filled from the current values, so later changes to allAmgs do not
        /// alter what the caller holds.
        /// </summary>
        internal Hashset<AmgServerMatrix> GetAmgs()
        {
            Hashset<AmgServerMatrix> amgHash = new Hashset<AmgServerMatrix>();

            foreach (AmgServerMatrix item in allAmgs.Values)
            {
                amgHash.Add(item);
            }

            return amgHash;
        }

        /// <summary>
        /// Rebuilds allAmgs from the repository and returns true. It returns false when the global
        /// AMG settings exist only in ObjectRepositoryAccess.Latest; that case is logged as a first
        /// server start and leaves allAmgs untouched. It throws ApplicationException when the
        /// global settings are in neither broker or when the system settings are missing.
        /// </summary>
        public bool ReadSettingsFromRepository(ObjectBroker broker, IDecoderServiceProvider decoderServiceProvider)
        {
            AmgGlobalSettings amgGlobalSettings = broker[typeof(AmgGlobalSettings)].GetFirst() as AmgGlobalSettings;
            // If the given broker lacks the global settings, it retries against the latest
            // repository view; finding them only there is treated as "nothing configured yet".
            if (amgGlobalSettings == null)
            {
                // VRM-78136 onboard Auto repair
                broker = ObjectRepositoryAccess.Latest;
                amgGlobalSettings = broker[typeof(AmgGlobalSettings)].GetFirst() as AmgGlobalSettings;
                if (amgGlobalSettings == null)
                {
                    Logger.Error("AmgGlobalSettings not found in repository, possible install code of amgPackage not executed!");
                    throw new ApplicationException("AmgGlobalSettings not found in repository");
                }

                Logger.Info("Very first server start detected, AMGs not configured");
                return false;
            }

            if (!(broker[typeof(SystemSettingsDataObject)].GetFirst() is SystemSettingsDataObject systemSettings))
            {
                Logger.Error("SystemSettings not found in repository, possible install code of SystemSettingsPackage not executed!");
                throw new ApplicationException("SystemSettings not found in repository");
            }

            AlarmMode alarmMode = systemSettings.AlarmMode;

            // Cleared only after both settings objects were found, so a thrown exception above
            // keeps the previously loaded groups.
            allAmgs.Clear();

            // One matrix per group data object. All matrices share the same broker, alarm mode,
            // global flags and services.
            foreach (AnalogMonitorGroupDataObject amg in broker[typeof(AnalogMonitorGroupDataObject)])
            {
                AmgServerMatrix amgItem = new AmgServerMatrix(
                    amg.Id,
                    amg.RowCount,
                    amg.ColumnCount,
                    amg.DisplayName,
                    amgGlobalSettings.BlankNotUsedMonitors,
                    alarmMode,
                    decoderServiceProvider,
                    displayNameProvider,
                    trunklineService,
                    broker,
                    encoderStreamConfiguration,
                    amgThreadPool,
                    cameraDataProvider,
                    amgGlobalSettings.DecodersUseAnyStream);

                // Nodes are set up from the data object before the matrix becomes reachable
                // through Add.
                amgItem.SetupNodes(amg);
                Add(amgItem);
            }

            return true;
        }

        /// <summary>
        /// Returns null for a null camData. Otherwise it builds a device from the camera's name,
        /// logical number, address, input number and user role credentials. The caller takes
        /// ownership of the new device, which is why the disposal warning is suppressed.
        /// </summary>
        [SuppressMessage(
            "Reliability",
            "CA2000:Dispose objects before losing scope",
            Justification = "Ownership transferred to invoking instance")]
        public static IpDevice CreateIpDeviceFromAmgCamera(AmgCameraData camData)
        {
            if (camData != null)
            {
                IpDevice ipDevice = new IpDevice(
                    camData.DisplayName,
                    camData.LogicalCameraNumber,
                    camData.NetworkAddress,
                    camData.VideoInputNumber,
                    camData.UserRoleName,
                    camData.UserRolePassword);

                return ipDevice;
            }

            return null;
        }

        /// <summary>
        /// Releases nodes on the current groups only; matrices kept in allAmgsOld are not touched.
        /// </summary>
        public void ReleaseNodes()
        {
            foreach (AmgServerMatrix item in allAmgs.Values)
            {
                item.ReleaseNodes();
            }
        }

        /// <summary>
        /// Scans groups in dictionary enumeration order and returns the first monitor found with
        /// that logical number, or null if no group has it.
        /// </summary>
        internal AmgRemotingMonitorPosition FindMonitorByLogicalNumber(int logicalMonitorNumber, bool skipInvisiblePanes)
        {
            AmgRemotingMonitorPosition amgMonitor = null;
            foreach (AmgServerMatrix amgMatrix in allAmgs.Values)
            {
                amgMonitor = amgMatrix.FindMonitorByLogicalNumber(logicalMonitorNumber, skipInvisiblePanes);
                if (amgMonitor != null)
                {
                    break;
                }
            }

            return amgMonitor;
        }

        /// <summary>
        /// Returns 0 when the position's group id is unknown.
        /// </summary>
        internal int FindMonitorByPosition(IAmgMonitorPosition pos)
        {
            AmgServerMatrix amg = FindAmgMatrix(pos.AmgId);

            if (amg == null)
            {
                return 0;
            }

            return amg.FindMonitorByPosition(pos);
        }

        /// <summary>
        /// A null position or an unknown group yields InstanceId.Empty. Only a found group is
        /// logged and asked for its camera.
        /// </summary>
        internal InstanceId GetConnectedCamera(IAmgMonitorPosition pos)
        {
            InstanceId retVal = InstanceId.Empty;
            if (pos != null)
            {
                AmgServerMatrix amg = FindAmgMatrix(pos.AmgId);

                if (amg != null)
                {
                    Logger.DebugFormat("GetConnectedCamera:  for {0}[{1},{2},{3}]", amg.Properties.Name, pos.Row, pos.Col, pos.PanePosition);
                    retVal = amg.GetConnectedCamera(pos);
                }
            }

            return retVal;
        }

        internal InstanceId GetDecoderId(IAmgMonitorPosition pos)
        {
            InstanceId retVal = InstanceId.Empty;
            if (pos != null)
            {
                AmgServerMatrix amg = FindAmgMatrix(pos.AmgId);
                retVal = amg?.GetDecoderId(pos) ?? InstanceId.Empty;
            }

            return retVal;
        }

        /// <summary>
        /// Passes the encoder id to every current group, because no group id is given to narrow the
        /// call.
        /// </summary>
        internal void ProcessTrunklineStealing(Guid encoderId)
        {
            foreach (AmgServerMatrix amg in allAmgs.Values)
            {
                amg.ProcessTrunklineStealing(encoderId);
            }
        }

        /// <summary>
        /// Returns true only if the group was found and the call did not throw. Exceptions are
        /// logged and reported as false, and a null pos also ends in the catch because pos.AmgId is
        /// read inside the try.
        /// </summary>
        internal bool SetDecoderVolume(IAmgMonitorPosition pos, uint volume)
        {
            bool retVal = false;

            try
            {
                AmgServerMatrix amg = FindAmgMatrix(pos.AmgId);

                if (amg != null)
                {
                    amg.SetDecoderVolume(pos, volume);
                    retVal = true;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("SetDecoderVolume: Exception! ", ex);
            }

            return retVal;
        }

        /// <summary>
        /// Returns 0 both for an unknown group and on any exception, so a result of 0 does not tell
        /// a failure apart from a real zero volume.
        /// </summary>
        internal uint GetDecoderVolume(IAmgMonitorPosition pos)
        {
            uint retVal = 0;
            try
            {
                AmgServerMatrix amg = FindAmgMatrix(pos.AmgId);

                if (amg != null)
                {
                    retVal = amg.GetDecoderVolume(pos);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("GetDecoderVolume: Exception! ", ex);
            }

            return retVal;
        }

        /// <summary>
        /// Same pattern as SetDecoderVolume: true only when the group exists and the matrix call
        /// completes.
        /// </summary>
        internal bool SetLiveCameraOsdText(IAmgMonitorPosition pos, string text)
        {
            bool retVal = false;

            try
            {
                AmgServerMatrix amg = FindAmgMatrix(pos.AmgId);

                if (amg != null)
                {
                    amg.SetLiveCameraOsdText(pos, text);
                    retVal = true;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("SetDecoderVolume: Exception! ", ex);
            }

            return retVal;
        }

        /// <summary>
        /// Returns an empty string for an unknown group or when an exception is caught.
        /// </summary>
        internal string GetLiveCameraOsdText(IAmgMonitorPosition pos)
        {
            string retVal = string.Empty;

            try
            {
                AmgServerMatrix amg = FindAmgMatrix(pos.AmgId);

                if (amg != null)
                {
                    retVal = amg.GetLiveCameraOsdText(pos);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("GetDecoderOsdText: Exception! ", ex);
            }

            return retVal;
        }

        /// <summary>
        /// The result comes from the matrix. False covers an unknown group, a layout the matrix
        /// rejects, and a caught exception alike.
        /// </summary>
        internal bool SetLayout(IAmgMonitorPosition pos, int layout, IAmgSequenceManager seqManager)
        {
            bool retVal = false;

            try
            {
                AmgServerMatrix amg = FindAmgMatrix(pos.AmgId);

                if (amg != null)
                {
                    retVal = amg.SetLayout(pos, layout, seqManager);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("SetQuadMode: Exception! ", ex);
            }

            return retVal;
        }

        /// <summary>
        /// Unlike the wrapped methods above, this has no try/catch. It returns null for an unknown
        /// group and lets exceptions from the matrix reach the caller.
        /// </summary>
        internal IEnumerable<AmgDisplayLayout> GetSupportedDisplayLayouts(IAmgMonitorPosition pos)
        {
            AmgServerMatrix amg = FindAmgMatrix(pos.AmgId);
            return amg?.GetSupportedDisplayLayouts(pos);
        }

        internal AmgDisplayLayout GetSelectedDisplayLayout(IAmgMonitorPosition pos)
        {
            AmgServerMatrix amg = FindAmgMatrix(pos.AmgId);
            return amg?.GetSelectedDisplayLayout(pos);
        }

        internal bool IsLiveQuadMode(IAmgMonitorPosition pos)
        {
            bool retVal = false;

            try
            {
                AmgServerMatrix amg = FindAmgMatrix(pos.AmgId);

                if (amg != null)
                {
                    retVal = amg.IsLiveQuadMode(pos);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("IsLiveQuadMode: Exception! ", ex);
            }

            return retVal;
        }

        /// <summary>
        /// For each rebuilt group, it first tries to restore state from the matrix with the same id
        /// in the CopyAllAmgs snapshot. If there is none, or restoring returns false, startup
        /// cameras are assigned instead. MergeCameras runs in both cases, after the cameras are
        /// set.
        /// </summary>
        internal void UseOldSettingsAfterRestart(string sessionUri)
        {
            foreach (AmgServerMatrix amg in allAmgs.Values)
            {
                bool amgConfigReloaded = false;

                if (allAmgsOld != null && allAmgsOld.TryGetValue(amg.Id, out AmgServerMatrix oldAmg))
                {
                    amgConfigReloaded = amg.UseOldSettingsAfterRestart(oldAmg, sessionUri);
                }

                if (!amgConfigReloaded)
                {
                    amg.SetStartupCameras(sessionUri);
                }

                amg.MergeCameras();
            }
        }

        internal void ResetToDefaultSettings(Guid monitorGroupId, IAmgSequenceManager sequenceManager, string sessionUri)
        {
            AmgServerMatrix amg = FindAmgMatrix(monitorGroupId);
            amg.ResetToDefaultSettings(sequenceManager, sessionUri);
        }

        public void ReleaseAllTrunklines()
        {
            foreach (AmgServerMatrix amg in allAmgs.Values)
            {
                amg.ReleaseAllTrunklines();
            }
        }
    }
}
