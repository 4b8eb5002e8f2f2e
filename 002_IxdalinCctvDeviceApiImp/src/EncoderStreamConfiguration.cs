using System;
using ObjectRepository;
using ObjectRepository.Packages.Onvif;
using ObjectRepository.Packages.RecordingSettings;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.Vms;
using Ixdalin.Vms.Shared.ScheduleManagerService;
using Ixdalin.Vms.Shared.UserService;
using Ixdalin.Vms.Shared.ScheduleManager;

namespace Ixdalin.Cctv.DeviceApi.Imp
{
    /// <summary>
    /// provides configuration information for the encoder streams
    /// </summary>
    public class EncoderStreamConfiguration : IEncoderStreamConfiguration
    {
	    private readonly IObjectBroker broker;
        private readonly IWorkstationProfileProvider workstationProfileProvider;
        private readonly IScheduleMgr scheduleMgr;

        /// <summary>
        /// Used when the chosen live stream is outside 0 to 2, for example -1 from auto resolution.
        /// </summary>
        private const string InvalidLiveEncoderNumberFmt = "Obtained value {0} as default live encoder number, allowed are only 0, 1, or 2." ;
        private const int ENCODER_STREAM_ONE = 1;
        private const int ENCODER_STREAM_TWO = 2;

        /// <summary>
        /// constructor, takes a broker as argument
        /// </summary>
        public EncoderStreamConfiguration(IObjectBroker broker, IWorkstationProfileProvider workstationProvider, IScheduleMgr scheduleMgr)
        {
	        this.broker = broker;
            this.workstationProfileProvider = workstationProvider;
            this.scheduleMgr = scheduleMgr;
        }


        /// <summary>
        /// Constructor without UI processes.
        /// </summary>
        public EncoderStreamConfiguration(IObjectBroker broker, IScheduleMgr scheduleMgr)
            : this(broker, null, scheduleMgr)
        {
        }

        /// <summary>
        /// Constructor, used for loading cameras in Canvas with the default schedule manager.
        /// </summary>
        public EncoderStreamConfiguration(IObjectBroker broker)
            : this(broker, null, ScheduleMgr.Instance)
        {
           
        }
        
        /// <summary>
        /// Constructor
        /// </summary>
        public EncoderStreamConfiguration(IObjectBroker broker, IWorkstationProfileProvider workstationProvider)
            : this(broker, workstationProvider, ScheduleMgr.Instance)
        {

        }

        /// <summary>
        /// returns the encoder number to be used for the pre alarm stream
        /// </summary>
        public int PreAlarmEncoderNumber(ICamera camera)
        {
            int streamNumber = GetDefaultEncoderNumberForLive(camera).StreamNumber;
            // Auto resolution gives stream -1 from the live selector, so pre-alarm throws in that
            // case.
            if (streamNumber < 0 || streamNumber > 2)
            {
                throw new InvalidOperationException(string.Format(InvalidLiveEncoderNumberFmt, streamNumber));
            }
            return streamNumber;
        }
        
        /// <summary>
        /// returns the encoder number to be used for the workstation live stream
        /// </summary>
        public StreamSelector WorkstationLiveEncoderNumber(ICamera camera)
        {
            return GetDefaultEncoderNumberForLive(camera);
        }

        /// <summary>
        /// returns the encoder number to be used for any live usage
        /// </summary>
        public int LiveEncoderNumber(ICamera camera)
        {
            return GetConfiguredEncoderNumberForLive(camera);
        }

        /// <summary>
        /// returns the live profile to be used
        /// </summary>
        public string LiveProfile(ICamera camera)
        {
            return GetDefaultProfileForLive(camera);
        }

        /// <summary>
        /// returns whether to use multicast instead of RTSP for the live stream
        /// </summary>
        public bool IsMulticast(ICamera camera)
        {
            // Only cameras with the ONVIF proxy ProgId are allowed. Such a camera that is not an
            // OnvifCameraDataObject, or has no gateway channel, counts as multicast.
            if (camera.ProgId != "GCA.ONVIF.DeviceProxy")
            {
                throw new InvalidOperationException(
                    "IsMulticast only makes sense with ONVIF devices (i.e. OnvifCameraDataObject).");
            }

            var onvifCamera = camera as OnvifCameraDataObject;
            return onvifCamera == null || onvifCamera.StreamingGatewayChannel == null ||
                   onvifCamera.StreamingGatewayChannel.IsMulticast;
        }

