using System.Collections.Generic;
using System.Drawing;
using ObjectRepository.Packages.RecordingSettings;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model;

namespace Ixdalin.Vms.Config
{
    /// <summary>
    /// Setting model that also exposes recording schedules.
    /// </summary>
    internal interface IRecordingSettingModel : ISettingModel
    {
        IEnumerable<RecordingScheduleDataObject> Schedules { get; }

        /// <summary>
        /// Returns the id if a recording schedule is selected, otherwise
        /// returns string.Empty
        /// </summary>
        string Id { get; }
        /// <summary>
        /// Looks up a schedule by id; GetRecordingBitmap gives the image shown for a schedule.
        /// </summary>
        RecordingScheduleDataObject GetSchedule(string id);
        Bitmap GetRecordingBitmap(RecordingScheduleDataObject schedule);
    }
}
