using Ixdalin.Cctv.DeviceApi;
using ICamera = Ixdalin.Cctv.DeviceApi.ICamera;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Shared.Alarms.AlarmInterfaces;
using log4net;
using ObjectRepository;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Vms;
using System;
using System.Linq;

namespace Ixdalin.Vms.Server.AnalogMonitorGroup
{
    /// <summary>
    /// Maps alarm notifications onto the per-AMG alarm queues held in the shared AmgList; it keeps
    /// no alarm state itself.
    /// </summary>
    public class AmgAlarmController
    {
        private AmgList Amgs;

        private readonly ICameraDataProvider cameraDataProvider;

        private ILog logger;

        /// <summary>
        /// Only reached through the internal constructor, so the logger is always set before any
        /// alarm is processed.
        /// </summary>
        private AmgAlarmController()
        {
            logger = LogManager.GetLogger(GetType());
        }

        internal AmgAlarmController(AmgList amglist, ICameraDataProvider cameraDataProvider) 
            : this()
        {
            Amgs = amglist;
            this.cameraDataProvider = cameraDataProvider;
        }


        // All pending alarms will be added to the AmgList at the Server (where persistent AMG assignments are stored)
        internal void ProcessAlarmNotification(IAlarm alarm)
        {
            logger.DebugFormat("ProcessAlarmNotification: title {0}, time in UTC!!!! {1}, state {2}",
                alarm.AlarmSettingItem.Title,
                alarm.TriggeringEvent.TimeUtc,
                alarm.State.ToString()
            );

            // Any state other than Closed adds or refreshes the alarm; Closed removes it from
            // every AMG it was mapped to.
            if (alarm.State != AlarmState.Closed)
            {

                //get cams from alarm
                foreach (AmgRow amgRow in alarm.AlarmSettingItem.AmgRows)
                {
                    // This priority becomes AmgAlarmRow.Priority, the first sort key in each AMG
                    // queue.
                    int yyyyxxx = alarm.AlarmSettingItem.Priority;
                    DateTime calarmutc = alarm.TriggeringEvent.TimeUtc;

                    bool showOsdAlarmTitle = alarm.AlarmSettingItem.AlarmTitleAsOsd;
                    bool showOsdAlarmTime = alarm.AlarmSettingItem.AlarmTimeAsOsd;
                    bool showAlarmDateAsOsd = alarm.AlarmSettingItem.AlarmDateAsOsd;
                    bool showAlarmCameraNameAsOsd = alarm.AlarmSettingItem.AlarmCameraNameAsOsd;
                    bool showAlarmCameraNrAsOsdbool = alarm.AlarmSettingItem.AlarmCameraNrAsOsd;
                    bool showAlarmOsdInfoOnlyOnFirstMonitor = alarm.AlarmSettingItem.OsdOnlyOnFirstMonitor;

                    // Map subset of alarm properties from interface to a simple list for the server module.
                    AmgAlarmRow alarmRow = new AmgAlarmRow(alarm.Id,
                                                    alarm.AlarmSettingItem.Title,
                                                    yyyyxxx,
                                                    calarmutc,
                                                    amgRow.Amg.ColumnCount,
                                                    showOsdAlarmTitle,
                                                    showOsdAlarmTime,
                                                    showAlarmDateAsOsd,
                                                    showAlarmCameraNameAsOsd,
                                                    showAlarmCameraNrAsOsdbool,
                                                    showAlarmOsdInfoOnlyOnFirstMonitor
                                                    );

                    // The 'vertical' panes (stacked monitors) are represented by the XXX of Yyyyxxx (Yyyy = alarm row in RCP+ table) ("priority of the alarm")
                    // The 'horizontal' panes (side by side monitors) are represented by columns

                    for (int i = 0; i < amgRow.Amg.ColumnCount; i++)
                    {
                        // A missing monitor leaves its node null, so that column shows no alarm
                        // camera, and the remaining columns are still filled.
                        AnalogMonitorDataObject monitor = amgRow.GetMonitorAtColumn(i);

                        // it is obvious that this must never occur in a validly configured system, but best practice is
                        // to do some diagnostics hereafter instead of hard crashing, so that the system as a whole stays running...
                        if (monitor == null)
                        {
                            logger.Warn(
                                $"AlarmSettingItem with Id={alarm.AlarmSettingItem.Id} for alarm '{alarm.DisplayName}' (triggering event: {alarm.TriggeringEvent.EventTypeIdString}, device: '{alarm.TriggeringEvent.Device?.Name}'): " +
                                $"amgRow.GetMonitorAtColumn({i}) returns null for AmgRow with Id={amgRow.DataObjectId}, referring to AMG '{amgRow.Amg.DisplayName}' with {amgRow.Amg.ColumnCount} columns.");
                            continue;
                        }

                        ICamera camera = monitor.Camera;
                        // the getter and setter for the camera of an AnalogMonitorDataObject are overridden with special implementations!
                        // They are compatible with the camera getter/setter of the CameraMonitorDataObject's base class CctvDataObject.
                        if (camera != null)
                        {
                            logger.DebugFormat("ProcessAlarmNotification: AlarmCam {0} for column {1} (zerobased) for Alarm {2}", camera.ID, i, alarm.AlarmSettingItem.Title);

                            AmgAlarmNode node = new AmgAlarmNode();
                            // Guid.Empty is passed as the second argument for every alarm camera.
                            node.AlarmCam = cameraDataProvider.GetCameraData(camera, Guid.Empty);
                            // May be null, meaning no monitor-specific panoramic preset applies.
                            node.AlarmCameraPanoramicPosition = GetPanoramicCameraPosition(camera, monitor.PanoramicCameraPresetNumber);
                            alarmRow.SetNode(node, i);
                        }
                    }
                    // Added even when no column got a node; a repeated notification for the same
                    // alarm id is rejected by the list as a duplicate.
                    AddAlarm(amgRow.Amg.Id, alarmRow);

                }
            }
            else
            {
                // So the alarm is closed
                // Close this alarm in all loaded Amgs. This is optional, but if not the layout with alarms as shown in Configurationclient wont match
                // Basically the alarms are closed as soon as the operator acknowledges them in the Client.
                foreach (AmgRow amgRow in alarm.AlarmSettingItem.AmgRows)
                {
                    // Removal is by alarm id per AMG, so an alarm that was never added there is
                    // simply not found.
                    RemoveAlarm(amgRow.Amg.Id, alarm.Id);
                }

            }
        }