        public bool HasLiveProfile(ICamera camera)
        {
            return camera.ProgId == "GCA.ONVIF.DeviceProxy";
        }
        
        /// <summary>
        /// returns the encoder number of the normal encoder, as configured for recording
        /// </summary>
        public int NormalEncoderNumber(ICamera camera)
        {
            return GetDefaultEncoderNumberForRecording();
        }
        
        /// <summary>
        /// returns the encoder number of the motion encoder, as configured for recording
        /// </summary>
        public int MotionEncoderNumber(ICamera camera)
        {
            return GetDefaultEncoderNumberForRecording();
        }

        /// <summary>
        /// returns the encoder number of the alarm encoder, as configured for recording
        /// </summary>
        public int AlarmEncoderNumber(ICamera camera)
        {
            return GetDefaultEncoderNumberForRecording();
        }

        /// <summary>
        /// The configuration holds no privacy protected stream for a camera, so there is none.
        /// </summary>
        public int? GetPrivacyProtectedStream(ICamera camera)
        {
            return null;
        }

        /// <summary>
        /// Checks workstation profile overrides camera\recording settings.
        /// If overriding is set, checks the profiles' Use Transcoded flag.
        /// If workstation is null or not overridden, this method returns false.
        /// </summary>
        /// <returns>True if transcoded should be used. When false, the architecture should use the recording encoder.</returns>
        public bool IsTranscodedConfigured()
        {
            return this.WorkstationOverridesCameraAndRecording() &&
                   this.workstationProfileProvider.LocalWorkstation.IsTranscoded;
        }

        /// <summary>
        /// Returns the default encoder number for recording
        /// </summary>
        /// <returns>The encoder stream</returns>
        private static int GetDefaultEncoderNumberForRecording()
        {
            return ENCODER_STREAM_ONE;
        }

        /// <summary>
        /// Decides which stream on the device should be the default for the workstation live view
        /// </summary>
        /// <returns>The encoder stream</returns>
        private StreamSelector GetDefaultEncoderNumberForLive(ICamera camera)
        {
            int streamNumber;
            int configuredLiveStream = GetConfiguredEncoderNumberForLive(camera);
            bool useAutoResolution = false;

            // if the workstation configuration overrides the camera setting, take the streamnr from the profile
            if (this.WorkstationOverridesCameraAndRecording())
            {
                streamNumber = this.workstationProfileProvider.LocalWorkstation.LiveStream;
            }
            else
            {
                streamNumber = configuredLiveStream;
            }

            
            if (camera.NumberOfLiveStreams == 1)
            {
                streamNumber = ENCODER_STREAM_ONE;
            }
            else if (streamNumber == 1000)
            {
                streamNumber = -1;
                useAutoResolution = true;

                if (AllLiveStreamsHaveSameResolution(camera))
                {
                    streamNumber = configuredLiveStream;
                    useAutoResolution = false;
                }
            }
            else if (streamNumber > camera.NumberOfLiveStreams)
            {
                streamNumber = ENCODER_STREAM_ONE;
            }

            // The NVR rule runs last and overrides even auto resolution; useAutoResolution stays
            // as it was set. For example, auto mode with differing resolutions keeps
            // useAutoResolution true, so an empty selector is returned whatever the NVR gives.
            if (IsNvrCamera(camera))
            {
                if (this.IsUseStreamOneFlagOnCameraSet((VcsCameraDataObject)camera))
                {
                    streamNumber = ENCODER_STREAM_ONE;
                }
                else
                {
                    // dependent on the number of encoder streams
                    streamNumber =
                        ((VcsCameraDataObject)camera).Encoder.NumEncoderStreams > 1
                            ? ENCODER_STREAM_TWO
                            : ENCODER_STREAM_ONE;
                }
            }

            if(useAutoResolution == false)
                return new StreamSelector(streamNumber);   

            return new StreamSelector();
        }


        private string GetDefaultProfileForLive(ICamera camera)
        {
            if (camera.ProgId == "GCA.ONVIF.DeviceProxy")
            {
                var onvifCamera = camera as OnvifCameraDataObject;
                if (onvifCamera != null)
                {
                    return onvifCamera.LiveProfile;
                }
            }
            
            return string.Empty;
        }


