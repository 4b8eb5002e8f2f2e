using System;
using System.Linq;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model;
using log4net;
using ObjectRepository;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Nrv;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.RecordingSettings;
using ObjectRepository.Packages.Schedules;
using ObjectRepository.Vms;
using ObjectRepository.Packages.Vms;
using CameraDataObject = ObjectRepository.Packages.Vms.CameraDataObject;
using Infragistics.Win.UltraWinDataSource;

namespace Ixdalin.Vms.Config
{
    /// <summary>
    /// Represents the ModelClass for NVR recording settings.
    /// </summary>
    internal class NvrRecordingSettingModel : RecordingSettingModel
    {
        #region Fields

        /// <summary>
        /// Cameras whose parent is one of these types belong to recorder setups that this page does
        /// not handle, so LoadGridData leaves them out of the grid.
        /// </summary>
        private static readonly Type[] excludedParentTypes = new[]
        {
            typeof(VrmDataObject),
            typeof(LocalStorageDataObject),
            typeof(VidosNvrDataObject),
            typeof(LiveOnlyStructureDataObject)
        };
        /// <summary>
        /// Holds only the cameras actually shown for the last loaded tab page. Skipped cameras are
        /// not counted, so the value can be lower than the schedule's number of recording settings.
        /// </summary>
        private int numberOfRows;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets the id of the recording settings.
        /// </summary>
        public override string Id
        {
            get { return "nvr"; }
        }

        #endregion Properties

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="NvrRecordingSettingModel" /> class.
        /// </summary>
        /// <param name="broker">The object broker.</param>
        public NvrRecordingSettingModel(ObjectBroker broker)
            : base(broker)
        {
        }
        #endregion Constructor

        #region Methods

        /// <summary>
        /// Checks availability of the data.
        /// </summary>
        /// <param name="selection">Selection can be NVR, VRM, Encoder or Local storage.</param>
        /// <returns>True, if data is availble.</returns>
        protected override bool DataAvailable(CameraPageSelection selection)
        {
            if (base.DataAvailable(selection))
            {
                return true;
            }

            // The base check can fail when only NVRs have data. In that case the NVR page is still
            // offered if at least one NVR has at least one encoder.
            if (selection == CameraPageSelection.NVR &&
                Broker[typeof(NVRDataObject)].Cast<NVRDataObject>().Any(nvr => nvr.Encoders.Count > 0))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Loads the pages.
        /// </summary>
        protected override void LoadPages()
        {
            foreach (RecordingScheduleDataObject schedule in Schedules)
            {
                // The tab page id is the model id followed by the schedule id, for example "nvr3"
                // for schedule 3. LoadGridData later uses this id to look up both the page and its
                // schedule.
                AddTabPageConfig(new TabPageConfig(Id + schedule.Id.ToString(), schedule.DisplayName, TabPageType.NvrRecording, GetRecordingBitmap(schedule), schedule.DisplayColor));
            }
        }

        /// <summary>
        /// Gets the number of rows in the grid for the tab page.
        /// </summary>
        /// <returns>Number of rows.</returns>
        protected override int NumberOfRows()
        {
            return numberOfRows;
        }

        /// <summary>
        /// The total number of rows.
        /// </summary>
        /// <returns>The total number of rows.</returns>
        protected override int TotalRows()
        {
            return numberOfRows;
        }

        /// <summary>
        /// The NVR grid is never filtered, so TotalRows and NumberOfRows always report the same
        /// count.
        /// </summary>
        protected override bool IsFiltered()
        {
            return false;
        }

        /// <summary>
        /// Changes datavalues.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        protected override void ChangeDataValues(UltraDataRow row, string key, object value)
        {
        }

        /// <summary>
        /// Loads the grid data.
        /// </summary>
        /// <param name="id">The id of the tab page.</param>
        protected override void LoadGridData(string id)
        {
            TabPageConfig tabPageConfig = FindTabPageConfig(id);
            if (tabPageConfig == null)
            {
                throw new InvalidOperationException("tabPage is null");
            }

            // Binding notifications stay suspended while the grid is rebuilt, so the grid is not
            // refreshed once per added row. If anything below throws, the resume call is never
            // reached and notifications stay suspended.
            tabPageConfig.DataSource.SuspendBindingNotifications();
            tabPageConfig.DataSource.Rows.Clear();
            // The count is reset together with the rows, so it reflects only the rows added for
            // this page.
            numberOfRows = 0;

            // Rows are sorted by camera display name, which gives a stable order each time the
            // grid is loaded.
            foreach (RecordingSettingsDataItem recordingsetting in GetSchedule(id).RecordingSettings.OrderBy(x => x.Camera.DisplayName))
            {
                var camera = recordingsetting.Camera;
                var encoder = recordingsetting.Camera.Encoder;
                // Redundant cameras and cameras under excluded parents are skipped entirely and
                // are not counted.
                if (!(camera is IRedundantDevice) && !IsParentExcluded(camera, excludedParentTypes))
                {
                    numberOfRows++;
                    UltraDataRow row = tabPageConfig.DataSource.Rows.Add(false);
                    // The tag links the grid row back to its recording setting, so the row can
                    // later be traced to its source item.
                    row.Tag = recordingsetting;
                    row["CameraName"] = camera.DisplayName;
                    row["Encoder"] = encoder.DisplayName;
                    // This cast succeeds only when the camera is a CameraDataObject; any other
                    // ICamera throws InvalidCastException.
                    row["Location"] = ObjectRepositoryAccess.GetLogicalTreeLocation((CameraDataObject)camera);
                    row["NormalQuality"] = recordingsetting.NormalQuality;
                    row["NormalAudioEnabled"] = recordingsetting.NormalAudioEnabled;
                    row["MotionQuality"] = recordingsetting.MotionQuality;
                    row["MotionAudioEnabled"] = recordingsetting.MotionAudioEnabled;
                    row["MotionPrealarmTime"] = recordingsetting.MotionPrealarmTime;
                    row["MotionPostalarmTime"] = recordingsetting.MotionPostalarmTime;
                    row["AlarmQuality"] = recordingsetting.AlarmQuality;
                    row["AlarmAudioEnabled"] = recordingsetting.AlarmAudioEnabled;
                    row["AlarmPrealarmTime"] = recordingsetting.AlarmPrealarmTime;
                    row["AlarmPostalarmTime"] = recordingsetting.AlarmPostalarmTime;
                    row["PreeventQuality"] = recordingsetting.PreeventQuality;
                    row["PreeventAudioEnabled"] = recordingsetting.PreeventAudioEnabled;
                    row["Networkaddress"] = encoder.NetworkAddress;

                }
            }

            tabPageConfig.DataSource.ResumeBindingNotifications();
        }


        #endregion Methods
    }
}
