/*
 * Abstract base for recording-setting models that reads recording schedules from the object broker
 * passed to its constructor, ordered by "OrderBy". A caller's id is matched to a schedule after
 * this model's Id is stripped from it. A static helper decides from a camera's encoder and
 * recorder whether that camera's recorder is an excluded type.
 */
using System.Collections.Generic;
using System.Drawing;
using ObjectRepository;
using ObjectRepository.Packages.RecordingSettings;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.Vms;
using Ixdalin.Cctv.DeviceApi.Config;

namespace Ixdalin.Vms.Config
{
    abstract class RecordingSettingModel : SettingModel, IRecordingSettingModel
    {
        protected ObjectBroker Broker;

        public RecordingSettingModel(ObjectBroker broker)
        {
            this.Broker = broker;
        }

        /// <summary>
        /// Determines whether the recorder above the camera's encoder is one of the excluded types
        /// </summary>
        protected static bool IsParentExcluded(CameraDataObject camera, System.Type[] excludedParentTypes)
        {
            var encoder = camera.Parent as IConfigurableEncoder;
            // A camera with no configurable encoder parent, or an encoder with no recorder above
            // it, counts as excluded.
            if (encoder == null)
                return true;

            var parent = encoder.Parent<Ixdalin.Cctv.DeviceApi.IRecorder>();
            if (parent == null)
                return true;

            foreach (var type in excludedParentTypes)
            {
                // Only exact type matches count, so subclasses of an excluded type are not
                // excluded.
                if (parent.GetType() == type)
                    return true;
            }

            return false;

        }

        #region Implementation of IRecordingSettingModel

        public IEnumerable<RecordingScheduleDataObject> Schedules
        {
            get
            {
                // The iterator runs lazily, so the broker is queried again on each enumeration.
                foreach (CoreDataObject schedule in Broker[typeof(RecordingScheduleDataObject)].Sort("OrderBy"))
                {
                    yield return (RecordingScheduleDataObject)schedule;
                }
            }
        }

        Bitmap IRecordingSettingModel.GetRecordingBitmap(RecordingScheduleDataObject schedule)
        {
            return GetRecordingBitmap(schedule);
        }

        RecordingScheduleDataObject IRecordingSettingModel.GetSchedule(string id)
        {
            return GetSchedule(id);
        }

        protected RecordingScheduleDataObject GetSchedule(string id)
        {
            // Every occurrence of Id is removed, so with Id "cam1_" the id "cam1_5" becomes "5"
            // and is compared with each schedule Id's string form.
            string scheduleId = id.Replace(Id, "");

            foreach (RecordingScheduleDataObject schedule in Broker[typeof(RecordingScheduleDataObject)].Sort("OrderBy"))
            {
                if (schedule.Id.ToString() == scheduleId)
                {
                    return schedule;
                }
            }

            return null;
        }

        protected T GetValue<T>(object value)
        {
            try
            {
                // A failed cast returns default(T) instead of throwing, so GetValue<int>("5")
                // gives 0, and so does a null value.
                return (T)value;
            }
            catch
            {
                return default(T);
            }
        }

        #endregion
    }
}
