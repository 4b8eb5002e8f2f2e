using System.Reflection;
using Ixdalin.Vms.Core;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.UserManagement
{
    /// <summary>
    /// Registers this class with the user management package so its DataMember properties are
    /// stored as a user group's settings.
    /// </summary>
    [DataClass(typeof(UserManagementPackage))]
    public class UserGroupDirectiveObject : DirectiveObject
    {
        #region Methods

        /// <summary>
        /// Sets the default for every setting a new group starts with. Every property should be
        /// assigned here before it is read, because the getters cast whatever the indexer returns
        /// and do not fall back to a default. Most permissions default to granted. The settings
        /// that default to off are restricting and unrestricting video, erasing additional logbook
        /// data, interrupting the screen saver, resetting the threat level and sharing favorites
        /// and bookmarks.
        /// </summary>
        public void Initialize()
        {
            this.VideoAccess = true;
            this.PTZ = true;
            // PTZ and Allegiant priorities both start at the same mid value, so neither takes
            // precedence by default.
            this.PTZPriority = 50;
            this.Allegiant = true;
            this.AllegiantPriority = 50;
            this.AlarmProcessing = true;
            this.AlarmDisplay = true;
            this.Playback = true;
            // Playback and live alarm priorities share one default of 10.
            this.PlaybackAlarmPriority = 10;
            this.Live = true;
            this.LiveAlarmPriority = 10;
            this.ExportVideo = true;
            this.ExportVideoToNonNativeFormat = true;
            this.ProtectVideo = true;
            this.UnprotectVideo = true;
            // Restricting and unrestricting default to off while protecting and unprotecting
            // default to on, so a new group can protect video but cannot restrict it until this is
            // granted.
            this.RestrictVideo = false;
            this.UnrestrictVideo = false;
            this.DeleteVideo = true;
            this.LogbookAccess = true;
            this.LogbookExport = true;
            this.LogbookImportAndSearch = true;
            this.LogbookErasureOfAdditionalData = false;
            this.FlexibleCameos = true;
            this.OperatorChat = true;
            this.PrintSaveVideo = true;
            this.UserEvents = true;
            this.CloseOperatorClient = true;
            // -1 means playback has no time limit; any other value is the number of minutes into
            // the past that playback may reach.
            this.LimitPlaybackAccess = -1;
            this.ManualAlarmRecording = true;
            this.AudioIntercom = true;
            this.MaximizeOpClient = true;
            this.AccessVrmMonitor = true;
            // Kept as an int, so changing this value must stay within int range.
            this.PtzBlockingTimeOut = 60000;
            this.SetReferenceImage = true;
            this.SelectAreaForReferenceImage = true;
            this.ChangePassword = true;
            this.InterruptScreenSaver = false;

            // Assigned through the property, so it is persisted as the int value of AlarmList.
            this.AlarmMode = AlarmMode.AlarmList;
            this.AlarmPlaybackRewindTime = 30;
            // Fifteen seconds between repeats of the alarm audio. It only matters once
            // RepeatAlarmAudio is turned on, and that setting defaults to off.
            this.AlarmAudioRepeatTime = 15;
            this.RepeatAlarmAudio = false;
            // Auto log-off is off by default. The 10 minutes set below only apply once this is
            // turned on.
            this.InactivityLogOffEnabled = false;
            this.OpClientOfflineModeEnabled = false;
            // Ten minutes of inactivity before log-off, used only while InactivityLogOffEnabled is
            // true.
            this.InactivityLogOffTime = 10;
            // All intrusion panel area and door actions start granted, including force arming and
            // bypassing points.
            this.IntrusionPanelArmAreas = true;
            this.IntrusionPanelForceArmAreas = true;
            this.IntrusionPanelDisarmAreas = true;
            this.IntrusionPanelSilenceBellsForAreas = true;
            this.IntrusionPanelUnlockDoors = true;
            this.IntrusionPanelSecureAndUnsecureDoors = true;
            this.IntrusionPanelCycleDoors = true;
            this.IntrusionPanelBypassPoints = true;
            // Access door actions start granted as well, including granting access to persons
            // without credentials.
            this.AccessChangeDoorMode = true;
            this.AccessGrantAccess = true;
            this.ResetThreatLevel = false;
            this.ShareFavoritesAndBookmarks = false;
        }

        #endregion

        #region Properties

        /// <summary> Gets or sets PtzBlockingTimeOut</summary>
        [DataMember]
        public int PtzBlockingTimeOut
        {
            // Every accessor in this class keys the indexer with its own reflected method, so each
            // body must stay directly inside its property. Moving it into a shared helper would
            // change the key to the helper's method. The cast unboxes, so the stored object must
            // be exactly the property's type; if nothing was ever stored and the indexer yields
            // null, reading a value-type property throws.
            get { return (int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }
        /// <summary> Gets or sets AlarmDisplay</summary>
        [DataMember]
        public bool AlarmDisplay
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }
        /// <summary> Gets or sets SetReferenceImage</summary>
        [DataMember]
        public bool SetReferenceImage
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }
        /// <summary> Gets or sets SelectAreaForReferenceImage</summary>
        [DataMember]
        public bool SelectAreaForReferenceImage
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary> Gets or sets ChangePassword</summary>
        [DataMember]
        public bool ChangePassword
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary> Gets or sets VideoAccess</summary>
        [DataMember]
        public bool VideoAccess
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }
        /// <summary> Gets or sets PTZ</summary>
        [DataMember]
        public bool PTZ
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }
        /// <summary> Gets or sets PTZPriority</summary>
        [DataMember]
        public int PTZPriority
        {
            get { return (int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }
        /// <summary> Gets or sets Allegiant</summary>
        [DataMember]
        public bool Allegiant
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }
        /// <summary> Gets or sets AllegiantPriority</summary>
        [DataMember]
        public int AllegiantPriority
        {
            get { return (int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }
        /// <summary> Gets or sets AlarmProcessing</summary>
        [DataMember]
        public bool AlarmProcessing
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }
        /// <summary> Gets or sets Playback</summary>
        [DataMember]
        public bool Playback
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary> Gets or sets the limit in minutes of the past in which the playback can be used (-1 for unlimited playback time) </summary>
        [DataMember]
        public int LimitPlaybackAccess
        {
            // The sign carries meaning here: -1 stands for unlimited, and other values are
            // minutes.
            get { return (int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary> Gets or sets PlaybackAlarmPriority</summary>
        [DataMember]
        public int PlaybackAlarmPriority
        {
            get { return (int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }
        /// <summary> Gets or sets Live</summary>
        [DataMember]
        public bool Live
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }
        /// <summary> Gets or sets LiveAlarmPriority</summary>
        [DataMember]
        public int LiveAlarmPriority
        {
            get { return (int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary> Gets or sets ExportVideo</summary>
        [DataMember]
        public bool ExportVideo
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// This member is marked obsolete for the data layer but stays declared so stored data that
        /// carries it still maps to a property. It is internal, so callers outside the assembly
        /// cannot use it.
        /// </summary>
        [DataMember(IsObsolete = true)]
        internal bool ExportAsfVideo
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary> Gets or sets a value indicating whether video can be exported to a non native format. </summary>
        [DataMember]
        public bool ExportVideoToNonNativeFormat
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary> Gets or sets ProtectVideo</summary>
        [DataMember]
        public bool ProtectVideo
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }
        /// <summary> Gets or sets UnprotectVideo</summary>
        [DataMember]
        public bool UnprotectVideo
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }
        /// <summary> Gets or sets RestrictVideo</summary>
        [DataMember]
        public bool RestrictVideo
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }
        /// <summary> Gets or sets UnrestrictVideo</summary>
        [DataMember]
        public bool UnrestrictVideo
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }
        /// <summary> Gets or sets DeleteVideo</summary>
        [DataMember]
        public bool DeleteVideo
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary> Gets or sets LogbookAccess</summary>
        [DataMember]
        public bool LogbookAccess
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }
        /// <summary> Gets or sets LogbookExport</summary>
        [DataMember]
        public bool LogbookExport
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary> Gets or sets LogbookImportAndSearch</summary>
        [DataMember]
        public bool LogbookImportAndSearch
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary> Gets or sets UserEvents</summary>
        [DataMember]
        public bool UserEvents
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }


        /// <summary> Gets or sets CloseOperatorClient</summary>
        [DataMember]
        public bool CloseOperatorClient
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }



        /// <summary> Gets or sets FlexibleCameos</summary>
        [DataMember]
        public bool FlexibleCameos
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary> Gets or sets OperatorChat</summary>
        [DataMember]
        public bool OperatorChat
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary> Gets or sets PrintSaveVideo</summary>
        [DataMember]
        public bool PrintSaveVideo
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary> Gets or sets MaximizeOpClient</summary>
        [DataMember]
        public bool MaximizeOpClient
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary> Gets or sets AudioIntercom</summary>
        [DataMember]
        public bool AudioIntercom
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary> Gets or sets ManualAlarmRecording</summary>
        [DataMember]
        public bool ManualAlarmRecording
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Obsolete and internal like ExportAsfVideo, but Initialize still gives it a value, so new
        /// groups keep writing it.
        /// </summary>
        [DataMember(IsObsolete = true)]
        internal bool AccessVrmMonitor
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary> Gets or sets InterruptScreenSaver</summary>
        [DataMember]
        public bool InterruptScreenSaver
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets or sets the current alarm mode for this user group.
        /// </summary>
        [DataMember]
        public AlarmMode AlarmMode
        {
            // The value is stored as a plain int and cast back on read. Any integer stored here
            // comes back as an AlarmMode, even one with no named member, so callers should not
            // assume the result is a defined value.
            get { return (AlarmMode)(int)this[MethodInfo.GetCurrentMethod()]; }
            // Stores the underlying int rather than the boxed enum, so the getter's unboxing to
            // int matches what was stored.
            set { this[MethodInfo.GetCurrentMethod()] = (int)value; }
        }

        /// <summary>
        /// Gets or sets the time span the position is rewinded when playing alarm videos. 
        /// </summary>
        [DataMember]
        public int AlarmPlaybackRewindTime
        {
            // Stored as a bare int, so the unit is fixed by the code that reads it. The default is
            // 30.
            get { return (int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets or sets the interval in seconds between the repetition of an alarm audio, if you have enabled the repetition of alarm audios.
        /// default is 15.
        /// </summary>
        [DataMember]
        public int AlarmAudioRepeatTime
        {
            // Interval in seconds. It has no effect while RepeatAlarmAudio is false.
            get { return (int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets or sets this value indicates whether you want to repeat the alarm audio or not.
        /// default is false.
        /// </summary>
        [DataMember]
        public bool RepeatAlarmAudio
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets or sets the inactivity time before an operator client will be automatically logged off in minutes.
        /// default is 10 minutes.
        /// </summary>
        [DataMember]
        public int InactivityLogOffTime
        {
            // Time in minutes. It has no effect while InactivityLogOffEnabled is false.
            get { return (int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the operator client of this group is automatically logged off after a period of inactivity.
        /// default is false.
        /// </summary>
        [DataMember]
        public bool InactivityLogOffEnabled
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the operator client of this group has the ability to go to offline mode.
        /// default is false.
        /// </summary>
        [DataMember]
        public bool OpClientOfflineModeEnabled
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the user group has the ability to arm intrusion panel areas.
        /// </summary>
        [DataMember]
        public bool IntrusionPanelArmAreas
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the user group has the ability to force arm intrusion panel areas.
        /// </summary>
        [DataMember]
        public bool IntrusionPanelForceArmAreas
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the user group has the ability to disarm intrusion panel areas.
        /// </summary>
        [DataMember]
        public bool IntrusionPanelDisarmAreas
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the user group has the ability to silence bells of intrusion panel areas.
        /// </summary>
        [DataMember]
        public bool IntrusionPanelSilenceBellsForAreas
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the user group has the ability to unlock intrusion panel doors.
        /// </summary>
        [DataMember]
        public bool IntrusionPanelUnlockDoors
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the user group has the ability to secure and unsecure intrusion panel doors.
        /// </summary>
        [DataMember]
        public bool IntrusionPanelSecureAndUnsecureDoors
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the user group has the ability to cycle intrusion panel doors.
        /// </summary>
        [DataMember]
        public bool IntrusionPanelCycleDoors
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the user group has the ability to bypass intrusion panel points.
        /// </summary>
        [DataMember]
        public bool IntrusionPanelBypassPoints
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the user group has the ability to manage subjects (i.e. persons in Access Manager).
        /// </summary>
        [DataMember]
        public bool SubjectManagement
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the user group has the ability to reset threat level.
        /// </summary>
        [DataMember]
        public bool ResetThreatLevel
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the user group has the ability to delete any additional log data.
        /// </summary>
        [DataMember]
        public bool LogbookErasureOfAdditionalData
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the user group has the ability to change access door mode.
        /// </summary>
        [DataMember]
        public bool AccessChangeDoorMode
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the user group has the ability to grant access to persons (i.e. subjects) not having any credentials assigned.
        /// </summary>
        [DataMember]
        public bool AccessGrantAccess
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Operator Client of this group is allowed to share Favorites and Bookmarks.
        /// </summary>
        [DataMember]
        public bool ShareFavoritesAndBookmarks
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }
        #endregion
    }
}
