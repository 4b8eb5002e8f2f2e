/*
 * Mutable holder for one camera's recording settings under one schedule: the schedule, stream
 * quality Guids, live stream choice and primary and secondary recording modes. Primary and
 * Secondary are created in the constructor and have private setters, so they are never null and
 * cannot be replaced.
 */
using Ixdalin.Cctv.DeviceApi;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Vms;

namespace ObjectRepository.Vms.Recording
{
    internal class RecordingSettingsData : IRecordingSettingsData
    {
        public RecordingSettingsData() 
        {
            Primary = new RecordingModeData();
            Secondary = new RecordingModeData();
        }
        /// <summary>
        /// VcsCameraData keys its recordings by Schedule.DataObjectId, so this must be set before
        /// the object is passed to that constructor.
        /// </summary>
        public IRecordingScheduleData Schedule { get; set; }
        public System.Guid Stream1Quality { get; set; }
        public System.Guid Stream2Quality { get; set; }
        public System.Guid DefaultRecordingQuality { get; set; }
        public RecordingModeData Primary { get; private set; }
        public RecordingModeData Secondary { get; private set; }
        public ObjectRepository.Packages.RecordingSettings.LiveStreamEnum LiveStream { get; set; }
        public bool UseStream1 { get; set; }
    }
}
