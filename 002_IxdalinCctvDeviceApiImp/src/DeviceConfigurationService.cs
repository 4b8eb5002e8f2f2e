/*
 * Works out, from the configuration data objects a camera sits under, which recorders, microphone
 * and speaker belong to it. GetRecorders walks the camera's parent chain and lists the recorders
 * it finds, with the primary first where there are two. The recorder lookups pick from that list,
 * and the access-mode overload wraps VRM results with credentials chosen for a permission group.
 * Export cameras and cameras whose recorder is local storage get a CameraAdaptingRecorder built
 * from the camera itself. Microphone and speaker are chosen by the concrete camera and
 * audio-device types, and the injected providers stay fixed after construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Ixdalin.Cctv.DeviceApi.Config;
using Ixdalin.Cctv.DeviceApi.Storage;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.Dibos;
using ObjectRepository.Packages.Dvr;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.Onvif;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.VideoSDK;
using ObjectRepository.Packages.Vms;

namespace Ixdalin.Cctv.DeviceApi.Imp
{
    using System.Net.NetworkInformation;

    /// <summary>
    /// Instances of this class can create instances of <see cref="ICamera"/> and 
    /// <see cref="IRecorder"/> on evaluation of data object instances.
    /// </summary>
    internal class DeviceConfigurationService: IDeviceConfigurationService
    {
        /// <summary>
        /// Only handed back by the EncoderStreamConfiguration property; no other member here reads
        /// it.
        /// </summary>
        private readonly IEncoderStreamConfiguration encoderStreamConfiguration;
        /// <summary>
        /// Consulted by the access-mode GetRecorder only when the caller passes Guid.Empty and the
        /// resolved recorder is a VRM.
        /// </summary>
        private readonly IPermissionGroupProvider permissionGroupProvider;
        /// <summary>
        /// Either the injected provider or, when IsPowerViewerConfiguration holds, one that ignores
        /// the user group; the constructor ensures it is non-null.
        /// </summary>
        private readonly IVrmNetworkCredentialProvider vrmNetworkCredentialProvider;

        /// <summary>
        /// Rejects a null stream configuration or permission provider; broker is used only for the
        /// configuration check and is not stored.
        /// </summary>
        private DeviceConfigurationService(IEncoderStreamConfiguration encoderStreamConfiguration, IPermissionGroupProvider permissionGroupProvider, IVrmNetworkCredentialProvider vrmNetworkCredentialProvider, IObjectBroker broker)
        {
            if (encoderStreamConfiguration == null)
            {
                throw new ArgumentNullException("encoderStreamConfiguration");
            }
            if (permissionGroupProvider == null)
            {
                throw new ArgumentNullException("permissionGroupProvider");
            }

            // The provider is chosen before its null check, so a null vrmNetworkCredentialProvider
            // is accepted when the injected one is discarded and rejected otherwise.
            IVrmNetworkCredentialProvider credentialProvider;
            if (PowerViewerInformationProvider.IsPowerViewerConfiguration(broker))
            {
                // in the POWERVIEWER configuration, it is hard to get to the correct user groups
                // Make it work in PowerViewer only (which uses an account unique per server)
                // This means no ability to login as another user unless there is just one account on the system.
                credentialProvider = new UserIndependentVrmNetworkCredentialProvider();
            }
            else
            {
                credentialProvider = vrmNetworkCredentialProvider;
            }
            this.vrmNetworkCredentialProvider = credentialProvider;
            // Runs after the field is set, but the throw aborts construction, so no instance keeps
            // a null provider.
            if (credentialProvider == null)
            {
                throw new ArgumentNullException("vrmNetworkCredentialProvider");
            }
            this.encoderStreamConfiguration = encoderStreamConfiguration;
            this.permissionGroupProvider = permissionGroupProvider;
        }
        
        /// <summary>
        /// Returns null only when camera is not a CameraDataObject and the gateway path finds
        /// nothing; a CameraDataObject matching no branch gives an empty list. The else-if branches
        /// are tried in order and the first match wins, so an export camera whose parent is a
        /// recorder would take the parent-is-recorder branch.
        /// </summary>
        public IEnumerable<IRecorder> GetRecorders(ICamera camera)
        {
            List<IRecorder> recorders = new List<IRecorder>();

            CameraDataObject cameraData = camera as CameraDataObject;
            if (cameraData == null)
            {
                // Walks camera, then its streaming gateway, then that gateway's parent recorder.
                if (camera is VideoSDKCameraDataObject)
                {
                    VideoSDKCameraDataObject  videoSDKCamera = (VideoSDKCameraDataObject)camera;
                    if (videoSDKCamera.ParentDevice is StreamingGatewayDataObject)
                    {
                        StreamingGatewayDataObject streamingGateway = (StreamingGatewayDataObject)videoSDKCamera.ParentDevice;
                        if (streamingGateway.Parent is IRecorder)
                        {
                            recorders.Add(CreateRecorder(camera, (IRecorder)streamingGateway.Parent));
                        }
                    }
                }
                // Null here means "not a camera type this service handles", which GetRecorder
                // treats as no recorder.
                if (recorders.Count == 0)
                {
                    return null;
                }
            }
            else if (cameraData.Parent is IRecorder)
            {
                // encoders as children of recorders in current VRM config
                // dependent layer
                recorders.Add(CreateRecorder(camera, (IRecorder)cameraData.Parent));
            }
            else if (cameraData.Parent is EncoderDeviceDataObject &&
                ((EncoderDeviceDataObject)cameraData.Parent).Parent is IRecorder)
            {
                // encoders as grandchildren of recorders in old VRM config
                // recursion layer
                recorders.Add(CreateRecorder(camera,
                    (IRecorder)((EncoderDeviceDataObject)cameraData.Parent).Parent));

                // The secondary recorder is added as-is after the primary, without going through
                // CreateRecorder; this two-entry list is what the SecondaryRecorder and Failover2
                // modes filter for SecondaryVrmDataObject.
                ISecondaryVrmChild recorderChild = cameraData.Parent as ISecondaryVrmChild;
                if (recorderChild != null && recorderChild.SecondaryParent != null)
                {
                    recorders.Add(recorderChild.SecondaryParent);
                }
            }
            else if (cameraData.Parent is VcsEncoderDeviceDataObject &&
                ((VcsEncoderDeviceDataObject)(cameraData.Parent)).Parent == null &&
                ((VcsEncoderDeviceDataObject)(cameraData.Parent)).SecondaryParent != null)
            {
                // Reached only when the VCS encoder has no primary parent, so its secondary parent
                // becomes the only recorder.
                recorders.Add(((VcsEncoderDeviceDataObject)(cameraData.Parent)).SecondaryParent);
            }
            else if (cameraData is DiBosExportCameraDataObject)
            {
                // The camera stands in as its own recorder, with a type marking the export kind;
                // its GetFailover returns null.
                recorders.Add(new CameraAdaptingRecorder(camera, RecorderDeviceType.VmsExportFile));
            }
            else if (cameraData is VrmExportCameraDataObject)
            {
                recorders.Add(new CameraAdaptingRecorder(camera, RecorderDeviceType.VrmExportFile));
            }
            else if (cameraData.Parent is EncoderDeviceDataObject &&
                ((EncoderDeviceDataObject)(cameraData.Parent)).Parent is StreamingGatewayDataObject)
            {
                // Goes up three levels, from encoder to streaming gateway to the gateway's parent;
                // if that is not a recorder, nothing is added and the list stays empty.
                IRecorder possibleRecorder =
                    ((StreamingGatewayDataObject)((EncoderDeviceDataObject)(cameraData.Parent)).Parent).Parent as
                    IRecorder;

                if (possibleRecorder != null)
                {
                    // encoders as children of StreamingGateway, which is a child of NVRs
                    recorders.Add(CreateRecorder(camera, possibleRecorder));
                }
            }
            return recorders;
        }
        
        /// <summary>
        /// Takes the first entry of GetRecorders, which is the primary recorder; the coalescing
        /// turns the null result for unhandled camera types into a null result instead of an
        /// exception.
        /// </summary>
        public IRecorder GetRecorder(ICamera camera)
        {
            return (this.GetRecorders(camera) ?? Enumerable.Empty<IRecorder>()).FirstOrDefault();
        }

        private static IRecorder CreateRecorder(ICamera camera)
        {
            return new CameraAdaptingRecorder(camera, RecorderDeviceType.DirectConnect);
        }

        /// <summary>
        /// A local-storage recorder is swapped for a DirectConnect adapter built from the camera;
        /// any other recorder is returned unchanged.
        /// </summary>
        private static IRecorder CreateRecorder(ICamera camera, IRecorder recorder)
        {
            if (recorder is LocalStorageDataObject)
            {
                return CreateRecorder(camera);
            }
            return recorder;
        }

        /// <summary>
        /// Only VideoSdkAudioDevice microphones map to a recorder, through the camera they belong
        /// to; any other microphone, null included, gives null.
        /// </summary>
        IRecorder IDeviceConfigurationService.GetRecorder(IMicrophone microphone)
        {
            if (microphone is VideoSdkAudioDevice)
            {
                return this.GetRecorder(((VideoSdkAudioDevice)microphone).Camera);
            }
            return null;
        }
        
        public IEncoderStreamConfiguration EncoderStreamConfiguration
        {
            get 
            {
                return this.encoderStreamConfiguration;
            }
        }

        /// <inheritdoc/>
        public IMicrophone GetMicrophone(ICamera camera)
        {
            return GetMicrophone(camera, StreamingProtocol.Auto);
        }
        
        /// <inheritdoc/>
        public ISpeaker GetSpeaker(ICamera camera)
        {
            return GetSpeaker(camera, StreamingProtocol.Auto);
        }

        IEnumerable<IStorage> IDeviceConfigurationService.GetStorages(IRecorder rec)
        {
            // A null or non-configurable recorder gets an empty array rather than null, so callers
            // can enumerate without a check.
            IConfigurableRecorder configurableRecorder = rec as IConfigurableRecorder;
            if (configurableRecorder == null)
            {
                return new IStorage[0];
            }
            return configurableRecorder.Storages;
        }

        /// <inheritdoc/>
        public IEnumerable<IEncoder> GetEncoder(IRecorder rec)
        {
            IConfigurableRecorder configurableRecorder = rec as IConfigurableRecorder;
            if (configurableRecorder == null)
            {
                return new IEncoder[0];
            }
            // Cast is lazy, so an entry that is not an IEncoder fails only when the result is
            // enumerated.
            return configurableRecorder.Encoders.Cast<IEncoder>();
        }

        /// <inheritdoc/>
        public IRecorder GetRecorder(ICamera camera, BvipPlaybackMode accessMode)
        {
            // Guid.Empty makes the three-argument overload ask the permission provider for the
            // logged-on user's group when a VRM is found.
            return GetRecorder(camera, accessMode, Guid.Empty);
        }

        /// <inheritdoc/>
        public IRecorder GetRecorder(ICamera camera, BvipPlaybackMode accessMode, Guid permissionGroupId)
        {
            IRecorder rec;
            // PrimaryRecorder (this version's None, Direct and Export) uses the primary recorder.
            // SecondaryRecorder (Failover and EventPlayback) uses the secondary VRM. Failover and
            // Failover2 (the two LocalStorage modes) use the failover of the primary or the
            // secondary recorder. Any other mode gives null.
            switch (accessMode)
            {
                case BvipPlaybackMode.PrimaryRecorder:
                    rec = GetRecorder(camera);
                    break;
                case BvipPlaybackMode.SecondaryRecorder:
                    // Only SecondaryVrmDataObject entries of the full list count, so a camera
                    // whose list holds just a primary gets null.
                    rec = (this.GetRecorders(camera) ?? Enumerable.Empty<IRecorder>()).OfType<SecondaryVrmDataObject>().FirstOrDefault();
                    break;
                case BvipPlaybackMode.Failover:
                    // A CameraAdaptingRecorder primary returns null from GetFailover, so
                    // direct-connect and export cameras give null in this mode.
                    IRecorder recFile = GetRecorder(camera);
                    rec = recFile != null ? recFile.GetFailover() : null;
                    break;
                case BvipPlaybackMode.Failover2:
                    IRecorder recFailover = (this.GetRecorders(camera) ?? Enumerable.Empty<IRecorder>()).OfType<SecondaryVrmDataObject>().FirstOrDefault();
                    rec = recFailover != null ? recFailover.GetFailover() : null;
                    break;
                default:
                    rec = null;
                    break;
            }
            // if it is a vrm update the credentials accordingly
            if (rec is OperatingVrmDataObject || rec is FailoverRecorderWrapper)
            {
                // An empty id means no group was supplied, so the logged-on user's group is looked
                // up; the provider used in the PowerViewer configuration ignores the group anyway.
                if (permissionGroupId == Guid.Empty)
                {
                    permissionGroupId = this.permissionGroupProvider.GetPermissionGroupIdForLoggedOnUser();
                }

                // Credentials are fetched for the VRM itself and attached through a wrapper, so
                // the recorder object is not changed.
                if (rec is OperatingVrmDataObject)
                {
                    NetworkCredential credentials = this.vrmNetworkCredentialProvider.GetVrmNetworkCredentialForUserGroup(rec, permissionGroupId);
                    return new RecorderWrapperWithNewCredentials(rec, credentials);
                }
                FailoverRecorderWrapper failover = rec as FailoverRecorderWrapper;
                if (failover != null)
                {
                    // The lookup uses the wrapped operating recorder, while the returned wrapper
                    // holds the failover recorder with those credentials.
                    NetworkCredential credentials = this.vrmNetworkCredentialProvider.GetVrmNetworkCredentialForUserGroup(failover.OperatingRecorder, permissionGroupId);
                    return new RecorderWrapperWithNewCredentials(rec, credentials);
                }
            }

            return rec;
        }

        /// <inheritdoc/>
        public bool HasRecorder(ICamera camera, BvipPlaybackMode accessMode)
        {
            // Runs the full lookup, including the permission group and credential queries when a
            // VRM is found, only to test for null.
            return this.GetRecorder(camera, accessMode) != null;
        }

        /// <summary>
        /// Always reports Guid.Empty, which GetRecorder would then pass to the credential provider
        /// unchanged after its single lookup.
        /// </summary>
        private class NullPermissionGroupProvider : IPermissionGroupProvider
        {
            public Guid GetPermissionGroupIdForLoggedOnUser()
            {
                return Guid.Empty;
            }
        }
        
        /// <summary>
        /// Returns the recorder's own configured credentials whatever the user group, so no
        /// user-group resolution is needed.
        /// </summary>
        private class UserIndependentVrmNetworkCredentialProvider : IVrmNetworkCredentialProvider
        {
            public NetworkCredential GetVrmNetworkCredentialForUserGroup(IRecorder recorder, Guid userGroupId)
            {
                return recorder.Credentials;
            }
        }

        /// <inheritdoc/>
        public IMicrophone GetMicrophone(ICamera camera, StreamingProtocol streamingProtocol)
        {
            // Checks run in order and the first match wins; anything that is not a
            // CameraDataObject, null included, has no microphone.
            CameraDataObject cameraDataObject = camera as CameraDataObject;
            if (cameraDataObject == null)
            {
                return null;
            }
            // Recorder audio
            if (cameraDataObject.GetType() == typeof(DvrCameraDataObject) &&
                cameraDataObject.AudioDevice != null)
            {
                // The exact-type test leaves subclasses of DvrCameraDataObject to the later
                // checks.
                return new DivarMicrophone((DvrCameraDataObject)cameraDataObject, cameraDataObject.AudioDevice);
            }

            // Needs both a VideoSDK camera and a VideoSDK audio device; the same class serves as
            // the speaker in GetSpeaker.
            if (cameraDataObject.AudioDevice is VideoSDKAudioDataObject &&
                cameraDataObject is VideoSDKCameraDataObject)
            {
                var audioDevice = (VideoSDKAudioDataObject)cameraDataObject.AudioDevice;
                // if no streaming protocol has been passed, use the protocol from the server or app configuration
                if (streamingProtocol == StreamingProtocol.Auto)
                {
                    return new VideoSdkAudioDevice(camera, audioDevice);
                }
                
                return new VideoSdkAudioDevice(camera, audioDevice, streamingProtocol);
            }

            // DiBosCameraDataObject class encapsulates a audio device (instead of holding it directly as standard vms cameras)
            if (cameraDataObject.GetType() == typeof(DiBosCameraDataObject))
            {
                // Also an exact-type test; the microphone is built from the camera alone and
                // reports input number 0 and a DefaultCameraType.
                return new DibosMicrophone((DiBosCameraDataObject)cameraDataObject);
            }
            
            return null;
        }

        /// <inheritdoc/>
        public ISpeaker GetSpeaker(ICamera camera, StreamingProtocol streamingProtocol)
        {
            // Unlike GetMicrophone, this uses an is test, so DvrCameraDataObject and every
            // subclass of it get no speaker.
            CameraDataObject cameraDataObject = camera as CameraDataObject;
            if (cameraDataObject == null)
            {
                return null;
            }
            
            if (!(cameraDataObject is DvrCameraDataObject) &&
                cameraDataObject.AudioDevice is VideoSDKAudioDataObject &&
                cameraDataObject is VideoSDKCameraDataObject)
            {
                var audioDevice = (VideoSDKAudioDataObject)cameraDataObject.AudioDevice;
                // if no streaming protocol has been passed, use the protocol from the server or app configuration
                var speaker = streamingProtocol == StreamingProtocol.Auto
                    ? new VideoSdkAudioDevice(camera, audioDevice)
                    : new VideoSdkAudioDevice(camera, audioDevice, streamingProtocol);

                // A non-empty speaker address on the parent VCS encoder overrides the speaker's
                // network address; a null or empty one leaves the override unset.
                var vcsEncoder = cameraDataObject.Parent as VcsEncoderDeviceDataObject;
                if (vcsEncoder != null && !string.IsNullOrEmpty(vcsEncoder.SpeakerAddress))
                {
                    speaker.NetworkAddressOverride = vcsEncoder.SpeakerAddress;
                }

                return speaker;
            }
            return null;
        }
    }
}
