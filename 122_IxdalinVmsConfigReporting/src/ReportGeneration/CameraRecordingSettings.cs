/*
 * Builds the camera recording settings report, one row of display strings for each camera in the
 * recording data model, read through the current object broker. Generate loads the model once and
 * works out whether any PTZ camera data exists. It then hands each camera to GenerateRow, which
 * fills 14 basic-info cells through GenerateBasicInfo and then 20 recording cells, or 20 empty
 * cells for NVR cameras. Cell order must match ColNames, which also supplies the headers and the
 * keys for ColumnSorters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Ixdalin.Vms.Config.Reporting.Comparers;
using Ixdalin.Vms.Config.Reporting.Resources;
using Ixdalin.Vms.Config.Tools;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Accessor;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model;
using ObjectRepository;

namespace Ixdalin.Vms.Config.Reporting.ReportGeneration
{
    internal class CameraRecordingSettings : IReportGenerator
    {
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "ORR Parameter is checked by constructor")]
        public ReportData Generate(ReportParameters parameters)
        {
            List<IEnumerable<string>> data = new List<IEnumerable<string>>();

            // The cast throws InvalidCastException if the broker is not an ObjectBroker. The model
            // is loaded once and reused for every camera and for the PTZ check.
            RecordingDataModel model = new RecordingDataAccessor(new RecordingDataProvider((ObjectBroker)parameters.CurrentBroker)).GetModel();
            // Computed once for the whole report and passed to every row; IsPtz uses it to hide
            // the PTZ columns of domes on port 9999 when the model holds no PTZ camera data.
            bool allegiantConfigured = model.HasCameraData(CameraPageSelection.Ptz);

            foreach (CameraData camera in model.GetCameraData(CameraPageSelection.All, false))
            {
                // data.Add is passed as a callback, so GenerateRow appends its finished row
                // straight to the report's list, in the order the model returns the cameras.
                GenerateRow(camera, allegiantConfigured, data.Add);
            }
            // The network address, number, PTZ port, PTZ address and storage time columns get
            // custom comparers keyed by header text; all other columns have no entry in
            // ColumnSorters.
            return new ReportData(Resource.CameraRecordingSettingsDialogTitle, data, ColNames, ColumnSorters);
        }

        /// <summary>
        /// Appends the first 14 cells, matching ColNames from the encoder header through the PTZ
        /// address header.
        /// </summary>
        private static void GenerateBasicInfo(CameraData cameraData, bool allegiantConfigured, List<string> row)
        {
            // PTZ port, protocol and address are only read when this is true; otherwise the camera
            // gets three empty cells.
            var ptzIsConfigured = IsPtz(cameraData, allegiantConfigured);

            row.AddRange(new[]
            {
                cameraData.Encoder.EncoderName,
                ReportingHelper.ToString(cameraData.InputNumber),
                cameraData.CameraName,
                ReportingHelper.ToString(cameraData.IsBypassed),
                cameraData.NetworkAddress,
                ReportingHelper.ToString(cameraData.Location),
                cameraData.Encoder.EncoderFamily,
                ReportingHelper.ToString(cameraData.Number),
                cameraData.Comment,
                cameraData.Audio.DisplayName,
                ReportingHelper.ToString(ptzIsConfigured),
                ptzIsConfigured ? TranslatePort(cameraData.PtzSettings.Port) : string.Empty,
                ptzIsConfigured ? cameraData.PtzSettings.Protocol : string.Empty,
                ptzIsConfigured ? ReportingHelper.ToString(cameraData.PtzSettings.PtzAddress) : string.Empty
            });
        }

        /// <summary>
        /// Builds one complete row and passes it to add; the list is presized to ColNames.Length
        /// because every row ends up with exactly that many cells.
        /// </summary>
        private static void GenerateRow(
            CameraData cameraData,
            bool allegiantConfigured,
            Action<IEnumerable<string>> add)
        {
            var row = new List<string>(ColNames.Length);
            GenerateBasicInfo(cameraData, allegiantConfigured, row);

            // NVR cameras get the 20 recording cells as empty strings (DefaultCameraItemNumber),
            // so their rows still line up with all 34 headers.
            if (cameraData.IsNvrCamera())
            {
                row.AddRange(Enumerable.Repeat(string.Empty, DefaultCameraItemNumber));
            }
            else
            {
                bool stream2CodecIsPresent = Stream2CodecIsPresent(cameraData);

                // These flags gate the primary and secondary target, schedule, profile and storage
                // time cells. Storage time cells become empty strings when the matching flag is
                // false, while the target and schedule cells pass the flag on to
                // ReportingHelper.ToString.
                bool primaryTargetSelected = cameraData.IsPrimaryRecordingPossible;
                bool secondaryTargetSelected = cameraData.IsSecondaryRecordingPossible;

                // Gates both the buffered recording cell and the pre-alarm duration; when false,
                // the duration cell is an empty string.
                bool bufferedIsEnabled = cameraData.IsBufferedRecordingEnabled;

                row.AddRange(new[]
                {
                    cameraData.Stream1Codec.DisplayName,
                    cameraData.Stream1Quality.DisplayName,
                    cameraData.ActivePlatformStream1String,
                    stream2CodecIsPresent ? cameraData.Stream2Codec.DisplayName : string.Empty,
                    stream2CodecIsPresent ? cameraData.Stream2Quality.DisplayName : string.Empty,
                    stream2CodecIsPresent ? cameraData.ActivePlatformStream2String : string.Empty,
                    cameraData.LiveStream.DisplayName,
                    ReportingHelper.ToString(cameraData.OnvifLiveProfile),
                    ReportingHelper.ToString(cameraData.IsRoiEnabled),
                    ReportingHelper.ToString(cameraData.PrimaryRecordingTarget, primaryTargetSelected),
                    ReportingHelper.ToString(cameraData.ScheduledSetting, primaryTargetSelected),
                    ReportingHelper.ToString(cameraData.OnvifRecordingProfile, primaryTargetSelected),
                    ReportingHelper.ToString(cameraData.IsBufferedRecording, bufferedIsEnabled),
                    bufferedIsEnabled ? cameraData.MaxPreAlarmDuration : string.Empty,
                    primaryTargetSelected ? CameraData.GetStorageTimeString(cameraData.MinStorageTime, true) : string.Empty,
                    primaryTargetSelected ? CameraData.GetStorageTimeString(cameraData.MaxStorageTime, false) : string.Empty,
                    ReportingHelper.ToString(cameraData.SecondaryRecordingTarget, secondaryTargetSelected),
                    ReportingHelper.ToString(cameraData.ScheduledSettingSecondary, secondaryTargetSelected),
                    secondaryTargetSelected ? CameraData.GetStorageTimeString(cameraData.MinStorageTimeSecondary, true) : string.Empty,
                    secondaryTargetSelected ? CameraData.GetStorageTimeString(cameraData.MaxStorageTimeSecondary, false) : string.Empty
                });
            }
            add(row);
        }

        private static bool Stream2CodecIsPresent(CameraData camera)
        {
            switch (camera.Stream2Codec.Codec)
            {
                case 0xFFFF:
                    return camera.Stream2Codec.NoSecondStream && (camera.Stream1Codec.Codec != 0xFFFF);
                case 0x10002:
                    return camera.Stream1Codec.Codec != 0xFFFF;
                default:
                    return true;
            }
        }

        /// <summary>
        /// A camera that is not a dome is never PTZ. A dome counts as PTZ unless its port is 9999
        /// and the model holds no PTZ camera data. For example, IsDome true, port 9999 and
        /// allegiantConfigured false gives false.
        /// </summary>
        private static bool IsPtz(CameraData camera, bool allegiantConfigured)
        {
            if (camera.PtzSettings.IsDome && camera.PtzSettings.Port == 9999 && !allegiantConfigured)
            {
                return false;
            }
            else
            {
                return camera.PtzSettings.IsDome;
            }
        }

        /// <summary>
        /// Ports are shown one higher through the DomePortCOM format, so port 0 appears as 1. Only
        /// 9999 maps to the fixed DomePortAllegiant text instead.
        /// </summary>
        private static string TranslatePort(int port)
        {
            if (9999 != port)
            {
                return string.Format(Resource.DomePortCOM, port + 1);
            }
            else
            {
                return Resource.DomePortAllegiant;
            }
        }

        /// <summary>
        /// Header texts in the exact order the cells are appended: 14 basic-info columns, then 20
        /// recording columns, 34 in all. Reordering or adding a column here needs the same change
        /// in GenerateBasicInfo or GenerateRow.
        /// </summary>
        private static readonly string[] ColNames = new[]
        {
            Resource.ColNamesCameraRecordingSettingsEncoder,
            Resource.ColNamesCameraRecordingSettingsEncoderChannel,
            Resource.ColNamesCameraRecordingSettingsCamera,
            Resource.ColNamesCameraRecordingSettingsCameraBypassed,
            Resource.ColNamesCameraRecordingSettingsNetworkAddress,
            Resource.ColNamesCameraRecordingSettingsLocation,
            Resource.ColNamesCameraRecordingSettingsDeviceFamily,
            Resource.ColNamesCameraRecordingSettingsNumber,
            Resource.ColNamesCameraRecordingSettingsComment,
            Resource.ColNamesCameraRecordingSettingsAudio,
            Resource.ColNamesCameraRecordingSettingsPTZDome,
            Resource.ColNamesCameraRecordingSettingsPTZPort,
            Resource.ColNamesCameraRecordingSettingsPTZProtocol,
            Resource.ColNamesCameraRecordingSettingsPTZAddress,
            Resource.ColNamesCameraRecordingSettingsStream1Codec,
            Resource.ColNamesCameraRecordingSettingsStream1Quality,
            Resource.ColNamesCameraRecordingSettingsStream1ActivePlatform,
            Resource.ColNamesCameraRecordingSettingsStream2Codec,
            Resource.ColNamesCameraRecordingSettingsStream2Quality,
            Resource.ColNamesCameraRecordingSettingsStream2ActivePlatform,
            Resource.ColNamesCameraRecordingSettingsLiveVideoStream,
            Resource.ColNamesCameraRecordingSettingsLiveProfile,
            Resource.ColNamesCameraRecordingSettingsROI,
            Resource.ColNamesCameraRecordingSettingsPrimaryRecordingTarget,
            Resource.ColNamesCameraRecordingSettingsScheduledSetting,
            Resource.ColNamesCameraRecordingSettingsRecordingProfile,
            Resource.ColNamesCameraRecordingSettingsANR,
            Resource.ColNamesCameraRecordingSettingsMaxPreAlarmDuration,
            Resource.ColNamesCameraRecordingSettingsMinStorageTime,
            Resource.ColNamesCameraRecordingSettingsMaxStorageTime,
            Resource.ColNamesCameraRecordingSettingsSecondaryRecordingTarget,
            Resource.ColNamesCameraRecordingSettingsScheduledSettingSecondary,
            Resource.ColNamesCameraRecordingSettingsMinStorageTimeSecondary,
            Resource.ColNamesCameraRecordingSettingsMaxStorageTimeSecondary
        };

        /// <summary>
        /// Keyed by header text, so each key must equal an entry in ColNames. Two equal resource
        /// strings would make the collection initializer throw during type initialization.
        /// </summary>
        private static readonly IDictionary<string, IComparer> ColumnSorters = new Dictionary<string, IComparer>()
        {
            {Resource.ColNamesCameraRecordingSettingsNetworkAddress, new NetworkaddressComparer()},
            {Resource.ColNamesCameraRecordingSettingsNumber, NumericStringComparer.Instance},
            {Resource.ColNamesCameraRecordingSettingsPTZPort, NumericStringComparer.Instance},
            {Resource.ColNamesCameraRecordingSettingsPTZAddress, NumericStringComparer.Instance},
            {Resource.ColNamesCameraRecordingSettingsMinStorageTime, NumericStringComparer.Instance},
            {Resource.ColNamesCameraRecordingSettingsMaxStorageTime, NumericStringComparer.Instance},
            {Resource.ColNamesCameraRecordingSettingsMinStorageTimeSecondary, NumericStringComparer.Instance},
            {Resource.ColNamesCameraRecordingSettingsMaxStorageTimeSecondary, NumericStringComparer.Instance}
        };

        /// <summary>
        /// Counts the columns after the PTZ address header: 34 - 13 - 1 = 20, the number of
        /// recording cells. It must stay declared after ColNames, because static fields initialize
        /// in textual order and ColNames would otherwise still be null here.
        /// </summary>
        private static readonly int DefaultCameraItemNumber = ColNames.Length -
                                                              Array.IndexOf(
                                                                  ColNames,
                                                                  Resource.ColNamesCameraRecordingSettingsPTZAddress)
                                                               - 1;
    }
}
