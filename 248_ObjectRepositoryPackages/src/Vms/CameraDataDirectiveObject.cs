/*
 * Holds twelve camera permission flags as a directive object, for display only, and keeps each
 * flag in the base class's member store under the current accessor method. The public constructor
 * can seed a default set in which everything is allowed except privacy protection. AssignValues
 * overwrites the whole set from any other ICameraPermission, so both objects end up with matching
 * flags.
 */
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.TypeSystem;
using System.Reflection;


namespace ObjectRepository.Packages.Vms
{
    /// <summary>
    /// Camera DataObject used for displaying directives only
    /// </summary>
    [DataClass(typeof(VmsPackage))]
    public class CameraDataDirectiveObject : DirectiveObject, ICameraPermission
    {
        /// <summary>
        /// Parameterless and private, so code outside the class has to go through the bool
        /// constructor to build an instance.
        /// </summary>
        private CameraDataDirectiveObject()
        {            
        }

        public CameraDataDirectiveObject(bool initDefaults)
        {
            // With initDefaults false, no flag is assigned here, so each getter returns whatever
            // the base store gives for a member that was never set.
            if (initDefaults)
            {
                Live = true;
                MetaData = true;
                Playback = true;
                LiveAudio = true;
                PlaybackAudio = true;
                PTZ = true;
                PTZAux = true;
                PTZPresets = true;
                Export = true;
                ManualRecording = true;
                ReferenceImage = true;
                // PrivacyProtection is the only flag the default set leaves false; every other
                // capability starts granted.
                PrivacyProtection = false;
            }
        }

        #region ICameraPermission Members

        [DataMember(StorageMode = StorageMode.Inherit)]
        public bool Playback
        {
            // The (bool) cast needs the stored value to be a bool; any other stored value, or
            // null, makes the getter throw instead of returning false.
            get { return (bool)base[MethodBase.GetCurrentMethod()]; }
            set { base[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember(StorageMode = StorageMode.Inherit)]
        public bool Live
        {
            get { return (bool)base[MethodBase.GetCurrentMethod()]; }
            set { base[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember(StorageMode = StorageMode.Inherit)]
        public bool PlaybackAudio
        {
            get { return (bool)base[MethodBase.GetCurrentMethod()]; }
            set { base[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember(StorageMode = StorageMode.Inherit)]
        public bool LiveAudio
        {
            get { return (bool)base[MethodBase.GetCurrentMethod()]; }
            set { base[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember(StorageMode = StorageMode.Inherit)]
        public bool MetaData
        {
            get { return (bool)base[MethodBase.GetCurrentMethod()]; }
            set { base[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember(StorageMode = StorageMode.Inherit)]
        public bool PTZ
        {
            get { return (bool)base[MethodBase.GetCurrentMethod()]; }
            set { base[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember(StorageMode = StorageMode.Inherit)]
        public bool PTZPresets
        {
            get { return (bool)base[MethodBase.GetCurrentMethod()]; }
            set { base[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember(StorageMode = StorageMode.Inherit)]
        public bool PTZAux
        {
            get { return (bool)base[MethodBase.GetCurrentMethod()]; }
            set { base[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember(StorageMode = StorageMode.Inherit)]
        public bool Export
        {
            get { return (bool)base[MethodBase.GetCurrentMethod()]; }
            set { base[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember(StorageMode = StorageMode.Inherit)]
        public bool ManualRecording
        {
            get { return (bool)base[MethodBase.GetCurrentMethod()]; }
            set { base[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember(StorageMode = StorageMode.Inherit)]
        public bool ReferenceImage
        {
            get { return (bool)base[MethodBase.GetCurrentMethod()]; }
            set { base[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember(StorageMode = StorageMode.Inherit)]
        public bool PrivacyProtection
        {
            get { return (bool)base[MethodBase.GetCurrentMethod()]; }
            set { base[MethodBase.GetCurrentMethod()] = value; }
        }

        #endregion

        /// <summary>
        /// Copies the flags one by one, so later changes to permission do not reach this object. A
        /// null permission throws on the first read, before any flag here has changed.
        /// </summary>
        public void AssignValues(ICameraPermission permission)
        {
            Live = permission.Live;
            MetaData = permission.MetaData;
            Playback = permission.Playback;
            LiveAudio = permission.LiveAudio;
            PlaybackAudio = permission.PlaybackAudio;
            PTZ = permission.PTZ;
            PTZAux = permission.PTZAux;
            PTZPresets = permission.PTZPresets;
            Export = permission.Export;
            ManualRecording = permission.ManualRecording;
            ReferenceImage = permission.ReferenceImage;
            // This is the last of the twelve ICameraPermission flags, so after this line every
            // flag matches permission.
            PrivacyProtection = permission.PrivacyProtection;
        }
    }
}
