using System.Reflection;
using ObjectRepository.TypeSystem;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Packages.VideoSDK;

namespace ObjectRepository.Packages.Vcs
{
    /// <summary>
    /// Encoder device
    /// </summary>
    [DataClass(typeof(VcsPackage))]
    public class RedundantVcsEncoderDeviceDataObject : VcsEncoderDeviceDataObject, IRedundantDevice
    {
        #region Constructors
        /// <summary>
        ///     Used by NorTest.
        /// </summary>
        RedundantVcsEncoderDeviceDataObject()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RedundantVcsEncoderDeviceDataObject"/> class.
        /// </summary>
        /// <param name="encoder">The original redundant encoder device object.</param>
        /// <param name="usePrimarySettings">A flag indicating whether cameras use primary device settings.</param>
        public RedundantVcsEncoderDeviceDataObject(VcsEncoderDeviceDataObject encoder, bool usePrimarySettings)
        {
            // PrimaryEncoder must be set first: the overridden properties all forward to it, and
            // CreateCameras passes this object to each redundant camera, so they would otherwise
            // see a null primary.
            PrimaryEncoder = encoder;
            // The display name is copied once at construction, so a later rename of the primary is
            // not reflected here, unlike the forwarded properties below.
            _DisplayName = encoder.DisplayName;
            CreateCameras(encoder, usePrimarySettings);
            CreateAudio(encoder);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Rebuilds Cameras from scratch so each primary camera gets exactly one redundant
        /// counterpart, in the primary's order; an encoder with no cameras leaves the list empty.
        /// </summary>
        private void CreateCameras(VcsEncoderDeviceDataObject encoder, bool usePrimarySettings)
        {
            // create cameras
            Cameras.Clear();
            foreach (VcsCameraDataObject cctvCameraData in encoder.Cameras)
            {
                // Each redundant camera is owned by this device and may follow the primary
                // camera's settings depending on usePrimarySettings.
                var cctvCameraRedundant = RedundantVcsCameraDataObject.InitCreate(cctvCameraData, this, usePrimarySettings);
                Cameras.Add(cctvCameraRedundant);
            }
        }

        /// <summary>
        /// Rebuilds AudioDevices from scratch, one redundant wrapper per primary audio device, in
        /// the same order.
        /// </summary>
        private void CreateAudio(VcsEncoderDeviceDataObject encoder)
        {
            // create audio
            AudioDevices.Clear();
            foreach (AudioDeviceDataObject audioDeviceData in encoder.AudioDevices)
            {
                AudioDevices.Add(new RedundantVcsAudioDataObject(audioDeviceData));
            }
        }
        #endregion

        #region Properties
        /// <summary> Gets or sets the ProgId object. </summary>
        public override string ProgId
        {
            // Reads and writes go straight to the primary, so a change made through either object
            // is visible through both.
            get { return PrimaryEncoder.ProgId; }
            set { PrimaryEncoder.ProgId = value; }
        }

        /// <summary> Gets or sets the Configuration object. </summary>
        public override byte[] Configuration
        {
            get { return PrimaryEncoder.Configuration; }
            set { PrimaryEncoder.Configuration = value; }
        }

        /// <summary> Gets or sets the PrimaryEncoder. </summary>
        [DataMember(Binding.Aggregate)]
        [NotNull]
        public VcsEncoderDeviceDataObject PrimaryEncoder
        {
            // Stored in the data object's own property bag, keyed by this accessor;
            // ChildIsNotReferenced marks the primary as a link rather than an owned child.
            get { return (VcsEncoderDeviceDataObject)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary> Gets or sets the NetworkAddress object. </summary>
        [DataMember]
        public override string NetworkAddress
        {
            // Both devices report the primary's network address; assigning it here moves the
            // primary too.
            get { return PrimaryEncoder.NetworkAddress; }
            set { PrimaryEncoder.NetworkAddress = value; }
        }

        /// <summary> Gets or sets the DeviceType object. </summary>
        public override int DeviceType
        {
            get { return PrimaryEncoder.DeviceType; }
            set { PrimaryEncoder.DeviceType = value; }
        }

        /// <summary> Gets or sets the VsdkDeviceTypeName object. </summary>
        public override string VsdkDeviceTypeName
        {
            get { return PrimaryEncoder.VsdkDeviceTypeName; }
            set { PrimaryEncoder.VsdkDeviceTypeName = value; }
        }

        /// <summary> Gets or sets the CanAuthenticate object. </summary>
        public override AuthenticationState CanAuthenticate
        {
            get { return PrimaryEncoder.CanAuthenticate; }
            set { PrimaryEncoder.CanAuthenticate = value; }
        }

        /// <summary> Gets or sets the Password object. </summary>
        public override string Password
        {
            // The password is held only on the primary, so both devices authenticate with the same
            // credentials.
            get { return PrimaryEncoder.Password; }
            set { PrimaryEncoder.Password = value; }
        }

        /// <summary> Gets or sets the NumEncoderStreams object. </summary>
        public override int NumEncoderStreams
        {
            get { return PrimaryEncoder.NumEncoderStreams; }
            set { PrimaryEncoder.NumEncoderStreams = value; }
        }

        /// <summary> Gets or sets the AssignmentState object. </summary>
        public override AssignmentState AssignmentState
        {
            get { return PrimaryEncoder.AssignmentState; }
            set { PrimaryEncoder.AssignmentState = value; }
        }

        /// <summary> Gets or sets the State object. </summary>
        public override State State
        {
            // State is shared with the primary, so the redundant device cannot be in a different
            // state from it.
            get { return PrimaryEncoder.State; }
            set { PrimaryEncoder.State = value; }
        }

        /// <summary>
        /// Explicit implementation so callers holding only IRedundantDevice can reach the primary
        /// without knowing the encoder type.
        /// </summary>
        DataObject IRedundantDevice.OriginalDevice
        {
            get { return PrimaryEncoder; }
        }
        #endregion
    }
}
