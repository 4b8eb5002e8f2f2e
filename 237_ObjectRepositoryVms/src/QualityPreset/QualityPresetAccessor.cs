/*
 * Builds QualityPresetList collections of the presets an encoder's cameras need. Per-camera
 * default (Stream1), live (Stream2) and optional Stream3 presets are registered under the camera's
 * input number. Recording presets are then added from scheduled primary and secondary plans whose
 * chip family matches the encoder. Presets are deduplicated by quality Guid: an existing entry is
 * reused instead of creating a new QualityPreset, and SetPresetAttributes copies the encoding
 * values from the quality object. The primary pass must run before the secondary pass, because the
 * streams it records are used to skip secondary presets on the same streams. Last, one preset with
 * bitrate optimization other than Off gives every preset an AveragingPeriod of 86400 seconds.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.DeviceApi.Config;
using ObjectRepository.Packages.RecordingSettings;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Vms.Recording;
using ObjectRepository.Packages;

namespace ObjectRepository.Vms.QualityPreset
{
    public class QualityPresetAccessor : IQualityPresetAccessor
    {
        private ObjectBroker broker;
        public QualityPresetAccessor(ObjectBroker broker)
        {
            this.broker = broker;
        }

        public IQualityPresetList GetPresets(IConfigurableEncoder encoder)
        {
            QualityPresetList presetList = new QualityPresetList();
            // Cameras that are not RecordingCameraDataObject contribute nothing.
            foreach (CameraDataObject camera in encoder.Cameras)
            {
                RecordingCameraDataObject camDto = camera as RecordingCameraDataObject;
                if (camDto == null)
                {
                    continue;
                }
                // This check sits inside the loop, so an encoder that is not an
                // EncoderDeviceDataObject skips every camera. The result is then an empty list.
                EncoderDeviceDataObject encoderDto = encoder as EncoderDeviceDataObject;
                if (encoderDto == null)
                {
                    continue;
                }
                // The input number is the key under which the per-camera stream presets are
                // registered.
                var cc = ((ICamera)camera).InputNumber;
                // Stream 3 is only added when configured; the live and default helpers run their
                // own checks.
                if (camDto.Stream3Quality != null)
                {
                    AddStream3Preset(presetList, cc, camDto);
                }
                AddLivePreset(presetList, cc, camDto);
                AddDefaultPreset(presetList, cc, camDto);
                AddRecordingPresets(presetList, encoderDto, camDto);
            }
            // A single preset with optimization other than Off is enough to set all of them.
            // Example: presets with Off, Off and another mode all get 86400 seconds, a full day;
            // if all are Off, every preset gets 0.
            var averagingPeriod = 0;
            foreach(var preset in presetList)
            {
                if(preset.BitrateOptimization != BitrateOptimizationEnum.Off)
                {
                    averagingPeriod = 86400;
                    break;
                }
            }
            // This runs only after the whole list is built, so presets from every camera get the
            // same value.
            foreach(var preset in presetList)
            {
                preset.AveragingPeriod = averagingPeriod;
            }
            return presetList;
        }

        /// <summary>
        /// Builds the presets for one camera and one stream number instead of the whole encoder.
        /// </summary>
        public IQualityPresetList GetPresets(IConfigurableEncoder encoder,
            IVcsCameraData cameraData, int stream)
        {
            var presetList = new QualityPresetList();
            // Single throws InvalidOperationException unless exactly one camera has the matching
            // id.
            var camera = encoder.Cameras.Single(x => x.ID == cameraData.DataObjectId);
            var camDto = camera as RecordingCameraDataObject;
            // Returns null rather than an empty list here, unlike the all-cameras overload, which
            // skips such cameras.
            if (camDto == null) {
                return null;
            }
            EncoderDeviceDataObject encoderDto = encoder as EncoderDeviceDataObject;
            if (encoderDto == null)
            {
                return null;
            }
            // Streams 1 and 4 use the default (Stream1) quality, 2 the live quality and 3 the
            // Stream3 quality. Any other number adds no stream preset.
            switch (stream)
            {
                case 1:
                case 4:
                    AddDefaultPreset(presetList, camera.InputNumber, camDto);
                    break;
                case 2:
                    AddLivePreset(presetList, camera.InputNumber, camDto);
                    break;
                case 3:
                    if (camDto.Stream3Quality != null) {
                        AddStream3Preset(presetList, camera.InputNumber, camDto);
                    }
                    break;
            }
            // Recording presets are included only for streams 1 and 2.
            if (stream == 1 || stream == 2)
            {
                AddRecordingPresets(presetList, encoderDto, camDto);
            }
			
            // Same rule as the all-cameras overload, but evaluated only over this reduced list.
            var averagingPeriod = 0;
            foreach (var preset in presetList)
            {
                if (preset.BitrateOptimization != BitrateOptimizationEnum.Off)
                {
                    averagingPeriod = 86400;
                    break;
                }
            }
            foreach(var preset in presetList)
            {
                preset.AveragingPeriod = averagingPeriod;
            }
            return presetList;
        }

        /// <summary>
        /// Two passes run in order. The primary plans update primaryRecordingStream and
        /// primaryAlarmRecordingStream by ref; both start as None, and after the loop they hold the
        /// streams of the last plan that set them. The secondary pass reads those values to skip
        /// presets on streams already used by primary recording.
        /// </summary>
        public void AddRecordingPresets(QualityPresetList presetList, EncoderDeviceDataObject encoderDo,
            RecordingCameraDataObject recordingDto)
        {
            EncoderStreamEnum primaryRecordingStream = EncoderStreamEnum.None, primaryAlarmRecordingStream = EncoderStreamEnum.None;
            EncoderPlatformEnum platform = encoderDo.EncoderPlatform;

            if (recordingDto.ScheduledRecordingSet != null)
            {
                foreach (VcsRecordingPlanDataObject setting in recordingDto.ScheduledRecordingSet.Settings)
                {
                    // Plans for an incompatible chip family, or with recording not On, are
                    // ignored.
                    if (!FamilyEquals(encoderDo.EncoderFamily, setting.DeviceFamily)
                        || setting.Recording != ObjectRepository.Packages.RecordingSettings.RecordingEnum.On)
                    {
                        continue;
                    }
                    SetPrimaryRecordingPreset(setting, platform, recordingDto.ActivePlatform, presetList,
                        ref primaryRecordingStream, ref primaryAlarmRecordingStream);
                }
            }

            if (recordingDto.SecondaryScheduledRecordingSet != null)
            {
                foreach (VcsRecordingPlanDataObject setting in recordingDto.SecondaryScheduledRecordingSet.Settings)
                {
                    if (!FamilyEquals(encoderDo.EncoderFamily, setting.DeviceFamily)
                        || setting.Recording != ObjectRepository.Packages.RecordingSettings.RecordingEnum.On)
                    {
                        continue;
                    }
                    SetSecondaryRecordingPreset(setting, platform, recordingDto.ActivePlatform, presetList,
                        primaryRecordingStream, primaryAlarmRecordingStream);
                }
            }
        }

        /// <summary>
        /// A predefined quality of type None means stream 3 is off for this camera, so nothing is
        /// added.
        /// </summary>
        private void AddStream3Preset(QualityPresetList presetList, int cameraIndex,
            RecordingCameraDataObject recordingDto)
        {
            RecordingQualityDataObject qualityDto = recordingDto.Stream3Quality;
            var predef = qualityDto as RecordingQualityPredefinedDataObject;
            if (predef != null && predef.QualityType == DefaultRecordingQuality.None)
            {
                return;
            }
            // The code treats an index of 0 as "no preset with this Guid yet". In that case a new
            // preset is created; otherwise the camera is linked to the existing entry.
            var index = presetList.GetRecordingPresetIndex(qualityDto.Id);
            if (index == 0)
            {
                var preset = new QualityPreset(qualityDto.AliasDisplayName, qualityDto.Id);
                SetPresetAttributes(preset, qualityDto);
                presetList.AddStream3(cameraIndex, preset);
            }
            else
            {
                presetList.AddStream3(cameraIndex, index);
            }
        }

        /// <summary>
        /// Same pattern as AddStream3Preset, but for the Stream2 quality and the live slot.
        /// </summary>
        private void AddLivePreset(QualityPresetList presetList, int cameraIndex,
            RecordingCameraDataObject recordingDto)
        {
            RecordingQualityDataObject qualityDto = recordingDto.Stream2Quality;
            var predef = qualityDto as RecordingQualityPredefinedDataObject;
            if (predef != null && predef.QualityType == DefaultRecordingQuality.None)
            {
                return;
            }
            var index = presetList.GetRecordingPresetIndex(qualityDto.Id);
            if (index == 0)
            {
                var preset = new QualityPreset(qualityDto.AliasDisplayName, qualityDto.Id);
                SetPresetAttributes(preset, qualityDto);
                presetList.AddLive(cameraIndex, preset);
            }
            else
            {
                presetList.AddLive(cameraIndex, index);
            }
        }

        /// <summary>
        /// Uses the Stream1 quality. A null quality only writes a debug message, and there is no
        /// None check as the live and Stream3 helpers have.
        /// </summary>
        private void AddDefaultPreset(QualityPresetList presetList, int cameraIndex,
            RecordingCameraDataObject recordingDto)
        {
            RecordingQualityDataObject qualityDto = recordingDto.Stream1Quality;
            if (qualityDto == null) {
                Debug.WriteLine("cannot find default quality");
                return;
            }
            var index = presetList.GetRecordingPresetIndex(qualityDto.Id);
            if (index == 0)
            {
                var preset = new QualityPreset(qualityDto.AliasDisplayName, qualityDto.Id);
                SetPresetAttributes(preset, qualityDto);
                presetList.AddDefault(cameraIndex, preset);
            }
            else
            {
                presetList.AddDefault(cameraIndex, index);
            }
        }

        /// <summary>
        /// Adds presets for a secondary plan only when its stream is not already used by primary
        /// normal or alarm recording.
        /// </summary>
        private void SetSecondaryRecordingPreset(VcsRecordingPlanDataObject settingsDto, EncoderPlatformEnum platform,
            Func<EncoderStreamEnum, EncoderPlatformEnum> activePlatform, QualityPresetList presetList,
            EncoderStreamEnum primaryRecordingStream, EncoderStreamEnum primaryAlarmRecordingStream)
        {
            if (settingsDto.Recording != ObjectRepository.Packages.RecordingSettings.RecordingEnum.On)
            {
                return;
            }

            var secRecordingProxyDto = settingsDto.RecordingQualityProxy;
            var secRecordingStream = MapStream(settingsDto.RecordingStream);
            // Example: if primary records on Primary, a secondary plan on stream Two maps to
            // Secondary and is added. One on Default maps to Primary and is skipped.
            if (secRecordingProxyDto != null && secRecordingStream != primaryRecordingStream 
                && secRecordingStream != primaryAlarmRecordingStream)
            {
                // The proxy resolves the concrete quality from the encoder platform, the stream,
                // and the camera's active platform for that stream.
                var quality = secRecordingProxyDto.GetQuality(platform, secRecordingStream,
                    activePlatform(secRecordingStream));
                // Recording presets are deduplicated by Guid and are not tied to a camera input
                // number.
                var preset = presetList.GetRecordingPreset(quality.Id);
                if (preset == null)
                {
                    preset = new QualityPreset(quality.AliasDisplayName, quality.Id);
                    SetPresetAttributes(preset, quality);
                    presetList.Add(preset);
                }
            }

            // Alarm recording is checked independently of normal recording, with the same stream
            // exclusion.
            if (settingsDto.AlarmRecording == ObjectRepository.Packages.RecordingSettings.RecordingEnum.On)
            {
                var secRecordingProxyDtoAlarm = settingsDto.AlarmRecordingQualityProxy;
                var secRecordingStreamAlarm = MapStream(settingsDto.AlarmRecordingStream);
                if (secRecordingProxyDtoAlarm != null && secRecordingStreamAlarm != primaryRecordingStream 
                    && secRecordingStreamAlarm != primaryAlarmRecordingStream)
                {
                    var quality = secRecordingProxyDtoAlarm.GetQuality(platform, secRecordingStreamAlarm,
                        activePlatform(secRecordingStreamAlarm));
                    var preset = presetList.GetRecordingPreset(quality.Id);
                    if (preset == null)
                    {
                        preset = new QualityPreset(quality.AliasDisplayName, quality.Id);
                        SetPresetAttributes(preset, quality);
                        presetList.Add(preset);
                    }
                }
            }
        }

        /// <summary>
        /// Records the streams used by primary normal and alarm recording through the ref
        /// parameters, and adds a preset for each quality that is not yet in the list.
        /// </summary>
        private void SetPrimaryRecordingPreset(VcsRecordingPlanDataObject settingsDto, EncoderPlatformEnum platform,
            Func<EncoderStreamEnum, EncoderPlatformEnum> activePlatform, QualityPresetList presetList, 
            ref EncoderStreamEnum primaryRecordingStream, ref EncoderStreamEnum primaryAlarmRecordingStream)
        {
            if (settingsDto.Recording != ObjectRepository.Packages.RecordingSettings.RecordingEnum.On)
            {
                return;
            }
            
            var primaryProxyDto = settingsDto.RecordingQualityProxy;
            // The stream is stored even when the proxy is null, so it still excludes secondary
            // presets on that stream.
            primaryRecordingStream = MapStream(settingsDto.RecordingStream);
            if (primaryProxyDto != null)
            {
                var quality = primaryProxyDto.GetQuality(platform, primaryRecordingStream,
                    activePlatform(primaryRecordingStream));
                var preset = presetList.GetRecordingPreset(quality.Id);
                if (preset == null)
                {
                    preset = new QualityPreset(quality.AliasDisplayName, quality.Id);
                    SetPresetAttributes(preset, quality);
                    presetList.Add(preset);
                }
            }
            
            var primaryProxyDtoAlarm = settingsDto.AlarmRecordingQualityProxy;
            // When alarm recording is off, primaryAlarmRecordingStream keeps its earlier value:
            // None or a stream from a previous plan.
            if (settingsDto.AlarmRecording == ObjectRepository.Packages.RecordingSettings.RecordingEnum.On)
            {
                primaryAlarmRecordingStream = MapStream(settingsDto.AlarmRecordingStream);
                if (primaryProxyDtoAlarm != null)
                {
                    var quality = primaryProxyDtoAlarm.GetQuality(platform, primaryAlarmRecordingStream,
                        activePlatform(primaryAlarmRecordingStream));
                    var preset = presetList.GetRecordingPreset(quality.Id);
                    if (preset == null)
                    {
                        preset = new QualityPreset(quality.AliasDisplayName, quality.Id);
                        SetPresetAttributes(preset, quality);
                        presetList.Add(preset);
                    }
                }
            }
        }

        /// <summary>
        /// One and Default both map to Primary, and Two maps to Secondary. Any other value throws
        /// NotImplementedException, which propagates out of GetPresets.
        /// </summary>
        private static EncoderStreamEnum MapStream(RecordingStreamEnum streamEnum)
        {
            switch (streamEnum)
            {
                case RecordingStreamEnum.One:
                case RecordingStreamEnum.Default:
                    return EncoderStreamEnum.Primary;
                case RecordingStreamEnum.Two:
                    return EncoderStreamEnum.Secondary;
            }
            throw new NotImplementedException("cannot map " + streamEnum);
        }

        /// <summary>
        /// Families match when they are equal, or when both belong to the group CsMidnight,
        /// CsMidnightN, CsIvaOrHe. For example, CsMidnightN and CsIvaOrHe match, but two different
        /// families outside the group do not.
        /// </summary>
        private bool FamilyEquals(ChipSet deviceFamily1, ChipSet deviceFamily2)
        {
            if (deviceFamily1 == deviceFamily2)
            {
                return true;
            }
            switch (deviceFamily1)
            {
                case ChipSet.CsMidnight:
                case ChipSet.CsMidnightN:
                case ChipSet.CsIvaOrHe:
                    if (deviceFamily2 == ChipSet.CsMidnight || deviceFamily2 == ChipSet.CsMidnightN || deviceFamily2 == ChipSet.CsIvaOrHe)
                        return true;
                    break;
            }
            return false;
        }

        /// <summary>
        /// Copies encoding settings from the quality object onto the preset and throws
        /// ArgumentNullException if either argument is null.
        /// </summary>
        private void SetPresetAttributes(QualityPreset preset, RecordingQualityDataObject quality)
        {
            if (preset == null)
            {
                throw new ArgumentNullException("preset");
            }
            if (quality == null)
            {
                throw new ArgumentNullException("quality");
            }
            preset.BandwidthAvg = quality.Bitrate;
            preset.BandwidthMax = quality.MaxBitrate;
            preset.EncodingInterval = quality.EncodingInterval;
            preset.BitrateOptimization = quality.BitrateOptimization;
            // Without manual settings, the I-frame distance is fixed at 10.
            if (quality.UseManualIFrameDistanceSettings)
            {
                preset.IFrameDistance = quality.IFrameDistance;
            }
            else
            {
                preset.IFrameDistance = 10;
            }
            // Manual frame-quality values are stored plus one, for example a manual quality of 4
            // gives a quantizer of 5. Without manual settings the quantizer is 0.
            if (quality.UseManualFrameQualitySettings)
            {
              preset.IFrameQuantizer = quality.IFrameQuality + 1;
            }
            else
            {
                preset.IFrameQuantizer = 0;
            }
            if (quality.UseManualPFrameQualitySettings)
            {
                preset.PFrameQuantizer = quality.PFrameQuality + 1;
            }
            else
            {
                preset.PFrameQuantizer = 0;
            }
            preset.Resolution = quality.RcppCif;
            // Every caller shown passes a newly created preset, so these TrySet calls succeed
            // there. The exception is reached only when an already-set preset is given a different
            // value.
            if (!preset.TrySetCabac(quality.H264Cabac))
            {
                throw new InconsistentCodecException("cannot set cabac=" + quality.H264Cabac
                                                     + " because it is already set to a different value");
            }
            if (!preset.TrySetDeblocking(quality.H264Deblocking))
            {
                throw new InconsistentCodecException("cannot set deblocking=" + quality.H264Deblocking
                    + " because it is already set to a different value");
            }
            preset.GopStructure = quality.Gop;
        }
    }
}
