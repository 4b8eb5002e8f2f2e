/*
 * Registers the core data package at major version 12, creates its initial objects and migrates
 * stored data one major version at a time. Install seeds version metadata at version 1 plus an
 * IntuiKeyboardDataObject. InstallVersionMetadata is public and static and can be called with any
 * version. Upgrade receives one target major version, runs the matching step against the broker
 * and query in the MigrationHelper, and returns true when it handled that step. Removals in the
 * cleanup step are logged as warnings through SaveLogOutput, and ReintegrateBranch declines every
 * request.
 */
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Elements;
using ObjectRepository.Types;
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using System;
using System.Collections.Generic;
using log4net;
using TypeCode = ObjectRepository.Types.TypeCode;

namespace ObjectRepository.Packages.Core
{
    [DataPackage(MajorVersion = 12, MinorVersion = 1)]
    public sealed class CorePackage : IDataPackage
    {
        /// <summary>
        /// The four types of which InstallVersionMetadata creates one instance each.
        /// </summary>
        public static readonly HashSet<Type> VersionMetadataTypes = new HashSet<Type>
        {
            typeof(CurrentConfigVersion),
            typeof(ConfigMergeInfo),
            typeof(ConfigLabel),
            typeof(ActivationState),
        };

        private readonly ILog logger = LogManager.GetLogger(typeof(CorePackage));

        private CorePackage()
        {
        }

        public void Install(ObjectBroker broker)
        {
            // A fresh repository starts at element version 1.
            InstallVersionMetadata(broker, (ElementVersion)1);

            // Created here directly. Upgrade 4 adds one only to repositories that lack it.
            broker.Add(new IntuiKeyboardDataObject());
        }

        public static void InstallVersionMetadata(ObjectBroker broker, ElementVersion version)
        {
            // Starts with ForceRestart off and a new random ActivationId. Upgrade 8 later turns
            // ForceRestart on and renews the id for stored versions.
            var currentVersion = new CurrentConfigVersion();
            currentVersion.ForceRestart = false;
            currentVersion.ActivationId = Guid.NewGuid();
            currentVersion.Version = version;
            broker.Add(currentVersion);

            // Baseline for user System at the given version, identified by a new random Guid
            // string. It is added before the label that points to it.
            var baseline = new ConfigMergeInfo("System", version, Guid.NewGuid().ToString(), null);
            broker.Add(baseline);

            // The constructor stamps SYSTEM and Initial with no baseline, so the baseline is
            // assigned right after.
            var label = new ConfigLabel();
            label.BaseLine = baseline;
            broker.Add(label);

            broker.Add(new ActivationState());
        }