        public void AddAlarm(Guid amgId, AmgAlarmRow item)
        {
            Amgs.AddAlarm(amgId, item);
        }

        public void RemoveAlarm(Guid amgId, Guid alarmId)
        {
            Amgs.RemoveAlarm(amgId, alarmId);
        }

        /// <summary>
        /// Gets the appropriate immersive/panoramic camera preset for the preset number specified on the alarm.
        /// </summary>
        private IDewarperState GetPanoramicCameraPosition(ICamera vcsCamera, int monitorPanoramicCameraPresetNumber)
        {
            if (monitorPanoramicCameraPresetNumber == 0)
            {
                // this is intended; the monitor configuration specifies that the camera preset position determination
                // shall use the preset for the alarm or the regular layout, not a special preset on the monitor...
                return null;
            }

            CameraDataObject vmsCamera = vcsCamera as CameraDataObject;
            if (vmsCamera != null)
            {
                // If several positions share the number, the first one wins.
                PredefinedPositionDataObject presetPos = vmsCamera.PredefinedPositions.FirstOrDefault(
                                                                                                    (p) => p.PosNr == monitorPanoramicCameraPresetNumber);
                if (presetPos != null)
                {
                    return presetPos.DewarperState;
                }
            }
            return null;
        }
    } // class AmgAlarmController
} // namespace Ixdalin.Vms.Server.AnalogMonitorGroup
