/*
 * Decides whether an event type id applies to a given device data object, and which event type ids
 * count as special. SpecialEvents joins seven fixed ids with the four user-group event ids from
 * the mapping table, and the hash set built from it backs IsSpecialEvent. EventTypeMatchesDevice
 * tests the device object's runtime type in a series of blocks; any block can reject the pair, and
 * a pair that no block rejects matches. The face recognition check is the only one that reads the
 * broker, scanning its stream objects on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Cctv.DeviceApi;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.Nrv;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.OtherDevices.VideoAnalytic;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Packages.RecordingSettings;
using ObjectRepository.Packages.Vcs;


namespace ObjectRepository.Vms.Events
{
    /// <summary>
    /// Defines filter with DeviceDO and EventTypeDO.
    /// Only devices that should trigger specific event or related to devices of specific cast are treated as matching conditions.
    /// </summary>
    public class EventDataObjectFilter : IEventDataObjectFilter
    {
        // Dual recording mode required for the buffer storage events
        private const DualRecordingEnum BufferedDualRecording = DualRecordingEnum.BufferedRecording;

        /// <summary>
        /// Read only by the face recognition check in EventTypeMatchesDevice.
        /// </summary>
        private IObjectBroker broker;

        public EventDataObjectFilter(IObjectBroker broker)
        {
            this.broker = broker;
        }
        
        #region IEventDataObjectFilter Members

        // Mapping between event type ids and group of groups - related to users
        private static readonly Dictionary<string, ICollection<UserGroupType>> UserGroupEventTypes =
            new Dictionary<string, ICollection<UserGroupType>>()
            {
                {"OperatorLogoffId", new[] {UserGroupType.Enterprise, UserGroupType.Login}},
                {"OperatorLogonId", new[] {UserGroupType.Enterprise, UserGroupType.Login}},
                {"EnterpriseAccessRoleLogonId", new[] { UserGroupType.EnterpriseAccess } },
                {"EnterpriseAccessRoleLogoffId", new[] { UserGroupType.EnterpriseAccess } },
            };

        /// <summary>
        /// Defines set of special events
        /// </summary>
        public static readonly IList<string> SpecialEvents = new List<string>(new[]
            {
                "BufferStorageStateId",
                "BufferStorageOverflowEventId",
                "SecondaryRecordingModeId",
                "SecondaryStorageStateId",
                "RecordingModeId",
                "StorageStateId",
                "VrmFailoverStateId"
            }.Concat(UserGroupEventTypes.Keys).ToList());

        // Set of special event type ids
        private static readonly ISet<string> SpecialEventsSet = new HashSet<string>(SpecialEvents);

        public bool IsSpecialEvent(string eventTypeId)
        {
            // Case-sensitive exact lookup; an id outside the eleven listed ones, such as
            // ConnectionStateId, is not special.
            return SpecialEventsSet.Contains(eventTypeId);
        }

        /// <summary>
        /// Each block casts with 'as', so a null device falls through every block and matches;
        /// blocks are not exclusive, and every block whose type test passes runs before the final
        /// true.
        /// </summary>
        public bool EventTypeMatchesDevice(string eventTypeId, CoreDataObject deviceDataObject)
        {
            var userGroupObject = deviceDataObject as CoreDataUserGroup;
            if (userGroupObject != null)
            {
                ICollection<UserGroupType> userGroupTypes;
                // User groups are limited only for ids in the mapping: OperatorLogonId on a group
                // whose type is neither Enterprise nor Login is rejected, while an id not in the
                // map lets any group match.
                if (UserGroupEventTypes.TryGetValue(eventTypeId, out userGroupTypes))
                {
                    if (!userGroupTypes.Contains(userGroupObject.UserGroupType))
                    {
                        return false;
                    }
                }
            }

            var cameraDo = deviceDataObject as CameraDataObject;
            if (cameraDo != null)
            {
                var parentEncoder = cameraDo.Parent as EncoderDeviceDataObject;
                // A camera counts as unrecorded only when its direct parent is an encoder whose
                // own parent is the live-only structure; a camera with any other parent skips this
                // test.
                if (parentEncoder != null && parentEncoder.Parent is LiveOnlyStructureDataObject)
                {
                    // LiveOnlyStructureDataObject means this encoder is not recorded by management server
                    // Recording Mode and Storage State are only relevant for recorded devices
                    if (eventTypeId == "StorageStateId" || 
                        eventTypeId == "RecordingModeId")
                        return false;
                }
                if (eventTypeId == "FaceRecognitionEventId")
                {
                    bool found = false;
                    // Linear scan of every TrsVideoStreamDataObject per call; the camera passes
                    // only if some stream's Camera equals it, so with no such streams face
                    // recognition is rejected for every camera.
                    foreach (TrsVideoStreamDataObject trsDO in this.broker[typeof(TrsVideoStreamDataObject)])
                    {
                        if (trsDO.Camera.Equals(cameraDo))
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found) return false;
                }
            }

            var vcsCameraDo = deviceDataObject as VcsCameraDataObject;
            if (vcsCameraDo != null)
            {
                // Buffer storage events need the enabled dual recording to be exactly
                // BufferedRecording; any other mode rejects them.
                var dualRecording = vcsCameraDo.EnabledDualRecording == BufferedDualRecording;
                if (eventTypeId == "BufferStorageStateId" ||
                    eventTypeId == "BufferStorageOverflowEventId")
                {
                    if (!dualRecording)
                        return false;
                }

                if (eventTypeId == "SecondaryRecordingModeId" ||
                    eventTypeId == "SecondaryStorageStateId")
                {
                    // Secondary recording events need an encoder with a secondary recording
                    // parent.
                    if (!vcsCameraDo.Encoder.HasSecondaryRecordingParent)
                        return false;
                }

                if (eventTypeId == "RecordingModeId" ||
                    eventTypeId == "StorageStateId")
                {
                    // Primary recording events are rejected only when the encoder has a secondary
                    // recording parent but no Parent of its own; an encoder without a secondary
                    // parent keeps them.
                    if (vcsCameraDo.Encoder.HasSecondaryRecordingParent && vcsCameraDo.Encoder.Parent == null)
                        return false;
                }
            }

            var vrmDO = deviceDataObject as BaseVrmDataObject;
            if (vrmDO != null)
            {
                // Failover state applies only to VRM objects that also implement IFailoverVrm;
                // other event ids pass this block.
                if (eventTypeId == "VrmFailoverStateId" &&
                    !(deviceDataObject is IFailoverVrm))
                    return false;
            }

            var trsDevice = deviceDataObject as TrsDataObject;
            if (trsDevice != null)
            {
                //The ConnectionState is only for Primary TRS or a standalone TRS
                if (eventTypeId == "ConnectionStateId")
                {
                    // Only a TRS whose NodeType is Primary keeps ConnectionStateId; every other
                    // node type is rejected.
                    if (trsDevice == null || (trsDevice.NodeType != TrsType.Primary))
                        return false;
                }
            }

            // Reached when no block rejected the pair, including for object types that none of the
            // blocks handle.
            return true;
        }

        #endregion

    }
}