        public bool Upgrade(MigrationHelper helper, int majorVersion)
        {
            // Each branch handles exactly one major version. For example, majorVersion 5 only
            // retypes KeyboardConnection and returns true, while any number outside 2 to 12 falls
            // through to false.
            if (majorVersion == 2)
            {
                // Takes the first stored ActivationState and reissues it under user SYSTEM,
                // keeping its current RequireActivation value.
                var state = (ActivationState)helper.Broker[typeof(ActivationState)].GetFirst();
                state.Update("SYSTEM", state.RequireActivation);
                return true;
            }
            if (majorVersion == 3)
            {
                // Copies stored workstation DisplayName values into the member code built for a
                // string DisplayName on WorkstationDataObject.
                helper.MemberCopy(typeof(WorkstationDataObject), "DisplayName", TypeManager.CreateMemberCode(typeof(WorkstationDataObject), "DisplayName", typeof(string)));

                return true;
            }
            if (majorVersion == 4)
            {
                // The existence check avoids a second IntuiKeyboardDataObject when one was already
                // installed.
                if (!helper.Broker[typeof(IntuiKeyboardDataObject)].Exists())
                {
                    helper.Broker.Add(new IntuiKeyboardDataObject());
                }

                return true;
            }
            if (majorVersion == 5)
            {
                // Changes the stored type of KeyboardConnection to a DataObject reference, which
                // upgrade 10 then reads as a serial port object.
                helper.MemberTypeChange(typeof(WorkstationDataObject), "KeyboardConnection", ValueDataType.DataObject);
                return true;
            }
            if (majorVersion == 6)
            {
                // ToArray takes a snapshot of all workstations before the loop sets values on
                // them.
                var workstationDataObjects = helper.Broker[typeof(WorkstationDataObject)].ToArray();

                foreach (WorkstationDataObject workstationDataObject in workstationDataObjects)
                {
                    // Recording-based live maps to stream 1 with the override on; otherwise the
                    // workstation gets stream 2 with the override off.
                    if (workstationDataObject.UseRecordingForLive)
                    {
                        workstationDataObject.OverrideStreamConfiguration = true;
                        workstationDataObject.LiveStream = 1;
                    }
                    else
                    {
                        workstationDataObject.OverrideStreamConfiguration = false;
                        workstationDataObject.LiveStream = 2;
                    }
                }

                return true;
            }
            if (majorVersion == 7)
            {
                // Removes invalid middle man references and entities with invalid not null constraints.

                // This removes the DataObjects referenced by NotNull marked members, but with null reference
                foreach (TypeCode typeCode in TypeManager.GetDependendMembers(typeof(DataObject), true))
                {
                    // Resolves the declaring class of this member and whether the member carries a
                    // NotNull check. Members without one are skipped.
                    DataMemberAttribute dataMemberAttribute = TypeManager.GetMemberAttribute(typeCode);
                    TypeCode classCode = TypeManager.GetClassCode(dataMemberAttribute.DeclaringClass);
                    NotNullAttribute notNull = (NotNullAttribute)TypeManager.GetValidationAttribute(typeCode, typeof(NotNullAttribute));

                    if (notNull != null)
                    {
                        IElementSet memberSet = helper.Query.GetTypeSet(typeCode);

                        // Walks every stored element of the declaring class. An owner whose member
                        // element is missing or holds a null reference violates NotNull and is
                        // removed.
                        foreach (IElement element in helper.Query.GetTypeSet(classCode))
                        {
                            DataObject ownerObject = helper.Broker.GetObjectById(element.OwnerId);
                            IElement memberElement = memberSet.Find(element.OwnerId, typeCode);

                            // Elements whose owner no longer resolves to an object are skipped.
                            if (ownerObject != null)
                            {
                                if (memberElement == null || memberElement.RefId == ObjectId.Null)
                                {
                                    SaveLogOutput("Removing DataObject {0} due to a violated NotNull constraint!", ownerObject);
                                    helper.Broker.Remove(ownerObject);
                                }
                            }
                        }
                    }
                }

                // This removes the invalid dependend member references
                foreach (TypeCode typeCode in TypeManager.GetRegisteredClassCodes())
                {
                    // Second pass over every registered class: for each owner, each dependency
                    // flagged Binding.Dependency with a set MemberId must resolve to a member
                    // element.
                    foreach (IElement element in helper.Query.GetTypeSet(typeCode))
                    {
                        DataObject ownerObject = helper.Broker.GetObjectById(element.OwnerId);

                        if (ownerObject != null)
                        {
                            foreach (DependencyInfo info in DataObject.GetDependencies(ownerObject))
                            {
                                // Bitwise test, so bindings that combine Dependency with other
                                // flags also count.
                                if ((info.Binding & Binding.Dependency) == Binding.Dependency)
                                {
                                    if (info.MemberId != ElementId.Null)
                                    {
                                        IElement member = helper.Query.GetMemberElement(element.OwnerId, info.MemberId, info.MemberCode);

                                        if (member == null)
                                        {
                                            SaveLogOutput("Removing DataObject {0} due to an invalid dependency binding!", ownerObject);
                                            helper.Broker.Remove(ownerObject);
                                            // Stops checking this owner's remaining dependencies
                                            // once it is removed, so the owner is removed at most
                                            // once for this element.
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                return true;
            }
            if (majorVersion == 8)
            {
                var configVersions = helper.Broker[typeof(CurrentConfigVersion)];

                // Every stored config version gets ForceRestart on and a new ActivationId.
                foreach (CurrentConfigVersion configVersion in configVersions)
                {
                    configVersion.ForceRestart = true;
                    configVersion.ActivationId = Guid.NewGuid();
                }

                return true;
            }
            if (majorVersion == 9)
            {
                var coreDataUserGroups = helper.Broker[typeof(CoreDataUserGroup)];

                foreach (CoreDataUserGroup coreDataUserGroup in coreDataUserGroups)
                {
                    // All groups stored before this step become Local.
                    coreDataUserGroup.UserGroupType = UserGroupType.Local;
                }

                return true;
            }
            if (majorVersion == 10)
            {
                var workstationDataObjects = helper.Broker[typeof(WorkstationDataObject)];

                foreach (WorkstationDataObject workstationDataObject in workstationDataObjects)
                {
                    // Only workstations with an old connection get a new keyboard; others keep
                    // their Keyboard value.
                    if (workstationDataObject.KeyboardConnection != null)
                    {
                        // Create a new IntuiKey from the serial port configuration
                        workstationDataObject.Keyboard = new IntuiKeyDataObject(workstationDataObject.KeyboardConnection);

                        // Clear old deprecated connection
                        workstationDataObject.KeyboardConnection = null;
                    }
                }

                return true;
            }
            if (majorVersion == 11)
            {
                var workstationDataObjects = helper.Broker[typeof(WorkstationDataObject)];

                foreach (WorkstationDataObject workstationDataObject in workstationDataObjects)
                {
                    // Every workstation is switched to HTTPS, whatever its earlier protocol was.
                    workstationDataObject.CameraDefaultProtocol = StreamingProtocol.HTTPS;
                }
                return true;
            }
            if (majorVersion == 12)
            {
                var workstationDataObjects = helper.Broker[typeof(WorkstationDataObject)];

                foreach (WorkstationDataObject workstationDataObject in workstationDataObjects)
                {
                    // Seeds the three-streams setting from the existing live stream, so LiveStream
                    // 1 gives LiveStreamForThreeStreamsCamera 1. Default workstations get the same
                    // copy below.
                    workstationDataObject.LiveStreamForThreeStreamsCamera = workstationDataObject.LiveStream;
                }

                var defaultWorkstationDataObjects = helper.Broker[typeof(DefaultWorkstationDataObject)];

                foreach (DefaultWorkstationDataObject defaultWorkstationDataObject in defaultWorkstationDataObjects)
                {
                    defaultWorkstationDataObject.LiveStreamForThreeStreamsCamera = defaultWorkstationDataObject.LiveStream;
                }
                return true;
            }
            // Unknown major versions report false.
            return false;
        }

        /// <summary>
        /// Gets the display name of the dataObject if INamedObject is implemented.
        /// Otherwise, the ToString method will be used.
        /// Afterwards, the object id will be logged.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="dataObject"></param>
        private void SaveLogOutput(string message, DataObject dataObject)
        {
            string displayName;

            // Any exception while reading the name leaves an empty name, so a failing name lookup
            // does not stop the removal that follows.
            try
            {
                INamedObject nameableObject = dataObject as INamedObject;

                if (nameableObject != null)
                    displayName = nameableObject.DisplayName;
                else
                    displayName = dataObject.ToString();
            }
            catch (Exception)
            {
                displayName = String.Empty;
            }

            // The id is appended in every case. A workstation named Lobby logs as "Lobby ObjectID:
            // " followed by its id, and a failed lookup leaves only the id part.
            displayName += " ObjectID: " + DataObject.GetObjectId(dataObject).ToString();

            // message must use {0} as the slot for this combined text.
            logger.WarnFormat(message, displayName);
        }

        public bool ReintegrateBranch(MigrationHelper helper, int newMajorVersion, string sourceBranch, out int resultingVersion)
        {
            // Branch reintegration is not supported by this package: it always reports false with
            // version -1.
            resultingVersion = -1;
            return false;
        }
    }
}
