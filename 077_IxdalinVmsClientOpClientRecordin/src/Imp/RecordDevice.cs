/*
 * Runs manual recording for cameras of type RecordingCameraDataObject. It creates one
 * DcsRecordingCtrl per camera InstanceId on first use and caches it; that controller wraps the
 * device-control client registered for the camera's server id. A start or stop passes from the
 * public method to the matching ForCamera helper and then to the cached controller. The helper
 * reports problems in message boxes and writes a logbook entry on success. The current recording
 * mode is read separately from the object state table, not from the controller, so
 * IsManualRecordingOn reflects server state.
 */
using System;
using System.Collections.Generic;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Utilities;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Frontend.OpClient.ObjectStateTable;
using Ixdalin.Vms.Frontend.OpClient.Wcf;
using Ixdalin.Vms.Shared.LogbookWriter;
using Ixdalin.Vms.Shared.WebServices.Contracts.EventsAndStates;
using log4net;
using ObjectRepository.Packages;
using ObjectRepository.Packages.RecordingSettings;
using ObjectRepository.Packages.Vms;

namespace Ixdalin.Vms.Client.OpClient.RecordingService.Imp
{
    class RecordDevice : IRecordingDevice
    {
        static readonly ILog Logger = LogManager.GetLogger(typeof (RecordDevice));
        /// <summary>
        /// Keyed by camera InstanceId and guarded by locking on the dictionary itself. It holds
        /// only the controllers that were actually created.
        /// </summary>
        private readonly Dictionary<InstanceId, IRecordingCtrl> recordingCtrls;
        private readonly ICentralServerManager centralServerManager;
        private readonly ILogbookWriter logbookWriter;
        private readonly IObjectStateTable objectStateTable;

        /// <summary>
        /// centralServerManager and objectStateTable are checked for null and logged as errors.
        /// logbookWriter is stored as given.
        /// </summary>
        internal RecordDevice(ICentralServerManager centralServerManager, IObjectStateTable objectStateTable, ILogbookWriter logbookWriter)
        {
            if (centralServerManager == null)
            {
                Logger.Error("argument centralServerManager is null!");
                throw new ArgumentNullException("centralServerManager");
            }
            if (objectStateTable == null)
            {
                Logger.Error("argument objectStateTable is null!");
                throw new ArgumentNullException("objectStateTable");
            }
            this.centralServerManager = centralServerManager;
            this.objectStateTable = objectStateTable;
            this.logbookWriter = logbookWriter;

            recordingCtrls = new Dictionary<InstanceId, IRecordingCtrl>();
        }

        public bool StartRecording(ICamera c)
        {
            if (c == null)
                return false;

            // Any exception from the chain is logged as a warning and turned into false, including
            // critical ones that the helper rethrows.
            try
            {
                return StartRecordingForCamera(c);
            }
            catch (Exception ex)
            {
                Logger.Warn("RecordDevice.StartRecording failed", ex);
            }
            return false;
        }

