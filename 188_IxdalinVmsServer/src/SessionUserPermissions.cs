/*
 * Answers who the calling session's user is and what that user may do, read from the session's
 * hashtable on every access. The profile service wraps the hashtable as read-only values, with
 * defaults for missing keys. The permission service looks up the permission group by the session's
 * PermissionGroupId through the object broker. From that group it derives object and decoder
 * authorizations, camera permissions and directive settings. Nothing is cached: each property
 * resolves the group again. Every result falls back to false, 0, Fifo or Guid.Empty when there is
 * no session, group, directive or permission.
 */
using System;
using System.Collections;
using System.Linq;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.DeviceApi.DeviceData;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Service.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.UserService;
using ObjectRepository;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Types;
using ICamera = Ixdalin.Cctv.DeviceApi.ICamera;

namespace Ixdalin.Vms.Server
{
    /// <summary>
    /// The profile of the user of the calling session, as the user authentication opened it (login name, profile id,
    /// user group, LDAP group).
    /// </summary>
    public class SessionUserProfileDiscoveryService : IUserProfileDiscoveryService
    {
        private readonly ISessionContextAccessor sessions;

        public SessionUserProfileDiscoveryService(ISessionContextAccessor sessions)
        {
            this.sessions = sessions;
        }

        /// <summary>
        /// A null session context gives a null profile; otherwise a new wrapper over the live
        /// hashtable is returned, so its values are read when asked, not when created.
        /// </summary>
        public IUserProfile CurrentProfile
        {
            get
            {
                Hashtable session = sessions.GetSessionContext();
                return session == null ? null : new SessionUserProfile(session);
            }
        }

        private sealed class SessionUserProfile : IUserProfile
        {
            private readonly Hashtable session;

            public SessionUserProfile(Hashtable session)
            {
                this.session = session;
            }

            public string UserName => session["LoginName"] as string;
            /// <summary>
            /// The ObjectId is converted to a Guid; a missing key or a value of another type gives
            /// Guid.Empty.
            /// </summary>
            public Guid ProfileId => session["UserProfileId"] is ObjectId id ? (Guid)id : Guid.Empty;
            public ObjectId UserGroupId => session["UserGroupId"] is ObjectId id ? id : ObjectId.Null;
            /// <summary>
            /// Only the key's presence counts; its value is never read.
            /// </summary>
            public bool IsLdapUser => session.ContainsKey("LdapGroup");
            /// <summary>
            /// Every call throws, whatever the value type.
            /// </summary>
            public IUserProfileDataDictionary<Value> ProfileData<Value>() => throw new NotSupportedException("The server keeps no profile data.");
        }
    }

    /// <summary>
    /// What the user of the calling session may do: its permission group's logical tree and decoder authorizations,
    /// the group's directives and its camera permissions (the camera's own, else the group's default). Without a
    /// session nothing is permitted.
    /// </summary>
    public class SessionUserPermissions : IUserPermissions
    {
        private readonly ISessionContextAccessor sessions;
        private readonly IObjectBroker broker;

        public SessionUserPermissions(ISessionContextAccessor sessions, IObjectBroker broker)
        {
            this.sessions = sessions;
            this.broker = broker;
        }

        /// <summary>
        /// Null when there is no session, when PermissionGroupId is missing or not an ObjectId, or
        /// when the broker's object is not a UserGroupBaseDataObject; every member below resolves
        /// it again on each use.
        /// </summary>
        private UserGroupBaseDataObject Group => sessions.GetSessionContext()?["PermissionGroupId"] is ObjectId id ? broker.GetObjectById(id) as UserGroupBaseDataObject : null;

        /// <summary>
        /// The first UserGroupDirectiveObject among the group's directive objects; others of that
        /// type are ignored.
        /// </summary>
        private UserGroupDirectiveObject Directives => Group?.DirectiveObjects.OfType<UserGroupDirectiveObject>().FirstOrDefault();

        private ICameraPermission Camera(Guid cameraId)
        {
            UserGroupBaseDataObject group = Group;
            // A permission whose target matches the camera wins; otherwise the group's default
            // applies. For example, a camera without its own entry gets DefaultCameraPermission,
            // and with no group the result is null.
            return group == null ? null : (ICameraPermission)group.CameraPermissions.FirstOrDefault(p => p.Target?.DataObjectId == cameraId) ?? group.DefaultCameraPermission;
        }

        public bool IsPermitted(Guid id)
        {
            UserGroupBaseDataObject group = Group;
            // The broker is asked only when there is a group, so without a group item stays null
            // and the answer is false.
            DataObject item = group == null ? null : broker.GetObjectById(id);
            // Decoder channels are checked by the group's channel authorization; any other
            // existing object is checked by the logical tree using its object id, and an unknown
            // id is not permitted.
            return item is DecoderChannelDataObject channel ? group.HasAuthorization(channel) : item != null && group.HasLogicalTreeAuthorization(DataObject.GetObjectId(item));
        }

