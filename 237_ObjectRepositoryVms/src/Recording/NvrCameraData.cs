/*
 * Camera data for an NVR setup. Recording always uses stream 1, while the live stream is chosen at
 * read time from the camera's recording schedules through the injected schedule manager.
 */
using System.Collections.Generic;
using Ixdalin.Vms.Shared.ScheduleManagerService;

namespace ObjectRepository.Vms.Recording
{
    internal class NvrCameraData : VcsCameraData, INvrCameraData
    {
        private readonly IScheduleMgr scheduleManager;

        public NvrCameraData(System.Guid dataObjectId,
            IScheduleMgr scheduleMgr,
            string displayName, 
            Packages.Vms.IVideoStream[] streamSettings,
            IList<RecordingSettingsData> recordings,
            bool isBypassed)
            : base(dataObjectId, displayName, streamSettings, recordings, isBypassed, false)
        {
            scheduleManager = scheduleMgr;
        }

        public int RecordingStreamNumber
        {
            get { return 1; }
        }

        /// <summary>
        /// Gets the live stream number.
        /// </summary>
        /// <returns>1 if a recording using stream 1 is currently scheduled, otherwise 2.</returns>
        public override int LiveStreamNumber
        {
            get
            {
                // Returns on the first recording that uses stream 1 and whose schedule is active
                // now (UTC). With no recordings, or none active, live falls back to stream 2. A
                // schedule is looked up for every recording, including those not using stream 1.
                foreach (RecordingSettingsData recording in Recordings.Values)
                {
                    ISchedule schedule = scheduleManager.GetRecordingSchedule(recording.Schedule.DataObjectId);
                    if (recording.UseStream1 &&
                        schedule.IsActive(System.DateTime.UtcNow) > 0)
                    {
                        return 1;
                    }
                }

                return 2;
            }
        }

    }
}
