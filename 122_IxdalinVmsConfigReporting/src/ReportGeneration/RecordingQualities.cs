/*
 * Builds a report of recording qualities, one row per distinct quality object. Generate builds a
 * recording model from the current broker and walks the camera entries for the reporting NVR page.
 * For NVR cameras it gathers qualities from each recording settings item of the camera object; for
 * the other entries (encoders) it resolves each encoder quality id through its proxy for the
 * camera's platform and stream. Every candidate goes through CheckAndGenerateQualityRow. That
 * method shares one set of quality ids across the whole run, so a quality used by several cameras
 * appears once, and it appends its row through rows.Add.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixdalin.Vms.Config.Reporting.Comparers;
using Ixdalin.Vms.Config.Reporting.Resources;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Accessor;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.RecordingSettings;
using ObjectRepository.Packages.Core;

namespace Ixdalin.Vms.Config.Reporting.ReportGeneration
{
    internal class RecordingQualities : IReportGenerator
    {
        public ReportData Generate(ReportParameters parameters)
        {
            List<IEnumerable<string>> rows = new List<IEnumerable<string>>();
            // Holds the ids of qualities already written. Duplicates are dropped, so the first
            // camera that references a quality decides where its row appears.
            HashSet<Guid> generatedQualityIds = new HashSet<Guid>();
            // The cast requires CurrentBroker to be the concrete ObjectBroker type; any other
            // broker implementation makes this line throw InvalidCastException.
            var recordingDataAccessor = new RecordingDataAccessor(new RecordingDataProvider((ObjectBroker)parameters.CurrentBroker));

            var recordingdata = recordingDataAccessor.GetModel();

            foreach (var cameraData in recordingdata.GetCameraData(Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model.CameraPageSelection.ReportingNvr))
            {
                if (cameraData.IsNvrCamera())
                {
                    var cameraDataObject = parameters.CurrentBroker.GetObjectById<RecordingCameraDataObject>(cameraData.DataObjectId);
                    // Entries whose broker object is missing, or that implement IRedundantDevice,
                    // contribute no rows.
                    if (cameraDataObject == null || cameraDataObject is IRedundantDevice)
                    {
                        continue;
                    }

                    foreach (RecordingSettingsDataItem recordingSettingsDataItem in cameraDataObject.RecordingSettings)
                    {
                        foreach (var recordingQuality in recordingSettingsDataItem.AllQualitiesNvr)
                        {
                            var predefinedQuality = recordingQuality as RecordingQualityPredefinedDataObject;
                            // The as-cast leaves non-predefined qualities null, and those are
                            // always reported. A predefined quality is reported unless its
                            // QualityType is Alarm.
                            if (predefinedQuality == null || predefinedQuality.QualityType != DefaultRecordingQuality.Alarm)
                            {
                                CheckAndGenerateQualityRow(recordingQuality, generatedQualityIds, rows.Add);
                            }
                        }
                    }
                }
                else
                {
                    //Encoder
                    foreach (Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model.QualityId qualityId in recordingdata.GetEncoderQualities(cameraData, cameraData.ScheduledSetting, cameraData.ScheduledSettingSecondary))
                    {
                        RecordingQualityProxyDataObject proxy = parameters.CurrentBroker.GetObjectById<RecordingQualityProxyDataObject>(qualityId.DataObjectId);
                        // Resolves the concrete quality from the proxy using the encoder's
                        // platform id, the stream number cast to EncoderStreamEnum, and the
                        // platform active on that stream. A null result is ignored by
                        // CheckAndGenerateQualityRow.
                        RecordingQualityDataObject quality = proxy.GetQuality(cameraData.Encoder.EncoderPlatformId, (EncoderStreamEnum)qualityId.Stream, cameraData.ActivePlatform((EncoderStreamEnum)qualityId.Stream));
                        // A stream 2 quality is skipped when the camera's second-stream quality is
                        // not modifiable and refers to the same data object as this quality id.
                        if (qualityId.Stream == 2 
                            && cameraData.Stream2Quality != null  
                            && !cameraData.Stream2Quality.Modifiable 
                            && cameraData.Stream2Quality.Quality.DataObjectId == (qualityId.DataObjectId))
                        {
                            continue;
                        }
                        CheckAndGenerateQualityRow(quality, generatedQualityIds, rows.Add);
                    }
                }
            }

            return new ReportData(Resource.RecordingQualitiesDialogTitle, rows, ColNames, ColumnSorters);
        }

        /// <summary>
        /// Adds at most one row per quality id. The add parameter is the caller's list append, so
        /// this method never holds the row list itself.
        /// </summary>
        private static void CheckAndGenerateQualityRow(RecordingQualityDataObject quality, HashSet<Guid> generatedQualityIds, Action<IEnumerable<string>> add)
        {
            // Null qualities and ids already in the set return without producing a row.
            if (quality == null || generatedQualityIds.Contains(quality.Id))
            {
                return;
            }

            // The id is recorded before the row is built, so any later call for the same quality
            // returns early.
            generatedQualityIds.Add(quality.Id);
            // The group name, platform and stream cells are filled only when the quality has a
            // proxy that is a group; otherwise they stay empty.
            var isGroup = quality.QualityProxy != null && quality.QualityProxy.IsGroup;
            // Cells follow ColNames order, 17 in total. The I-frame distance cell is blank unless
            // manual I-frame distance is used. The two automatic columns show the negation of the
            // manual flags, so a quality with manual P-frame settings shows false for automatic
            // P-frame quality.
            add(new[]
            {
                quality.AliasDisplayName,
                isGroup ? quality.GroupName : string.Empty,
                isGroup ? EncoderPlatformNameProvider.PlatformName(quality.Platform) : string.Empty,
                isGroup ? EncoderPlatformNameProvider.StreamName(quality.Stream) : string.Empty,
                SdResolutionItem.GetResolutionDescription(quality.CIF),
                ReportingHelper.ToString(quality.EncodingInterval),
                ReportingHelper.ToString(quality.Bitrate),
                ReportingHelper.ToString(quality.MaxBitrate),
                quality.UseManualIFrameDistanceSettings ? ReportingHelper.ToString(quality.IFrameDistance) : string.Empty,
                ReportingHelper.ToString(!quality.UseManualFrameQualitySettings),
                ReportingHelper.ToString(quality.IFrameQuality),
                ReportingHelper.ToString(!quality.UseManualPFrameQualitySettings),
                ReportingHelper.ToString(quality.PFrameQuality),
                ReportingHelper.ToString(quality.H264Deblocking),
                ReportingHelper.ToString(quality.H264Cabac),
                ReportingHelper.ToString(quality.Gop),
                BitrateOptimizationNameProvider.GetDisplayName(quality.BitrateOptimization)
            });
        }

        private static readonly string[] ColNames = new string[]
            {
               Resource.ColNamesRecordingQualitiesName,
               Resource.ColNamesRecordingQualitiesGroupName,
               Resource.ColNamesRecordingQualitiesPlatform,
               Resource.ColNamesRecordingQualitiesStream,
               Resource.ColNamesRecordingQualitiesSDVideoResolution,
               Resource.ColNamesRecordingQualitiesSDImageEncodingInterval,
               Resource.ColNamesRecordingQualitiesBitrate,
               Resource.ColNamesRecordingQualitiesMaxBitrate,
               Resource.ColNamesRecordingQualitiesIFrameDistance,
               Resource.ColNamesRecordingQualitiesAutomaticIFrameQualitySettings,
               Resource.ColNamesRecordingQualitiesIFrameQuality,
               Resource.ColNamesRecordingQualitiesAutomaticPFrameQualitySettings,
               Resource.ColNamesRecordingQualitiesPFrameQuality,
               Resource.ColNamesRecordingQualitiesDeblockingFilter,
               Resource.ColNamesRecordingQualitiesCABAC,
               Resource.ColNamesRecordingQualitiesGOPStructure,
               Resource.ColNamesRecordingQualitiesBitRateOptimization
            };

        /// <summary>
        /// Only the encoding interval, bitrate, max bitrate, I-frame distance and frame quality
        /// columns sort numerically. The keys must be the same resource strings used in ColNames.
        /// </summary>
        private static readonly IDictionary<string, IComparer> ColumnSorters = new Dictionary<string, IComparer>
            {
               { Resource.ColNamesRecordingQualitiesSDImageEncodingInterval, NumericStringComparer.Instance },
               { Resource.ColNamesRecordingQualitiesBitrate, NumericStringComparer.Instance },
               { Resource.ColNamesRecordingQualitiesMaxBitrate, NumericStringComparer.Instance },
               { Resource.ColNamesRecordingQualitiesIFrameDistance, NumericStringComparer.Instance },
               { Resource.ColNamesRecordingQualitiesIFrameQuality, NumericStringComparer.Instance },
               { Resource.ColNamesRecordingQualitiesPFrameQuality, NumericStringComparer.Instance }
            };
    }
}
