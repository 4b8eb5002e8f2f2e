using System;
using System.Collections.Generic;
using System.Drawing;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model;
using Infragistics.Win.UltraWinDataSource;

namespace Ixdalin.Vms.Config.OnvifSetting
{
    /// <summary>
    /// Model for the ONVIF tab page.
    /// </summary>
    class OnvifModel : SettingModel, IListData
    {
        /// <summary>
        /// The column that contains the encoder.
        /// </summary>
        private const string ColEncoder = "Encoder";

        /// <summary>
        /// The column that contains the camera.
        /// </summary>
        private const string ColCamera = "Camera";

        /// <summary>
        /// The column that contains the network address.
        /// </summary>
        private const string ColNetworkAddress = "NetworkAddress";

        /// <summary>
        /// The column that contains the location.
        /// </summary>
        private const string ColLocation = "Location";

        /// <summary>
        /// The column that contains the number.
        /// </summary>
        private const string ColNumber = "Number";

        /// <summary>
        /// The column that contains the audio device.
        /// </summary>
        private const string ColAudioDevice = "AudioDevice";

        /// <summary>
        /// The column that contains the live profile
        /// </summary>
        private const string ColLiveProfile = "LiveProfile";

        // The number of rows.
        private int numberOfRows;

        // The total rows.
        private int totalRows;

        // Indicates whether the data were filtered or not.
        private bool isFiltered;

        // The recording model accessor.
        private readonly RecordingModelAccessor modelAccessor;

        // The camera page selections.
        private readonly CameraPageSelection selection;

        // A list of audio devices this is used to make the combo box unique.
        private readonly List<AudioData> audios = new List<AudioData>();

        /// <summary>
        /// Initializes a new instance of the <see cref="OnvifModel"/> class.
        /// </summary>
        /// <param name="modelAccessor">The model accessor.</param>
        public OnvifModel(RecordingModelAccessor modelAccessor)
        {
            this.modelAccessor = modelAccessor;
            this.selection = CameraPageSelection.Onvif;
        }

        #region implementation of the abstract SettingsModel class

        /// <inheritdoc/>
        public override string Id
        {
            get
            {
                return "onvif";
            }
        }

        /// <inheritdoc/>
        protected override int NumberOfRows()
        {
            return numberOfRows;
        }

        /// <inheritdoc/>
        protected override int TotalRows()
        {
            return totalRows;
        }

        /// <inheritdoc/>
        protected override bool IsFiltered()
        {
            return isFiltered;
        }

        /// <inheritdoc/> 
        protected override void ChangeDataValues(UltraDataRow row, string key, object value)
        {
            // The row Tag must hold the CameraData assigned in AssignCamera; edits are written
            // straight into that object.
            var data = (CameraData)row.Tag;
            switch (key)
            {
                case ColLiveProfile:
                    {
                        var profile = GetValue<OnvifProfileData>(value);
                        data.OnvifLiveProfile = profile;
                        break;
                    }
                case ColNumber:
                    {
                        var number = GetValue<int>(value);
                        data.Number = number;
                        break;
                    }
                case ColCamera:
                    {
                        var cameraName = GetValue<string>(value);
                        data.CameraName = cameraName;
                        break;
                    }
                case ColAudioDevice:
                    {
                        // A value that is not AudioData is stored as an empty AudioData instead of
                        // null.
                        var audioData = GetValue<AudioData>(value) ?? new AudioData();
                        data.Audio = audioData;
                        break;
                    }
            }
        }

        /// <inheritdoc/>
        protected override void LoadPages()
        {
            var cameraTabPageConfig = new TabPageConfig(Id, Resource.Cameras, TabPageType.OnvifCamera, Resource.CameraTable_24, Color.White);
            AddTabPageConfig(cameraTabPageConfig);
        }

        /// <inheritdoc/>
        protected override void LoadGridData(string id)
        {
            // The audio list is rebuilt and sorted on each load so the combo box shows each device
            // once, in a stable order.
            audios.Clear();

            // sort the audio data
            foreach (var audio in modelAccessor.Model.GetAudioData())
            {
                audios.Add(audio);
            }
            audios.Sort(new AudioSortComparer());

            // Binding notifications are suspended during the bulk rebuild and resumed afterwards;
            // an exception in between leaves them suspended.
            dataSource.SuspendBindingNotifications();
            dataSource.Rows.Clear();
            // The total comes from the unfiltered data and the row count from the filtered data;
            // together they give the filtered tab text.
            totalRows = modelAccessor.Model.GetCameraData(selection, false).Count;
            numberOfRows = 0;
            isFiltered = modelAccessor.Model.IsFiltered;
            foreach (var camera in modelAccessor.Model.GetCameraData(selection))
            {
                AssignCamera(dataSource.Rows.Add(false), camera);
                numberOfRows++;
            }
            dataSource.ResumeBindingNotifications();
        }
        #endregion

        /// <summary>
        /// Gets the audio data.
        /// </summary>
        /// <value>The audio data.</value>
        public IEnumerable<AudioData> Audios
        {
            get
            {
                return audios;
            }
        }

        /// <summary>
        /// Assigns the camera data to the row.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="camera">The camera data.</param>
        private void AssignCamera(UltraDataRow row, CameraData camera)
        {
            row.Tag = camera;
            row[ColCamera] = camera.CameraName;
            row[ColEncoder] = camera.Encoder.EncoderName;
            row[ColNetworkAddress] = camera.NetworkAddress;
            // Location is stored as text, while audio and live profile are stored as objects so
            // that edits come back typed in ChangeDataValues.
            row[ColLocation] = camera.Location.ToString();
            row[ColNumber] = camera.Number;
            row[ColAudioDevice] = camera.Audio;
            row[ColLiveProfile] = camera.OnvifLiveProfile;
        }

        /// <summary>
        /// Gets the value and returns null if the value has not the suitable type.
        /// </summary>
        /// <typeparam name="T">The type.</typeparam>
        /// <param name="value">The value.</param>
        /// <returns>The value if it fits the requested type, the default value otherwise.</returns>
        private T GetValue<T>(object value)
        {
            try
            {
                // A failed cast yields the default, which is null for reference types and 0 for
                // Number.
                return (T)value;
            }
            catch
            {
                return default(T);
            }
        }
    }
}