        private static bool IsNvrCamera(ICamera camera)
        {
            VcsCameraDataObject vcsCamera = camera as VcsCameraDataObject;
            if (vcsCamera != null)
            {
                if (vcsCamera.Parent is VcsEncoderDeviceDataObject)
                {
                    IRecorder recorder = ((VcsEncoderDeviceDataObject)(vcsCamera.Parent)).Parent as IRecorder;
                    if (recorder != null)
                    {
                        return recorder.Type.RecorderDeviceType == RecorderDeviceType.Nvr;
                    }
                }
            }
            return false;
        }

        private int GetConfiguredEncoderNumberForLive(ICamera camera)
        {
            CameraDataObject cameraDataObject = camera as CameraDataObject;
            if(cameraDataObject == null)
            {
                return ENCODER_STREAM_ONE;
            }

            switch (cameraDataObject.LiveStream)
            {
                case LiveStreamEnum.Stream1:
                    return ENCODER_STREAM_ONE;
                case LiveStreamEnum.Stream2:
                    return ENCODER_STREAM_TWO;
                default:
                    return ENCODER_STREAM_ONE;
            }
        }

        private bool WorkstationOverridesCameraAndRecording()
        {
            // Without a profile provider (the non-UI constructors) the camera setting is never
            // overridden.
            return this.workstationProfileProvider != null &&
                   this.workstationProfileProvider.LocalWorkstation.OverrideStreamConfiguration;
        }

        private bool IsUseStreamOneFlagOnCameraSet(VcsCameraDataObject camera)
        {
            foreach (var setting in camera.RecordingSettings)
            {
                // Stream one is forced when any recording setting with the predefined "First"
                // pre-event quality has a schedule active right now (UTC).
                if(UseStreamOneIsSelected(setting) && ScheduleIsActive(setting))
                {
                    return true;
                }
            }
            return false;
        }

        private static bool UseStreamOneIsSelected(RecordingSettingsDataItem recordingSettingItem)
        {
            return recordingSettingItem.PreeventQuality is RecordingQualityPredefinedDataObject &&
                   ((RecordingQualityPredefinedDataObject)recordingSettingItem.PreeventQuality).QualityType ==
                     DefaultRecordingQuality.Stream1;
        }

        private bool ScheduleIsActive(RecordingSettingsDataItem recordingSettingItem)
        {
            // With no schedule manager, no schedule counts as active.
            if (this.scheduleMgr == null)
            {
                return false;
            }
            return this.scheduleMgr.GetRecordingSchedule(recordingSettingItem.Schedule.Id).IsActive(DateTime.UtcNow) > 0;
        }

        /// <summary>
        /// Method to check profiles resolution is same or not.
        /// </summary>
        private static bool AllLiveStreamsHaveSameResolution(ICamera camera)
        {
            int highResStreamNum = 0;
            int lowResStreamNum = 0;
            var vcsCamera = camera as VcsCameraDataObject;
            int maxRes = Int32.MaxValue;
            int minRes = 0;
            int unknownProfiles = 0;

            for (int i = 1; i <= camera.NumberOfLiveStreams; i++)
            {
                if (vcsCamera != null)
                {
                    var videoStreamSetting = vcsCamera.VideoStreamSettings(i);

                    if (videoStreamSetting != null && videoStreamSetting.Profile != VcsVideoCodecProfileNew.VcsCodecNone)
                    {
                        var resolution = videoStreamSetting.Resolution();
                        
                        if(resolution != null && (!resolution.IsUnknown))
                        {
                            // The pixel count is compared. With ties, the later stream wins both
                            // the maximum and the minimum.
                            int res = resolution.Horizontal*resolution.Vertical;
                        
                            if (res >= minRes)
                            {
                                minRes = res;
                                highResStreamNum = i;
                            }
                            
                            if (res <= maxRes)
                            {
                                maxRes = res;
                                lowResStreamNum = i;
                            }
                        }
                        // In case the camera is off, i.e. the profiles are unknown
                        else
                        {
                            // An unknown profile forces this stream to be the lowest, and
                            // unknownProfiles alone already decides the result.
                            maxRes = 0;
                            lowResStreamNum = i;
                            unknownProfiles++;
                        }
                    }
                }
            }

            // when resolution of both profiles is same or one or more profiles are unknown
            // Return: Use configured stream number.
            if (highResStreamNum == lowResStreamNum || unknownProfiles > 0)
            {
                return true;
            }

            // Return: Continue auto mode.
            return false;
        }
    }
}