        public bool StopRecording(ICamera c)
        {
            if (c == null)
                return false;

            try
            {
                // The helper returns void, so this method returns true whenever no exception
                // escapes. That includes cases where the helper showed an error or the controller
                // returned false.
                StopRecordingForCamera(c);
            }
            catch (Exception ex)
            {
                Logger.Warn("RecordDevice.StopRecording failed", ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// A camera is accepted only if it is a RecordingCameraDataObject, its dual recording
        /// setting is not Off, and its server id is not Guid.Empty. For example, dual recording
        /// switched on with an empty ServerId gives false.
        /// </summary>
        public bool WorksWith(ICamera c)
        {
            var cam = c as RecordingCameraDataObject;
            if (cam != null && cam.EnabledDualRecording != DualRecordingEnum.Off)
            {
                Guid serverId = cam.InstanceId.ServerId;
                if (!serverId.Equals(default(Guid)))
                    return true;
            }

            return false;
        }

        public string GetRecordingModeAsString(ICamera camera)
        {
            switch (GetRecordingMode(camera))
            {
                case RecordingModeValue.Manual:
                    return Resources.IDS_RECMODE_MANUAL;

                case RecordingModeValue.PreEvent:
                    return Resources.IDS_RECMODE_PREEVENT;

                case RecordingModeValue.Alarm:
                    return Resources.IDS_RECMODE_ALARM;

                case RecordingModeValue.Motion:
                    return Resources.IDS_RECMODE_MOTION;

                case RecordingModeValue.Continuous:
                    return Resources.IDS_RECMODE_CONTINOUS;

                case RecordingModeValue.Off:
                    return Resources.IDS_RECMODE_NONE;

                // Any enum value not listed above falls through to the unknown text.
                default:
                    return Resources.IDS_RECMODE_UNKNOWN;
            }

        }


        public bool IsManualRecordingOn(ICamera camera)
        {
            // The answer comes from the state table, not from the recording id held by the
            // camera's controller.
            return GetRecordingMode(camera) == RecordingModeValue.Manual;
        }

        private IObjectStateTable ObjectStateTable
        {
            get { return objectStateTable; }

        }

        private ILogbookWriter LogbookWriter
        {
            get { return logbookWriter; }
        }

        /// <summary>
        /// Scans every state entry for the camera and keeps the last one whose type is
        /// RecordingModeValue and whose name equals the RECORDING_MODE enum name. A null entry
        /// list, or no matching entry, yields Off.
        /// </summary>
        private RecordingModeValue GetRecordingMode(ICamera camera)
        {
            RecordingModeValue ret = RecordingModeValue.Off;

            IEnumerable<StateInfo> stateInfos = ObjectStateTable[camera.InstanceId];
            if (stateInfos == null)
            {
                return ret;
            }

            foreach (var stateInfo in stateInfos)
            {
                if (stateInfo.StateType == typeof(RecordingModeValue))
                {
                    if (stateInfo.StateName == StateEventType.RECORDING_MODE.ToString())
                    {
                        // A string value is parsed case-sensitively by Enum.Parse; for example
                        // "Manual" gives RecordingModeValue.Manual. A string that does not parse
                        // throws ArgumentException, which is swallowed, leaving the earlier result
                        // in place.
                        string stateValueAsString = stateInfo.StateValue as string;
                        if (stateValueAsString != null)
                        {
                            try
                            {
                                ret = (RecordingModeValue)Enum.Parse(typeof(RecordingModeValue), stateValueAsString);
                            }
                            catch (ArgumentException)
                            {
                            }
                        }
                        else if (stateInfo.StateValue is RecordingModeValue)
                        {
                            // A value already boxed as the enum is taken directly, without
                            // parsing.
                            ret = (RecordingModeValue)stateInfo.StateValue;
                        }
                    }
                }
            }
            return ret;

        }

        private bool StartRecordingForCamera(ICamera cam)
        {
            // A camera of any other type is rejected with a message before any controller is
            // created or cached.
            if (!(cam is RecordingCameraDataObject))
            {
                AutoClearMessageBox.ShowOkOnly(Resources.IDS_WRONGCAMEO_SELECTED_MESSAGEBOX);
                return false;
            }
            var recCtrl = GetIRecordingCtrl(cam);
            if (recCtrl == null)
            {
                AutoClearMessageBox.ShowOkOnly(Resources.IDS_RECORDNOTSUPPORTED_MESSAGEBOX);
                return false;
            }

            bool bRet = false;
            try
            {
                // A false result and a non-critical exception both lead to the "recorder not
                // running" message below.
                bRet = recCtrl.StartManualRecording();
            }
            catch (Exception ex)
            {
                Logger.InfoFormat("StartManualRecording failed with {0} - Message: {1}", ex.GetType().Name, ex.Message);
                if (ExceptionHandler.IsCritical(ex))
                {
                    throw;
                }
            }
            if (bRet)
            {
                // The logbook entry names the camera by its server id and camera ID. It is written
                // only after the controller reports success.
                LogbookWriter.StartManualRecording(new CameraItem(cam.InstanceId.ServerId, cam.ID));
                return true;
            }
            AutoClearMessageBox.ShowOkOnly(Resources.IDS_RECORDER_NOTRUNNING_MESSAGEBOX);
            return false;
        }

        private void StopRecordingForCamera(ICamera cam)
        {
            if (!(cam is RecordingCameraDataObject))
            {
                // Unlike the start path, this path uses the plain GuiHost message box rather than
                // AutoClearMessageBox.
                HostApplication.GuiHost.MessageBox.Show(Resources.IDS_WRONGCAMEO_SELECTED_MESSAGEBOX);
                return;
            }
            var recCtrl = GetIRecordingCtrl(cam);
            if (recCtrl == null)
            {
                HostApplication.GuiHost.MessageBox.Show(Resources.IDS_RECORDNOTSUPPORTED_MESSAGEBOX);
                return;
            }

            bool bRet = false;
            try
            {
                bRet = recCtrl.StopManualRecording();
            }
            catch (Exception ex)
            {
                Logger.InfoFormat("StopManualRecording failed with {0} - Message: {1}", ex.GetType().Name, ex.Message);
                if (ExceptionHandler.IsCritical(ex))
                {
                    throw;
                }
            }
            // When the stop fails, no message is shown and no logbook entry is written; the
            // failure appears only in the log.
            if (bRet)
            {
                LogbookWriter.StopManualRecording(new CameraItem(cam.InstanceId.ServerId, cam.ID));
            }
        }

        private IRecordingCtrl GetIRecordingCtrl(ICamera deviceApiCamera)
        {
            if (deviceApiCamera == null)
            {
                throw new ArgumentNullException("deviceApiCamera");
            }
            if (deviceApiCamera.InstanceId == null)
            {
                throw new ArgumentException("deviceApiCamera.InstancedId is null", "deviceApiCamera");
            }

            IRecordingCtrl ret;
            InstanceId instanceId = deviceApiCamera.InstanceId;
            // The lookup and the insert happen under one lock, so concurrent callers create at
            // most one controller per InstanceId.
            lock (recordingCtrls)
            {
                if (!recordingCtrls.TryGetValue(instanceId, out ret))
                {
                    // not found. create now.
                    var dcsClient = centralServerManager.TryGetSingleClient<DeviceControlServiceClient>(instanceId.ServerId);
                    // When no client exists for the server, nothing is cached and null is
                    // returned, so the next call tries again.
                    if (dcsClient != null)
                    {
                        ret = new DcsRecordingCtrl(dcsClient, instanceId);
                        recordingCtrls.Add(deviceApiCamera.InstanceId, ret);
                    }
                    else
                    {
                        Logger.WarnFormat("Could not get DeviceControlServiceClient for ServerId={0}", instanceId.ServerId);
                    }
                }
            }
            return ret;
        }
    }
}