        /// <summary>
        /// Each camera right reads one flag of the resolved permission and is false when no
        /// permission resolves.
        /// </summary>
        public bool Live(ICameraDeviceData camera) => Camera(camera.ID)?.Live ?? false;
        public bool PTZ(ICameraDeviceData camera) => Camera(camera.ID)?.PTZ ?? false;
        public bool Aux(ICameraDeviceData camera) => Camera(camera.ID)?.PTZAux ?? false;
        public bool MetaData(ICameraDeviceData camera) => Camera(camera.ID)?.MetaData ?? false;
        public bool ManualAlarmRecording(ICameraDeviceData camera) => Camera(camera.ID)?.ManualRecording ?? false;
        public bool HasCameraReferenceImagePermission(ICameraDeviceData camera) => Camera(camera.ID)?.ReferenceImage ?? false;
        public bool Presets(ICamera camera) => Camera(camera.ID)?.PTZPresets ?? false;
        /// <summary>
        /// Reads the same PTZPresets flag as Presets, so using presets and setting them are granted
        /// together.
        /// </summary>
        public bool SetPresets(ICamera camera) => Camera(camera.ID)?.PTZPresets ?? false;
        public bool LiveAudio(ICamera camera) => Camera(camera.ID)?.LiveAudio ?? false;

        /// <summary>
        /// Without a group or a directive object, the directive flags are false, the priorities and
        /// times 0, and the alarm mode Fifo.
        /// </summary>
        public bool PTZControl => Directives?.PTZ ?? false;
        public int PTZControlPriority => Directives?.PTZPriority ?? 0;
        public bool AlarmDisplay => Directives?.AlarmDisplay ?? false;
        public bool AlarmProcessing => Directives?.AlarmProcessing ?? false;
        public AlarmMode AlarmMode => Directives?.AlarmMode ?? AlarmMode.Fifo;
        public int LiveAlarmPriority => Directives?.LiveAlarmPriority ?? 0;
        public int PlaybackAlarmPriority => Directives?.PlaybackAlarmPriority ?? 0;
        public bool RepeatAlarmAudio => Directives?.RepeatAlarmAudio ?? false;
        public int AlarmAudioRepeatTime => Directives?.AlarmAudioRepeatTime ?? 0;
        public int AlarmPlaybackRewindTime => Directives?.AlarmPlaybackRewindTime ?? 0;
        public bool InterruptScreenSaver => Directives?.InterruptScreenSaver ?? false;
        public bool AudioIntercom => Directives?.AudioIntercom ?? false;
        public bool OperatorClientAlwaysMaximized => Directives?.MaximizeOpClient ?? false;
        public bool IntrusionPanelArmAreas => Directives?.IntrusionPanelArmAreas ?? false;
        public bool IntrusionPanelDisarmAreas => Directives?.IntrusionPanelDisarmAreas ?? false;
        public bool IntrusionPanelForceArmAreas => Directives?.IntrusionPanelForceArmAreas ?? false;
        public bool IntrusionPanelSilenceBellsForAreas => Directives?.IntrusionPanelSilenceBellsForAreas ?? false;
        public bool IntrusionPanelUnlockDoors => Directives?.IntrusionPanelUnlockDoors ?? false;
        public bool IntrusionPanelSecureAndUnsecureDoors => Directives?.IntrusionPanelSecureAndUnsecureDoors ?? false;
        public bool IntrusionPanelCycleDoors => Directives?.IntrusionPanelCycleDoors ?? false;
        public bool IntrusionPanelBypassPoints => Directives?.IntrusionPanelBypassPoints ?? false;
        public bool IsSetReferenceImage => Directives?.SetReferenceImage ?? false;
        public bool SelectAreaForReferenceImage => Directives?.SelectAreaForReferenceImage ?? false;
        /// <summary>
        /// Guid.Empty when there is no group or the group has no monitor setup.
        /// </summary>
        public Guid MonitorSetupId => Group?.MonitorSetup?.DataObjectId ?? Guid.Empty;

        /// <summary>
        /// Uses the group passed in, not the session's group; a group that is not a
        /// UserGroupBaseDataObject, or one without a directive object, gives false.
        /// </summary>
        public bool CloseOperatorClientForUser(CoreDataUserGroup userGroup) =>
            (userGroup as UserGroupBaseDataObject)?.DirectiveObjects.OfType<UserGroupDirectiveObject>().FirstOrDefault()?.CloseOperatorClient ?? false;
    }
}
