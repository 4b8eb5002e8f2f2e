/*
 * Caches user groups read from the object broker and serves them as AuthenticationGroup contracts,
 * raw data objects and ClientDirectives permission sets. All public methods take the same lock,
 * call EnsureRecordsDataCacheFilled to load both dictionaries on first use, and then read from
 * them. Invalidate clears both dictionaries so that the next call reloads them from the broker.
 * The two dictionaries use the same keys, each group's DataObjectId, and are always filled or
 * cleared together.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess;
using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;
using ObjectRepository;
using ObjectRepository.Packages.UserManagement;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService.Cache.Retrievers
{
    internal class AuthenticationGroupRetriever
    {
        private readonly IObjectBroker broker;

        /// <summary>
        /// Null means the cache is not loaded. EnsureRecordsDataCacheFilled tests only this field,
        /// so it must never be non-null while id2DataObject is null.
        /// </summary>
        private IDictionary<Guid, AuthenticationGroup> id2DataContract;
        private IDictionary<Guid, UserGroupBaseDataObject> id2DataObject;

        /// <summary>
        /// Guards both dictionaries and the lazy fill, so one thread cannot read a half-built cache
        /// while another thread fills or clears it.
        /// </summary>
        private readonly object dictionariesLocker = new object();

        public AuthenticationGroupRetriever(IObjectBroker broker)
        {
            this.broker = broker;
        }

        /// <summary>
        /// Cheap to call: nothing is reloaded here. The broker read happens lazily on the next
        /// Retrieve call.
        /// </summary>
        public void Invalidate()
        {
            lock (dictionariesLocker)
            {
                id2DataContract = null;
                id2DataObject = null;
            }
        }

        /// <summary>
        /// The caller's own group must be in the cache, or the dictionary indexer throws
        /// KeyNotFoundException.
        /// </summary>
        public AuthenticationGroup[] RetrieveAllUserGroups(Guid loggedInUserGroupId)
        {
            lock (dictionariesLocker)
            {
                EnsureRecordsDataCacheFilled();

                // An admin group sees every cached group. Any other group gets a one-element array
                // holding only itself.
                return id2DataContract[loggedInUserGroupId].IsAdminGroup ? 
                    id2DataContract.Values.ToArray() : 
                    new[] {id2DataContract[loggedInUserGroupId]};
            }
        }

        public AuthenticationGroup RetrieveUserGroup(Guid userGroupId)
        {
            lock (dictionariesLocker)
            {
                EnsureRecordsDataCacheFilled();

                return id2DataContract[userGroupId];
            }
        }

        /// <summary>
        /// An empty array selects all groups. Ids not found in the cache are skipped without error,
        /// and a duplicate id yields a duplicate entry.
        /// </summary>
        public ClientDirectives[] RetrieveClientDirectives(Guid[] userGroupIds)
        {
            lock (dictionariesLocker)
            {
                EnsureRecordsDataCacheFilled();

                var longList = new List<ClientDirectives>();

                // CreateClientDirectives reads each group's DirectiveObjects, so that work runs
                // inside a broker transaction.
                using (broker.Transaction.Begin())
                {
                    if (userGroupIds.Length == 0)
                    {
                        // Take all if caller provided empty list
                        foreach (var userGroupDataObject in id2DataObject.Values)
                        {
                            longList.Add(CreateClientDirectives(userGroupDataObject));
                        }
                    }
                    else
                    {
                        foreach (var userGroupId in userGroupIds)
                        {
                            UserGroupBaseDataObject userUserGroupDataObject;

                            if (id2DataObject.TryGetValue(userGroupId, out userUserGroupDataObject))
                            {
                                longList.Add(CreateClientDirectives(userUserGroupDataObject));
                            }
                        }
                    }
                }

                return longList.ToArray();
            }
        }

        /// <summary>
        /// The array is new, but its elements are the cached data objects themselves.
        /// </summary>
        public UserGroupBaseDataObject[] RetrieveDataObjects()
        {
            lock (dictionariesLocker)
            {
                EnsureRecordsDataCacheFilled();

                return id2DataObject.Values.ToArray();
            }
        }

        public UserGroupBaseDataObject RetrieveDataObject(Guid id)
        {
            lock (dictionariesLocker)
            {
                EnsureRecordsDataCacheFilled();

                // Throws KeyNotFoundException for an unknown id instead of returning null.
                return id2DataObject[id];
            }
        }

        /// <summary>
        /// Callers must already hold dictionariesLocker. The method neither locks nor checks for
        /// the lock itself.
        /// </summary>
        private void EnsureRecordsDataCacheFilled()
        {
            if (id2DataContract != null)
            {
                return;
            }

            // The dictionaries are built locally and assigned only after the broker read completes,
            // so if the read throws the cache stays unfilled and a later call retries.
            var contractMap = new Dictionary<Guid, AuthenticationGroup>();
            var dataObjectMap = new Dictionary<Guid, UserGroupBaseDataObject>();

            using (broker.Transaction.Begin())
            {
                // Loads every UserGroupBaseDataObject from the broker, admin groups included.
                var groups = broker[typeof(UserGroupBaseDataObject)];

                foreach (UserGroupBaseDataObject group in groups)
                {
                    // The admin check comes first. An admin group therefore gets AdminUserGroup
                    // even when its UserGroupType is Multisite. A non-admin Multisite group gets
                    // MultiSiteUserGroup, and every other group gets NotSpecified.
                    var authGrp = new AuthenticationGroup
                        {
                            Id = group.DataObjectId,
                            Name = group.DisplayName,
                            GroupType = group is UserGroupAdminDataObject ? AuthenticationGroupType.AdminUserGroup
                                : group.UserGroupType == ObjectRepository.Packages.Core.UserGroupType.Multisite ? AuthenticationGroupType.MultiSiteUserGroup : AuthenticationGroupType.NotSpecified,
                            IsAdminGroup = group is UserGroupAdminDataObject
                        };

                    // Add throws on a duplicate DataObjectId. Because the fields are assigned only
                    // afterwards, such a failure also leaves the cache unfilled.
                    contractMap.Add(group.DataObjectId, authGrp);
                    dataObjectMap.Add(group.DataObjectId, group);
                }
            }

            // Both fields are assigned together under the caller's lock. id2DataContract goes last
            // because it is the field the fill check tests.
            id2DataObject = dataObjectMap;
            id2DataContract = contractMap;
        }

        #region Client directives creation

        /// <summary>
        /// Uses only the first directive object that is a UserGroupDirectiveObject, and maps its
        /// settings field by field.
        /// </summary>
        private static ClientDirectives CreateClientDirectives(UserGroupBaseDataObject userGroupDataObject)
        {
            var userGroupDirective =
                userGroupDataObject.DirectiveObjects.FirstOrDefault((dirObj => dirObj is UserGroupDirectiveObject)) as UserGroupDirectiveObject;

            if (userGroupDirective != null)
            {
                return new ClientDirectives
                           {
                               UserGroupId = userGroupDataObject.DataObjectId,
                               LiveAlarmPriority = userGroupDirective.LiveAlarmPriority,
                               PlaybackAlarmPriority = userGroupDirective.PlaybackAlarmPriority,
                               AlarmModeLifo = (userGroupDirective.AlarmMode == Ixdalin.Vms.Core.AlarmMode.Lifo),
                               AlarmPlaybackRewindTime = userGroupDirective.AlarmPlaybackRewindTime,
                               AlarmAudioRepeatTime = userGroupDirective.RepeatAlarmAudio ? userGroupDirective.AlarmAudioRepeatTime : -1,
                               AlarmDisplay = userGroupDirective.AlarmDisplay,
                               AlarmProcessing = userGroupDirective.AlarmProcessing,
                               InterruptScreenSaver = userGroupDirective.InterruptScreenSaver,
                               Live = userGroupDirective.Live,
                               Playback = userGroupDirective.Playback,
                               MaxPlaybackRewindTime = userGroupDirective.LimitPlaybackAccess,
                               ExportVideo = userGroupDirective.ExportVideo,
                               ExportVideoToNonNativeFormat = userGroupDirective.ExportVideoToNonNativeFormat,
                               ProtectVideo = userGroupDirective.ProtectVideo,
                               UnprotectVideo = userGroupDirective.UnprotectVideo,
                               RestrictVideo = userGroupDirective.RestrictVideo,
                               UnrestrictVideo = userGroupDirective.UnrestrictVideo,
                               DeleteVideo = userGroupDirective.DeleteVideo,
                               VideoAccess = userGroupDirective.VideoAccess,
                               PrintSaveVideo = userGroupDirective.PrintSaveVideo,
                               InactivityLogoffTime=userGroupDirective.InactivityLogOffEnabled? userGroupDirective.InactivityLogOffTime : -1,
                               MaximizeOperatorClient = userGroupDirective.MaximizeOpClient,
                               CloseOperatorClient = userGroupDirective.CloseOperatorClient,
                               UserEvents = userGroupDirective.UserEvents,
                               ManualAlarmRecording = userGroupDirective.ManualAlarmRecording,
                               FlexibleCameos = userGroupDirective.FlexibleCameos,
                               OperatorChat = userGroupDirective.OperatorChat,
                               AudioIntercom = userGroupDirective.AudioIntercom,
                               LogbookAccess = userGroupDirective.LogbookAccess,
                               LogbookExport = userGroupDirective.LogbookExport,
                               LogbookImportAndSearch = userGroupDirective.LogbookImportAndSearch,
                               LogbookErasureOfAdditionalData = userGroupDirective.LogbookErasureOfAdditionalData,
                               PtzControlOfCameras = userGroupDirective.PTZ,
                               Allegiant = userGroupDirective.Allegiant,
                               SetReferenceImage = userGroupDirective.SetReferenceImage,
                               SelectReferenceImageArea = userGroupDirective.SelectAreaForReferenceImage,
                               IntrusionPanelSilenceBellsForAreas = userGroupDirective.IntrusionPanelSilenceBellsForAreas,
                               IntrusionPanelCycleDoors = userGroupDirective.IntrusionPanelCycleDoors,
                               IntrusionPanelUnlockDoors = userGroupDirective.IntrusionPanelUnlockDoors,
                               IntrusionPanelSecureAndUnsecureDoors = userGroupDirective.IntrusionPanelSecureAndUnsecureDoors,
                               IntrusionPanelBypassPoints = userGroupDirective.IntrusionPanelBypassPoints

                           };
            }
            
            // A group without a UserGroupDirectiveObject gets a default-constructed
            // ClientDirectives, whose UserGroupId is not set here.
            return new ClientDirectives();
        }

        #endregion
    }
}
