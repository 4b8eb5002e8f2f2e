/*
 * Maintains user-group data in an object broker. On install it creates a user-group root with an
 * admin group and an operator group, but only when no root exists yet. On upgrade it applies one
 * data step per major version, from 2 through 75, to user groups, four-eyes groups, directives,
 * profiles and permissions. Upgrade dispatches on the version number and either edits objects in
 * place through the broker, pairs raw member values through the MigrationHelper, or calls the
 * internal static UpgradeVnn methods. Step 31 writes encoded preferences files and step 35 renames
 * them. Step 75 replaces stored MD5 password hashes by hash strings, computing every hash in
 * parallel before applying any update.
 */
using Ixdalin.HostApplication.Api;
using Ixdalin.Utilities;
using Ixdalin.Vms.Shared.Cryptography;
using log4net;
using ObjectRepository.Elements;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.MonitorLayout;
using ObjectRepository.Packages.OtherDevices.IntrusionPanel;
using ObjectRepository.Packages.SystemSettings;
using ObjectRepository.Packages.Trees;
using ObjectRepository.Packages.Trees.Obsolete;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;
using ObjectRepository.Types;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Soap;
using System.Security.Cryptography;
using System.Threading.Tasks;
using TypeCode = ObjectRepository.Types.TypeCode;
using FavoritesTreeNode = ObjectRepository.Packages.Trees.Obsolete.FavoritesTreeNode;
using FavoritesTreeNodeRoot = ObjectRepository.Packages.Trees.Obsolete.FavoritesTreeNodeRoot;

namespace ObjectRepository.Packages.UserManagement
{
    [DataPackage(new[] { typeof(TreePackage), typeof(MonitorLayoutPackage) }, MajorVersion = 75, MinorVersion = 0)]
    public sealed partial class UserManagementPackage : IDataPackage
    {
        // One static logger serves the instance entry points and all static upgrade helpers,
        // including the nested hash migration classes' caller.
        private static readonly ILog Logger = LogManager.GetLogger(typeof(UserManagementPackage));

        // Relative path below the machine-wide common application data folder;
        // GetFullUserDataFileName combines the two, creates the directory on demand and appends
        // the profile id, so every preferences file lives in this single folder.
        private const string UserDataFolder = "Ixdalin\\Vms\\UserData";

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Various exceptions are caught and logged")]
        public void Install(ObjectBroker broker)
        {
            // Only the key derivation function and SHA-256 are given here; iterations, salt size
            // and hash size are left to the constructor's optional defaults, unlike the fully
            // specified migration parameters in UpgradeV75MigrationHelper.
            HashParametersInput hashParametersInput = new HashParametersInput(
                keyDerivationFunction: "PBKDF2",
                hashAlgorithmName: HashAlgorithmName.SHA256);

            // The engine is passed down to the admin group creator only; the operator group is
            // created without it.
            IHashEngine hashEngine = HashEngineFactory.Create(hashParametersInput);

            // Create the groups only if the broker is totally empty
            CreateUserGroupRoot(broker,hashEngine);
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Various exceptions are caught and logged")]
        private static void CreateUserGroupRoot(ObjectBroker broker, IHashEngine hashEngine)
        {
            UserGroupRootDataObject root;
            // The as-cast turns a missing root or an object of another type into null, and null is
            // the only case that triggers creation, so a second Install on a populated broker
            // changes nothing.
            root = broker[typeof(UserGroupRootDataObject)].GetFirst() as UserGroupRootDataObject;

            if (root == null)
            {
                // Display and internal name both come from the same resource string.
                root = new UserGroupRootDataObject();
                root.DisplayName = Res.UserGroupRootName;
                root.InternalName = Res.UserGroupRootName;
                // The root is added to the broker before either creator receives it, and both
                // groups are created under that root in this order: admin first, then operator.
                broker.Add(root);

                AdminGroupCreator.Create(broker, root, hashEngine);

                // create default normal user group
                OperatorGroupCreator.Create(broker, root);
            }
        }

        // Applies the single step that brings stored data to the given major version and returns
        // true, or returns false for any number without a branch, for example 0, 1 or 76. Steps 7,
        // 8, 9, 16, 25, 38 and 39 change nothing but still return true, so those versions count as
        // upgraded. Each step works on whatever objects the broker returns for a type, so it
        // touches every stored instance of that type. Step 14 alone calls back into Upgrade,
        // rerunning step 13 first; all other branches are independent of one another.
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "Broker object is disposed thru the objects it contains")]
        [SuppressMessage("Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "majorVersion", Justification = "")]
        public bool Upgrade(MigrationHelper helper, int majorVersion)
        {
            if (majorVersion == 2)
            {
                // Add MonitorSetups for all unrestricted UserGroups
                foreach (UserGroupDataObject userGroup in helper.Broker[typeof(UserGroupDataObject)])
                {
                    // Groups that already own a MonitorSetup keep it untouched; only null setups
                    // receive the default layout built by SetDefaultLayoutUpgrade.
                    if (userGroup.MonitorSetup == null)
                    {
                        MonitorSetupDataObject monitorSetup = new MonitorSetupDataObject();
                        SetDefaultLayoutUpgrade(monitorSetup);
                        userGroup.MonitorSetup = monitorSetup;
                    }
                }
                return true;
            }
            else if (majorVersion == 3)
            {
                // CollaborationDirective, LimitPlaybackAccess
                foreach (UserGroupDataObject userGroup in helper.Broker[typeof(UserGroupDataObject)])
                {
                    // The group directive is attached only if the list does not yet contain it, so
                    // rerunning this step never adds a duplicate; the -1 written to
                    // LimitPlaybackAccess is later left alone by step 36, which scales positive
                    // values only.
                    UserGroupDirectiveObject groupDirective = Helper.GetUserGroupDirectives(helper.Broker, userGroup);
                    if (!userGroup.DirectiveObjects.Contains(groupDirective))
                    {
                        userGroup.DirectiveObjects.Add(groupDirective);
                    }

                    groupDirective.CloseOperatorClient = true;
                    groupDirective.LimitPlaybackAccess = -1;
                }
                return true;
            }
            else if (majorVersion == 4)
            {
                // Create a copy of the inner authorized objects list
                // All authorized logical tree nodes must be re-added if its LinkedObject is authorized
                // It ensures that the DB model view updates authmember keys
                foreach (UserGroupDataObject userGroup in helper.Broker[typeof(UserGroupDataObject)])
                {
                    // The loop removes and re-adds entries in AuthorizedObjects, so it enumerates
                    // a copy; enumerating the live list while changing it would invalidate the
                    // enumerator.
                    ArrayList tmpAuthObjects = new ArrayList(userGroup.AuthorizedObjects);
                    foreach (DataObject authobject in tmpAuthObjects)
                    {
                        if (authobject is LogicalTreeNode)
                        {
                            // A node is re-added only when it has a linked object that is not
                            // itself in the authorized list; nodes without a linked object and
                            // nodes whose linked object is already authorized are skipped.
                            if (((LogicalTreeNode)authobject).LinkedObject != null)
                            {
                                if (!userGroup.AuthorizedObjects.Contains(((LogicalTreeNode)authobject).LinkedObject as DataObject))
                                {
                                    userGroup.AuthorizedObjects.Remove(authobject as LogicalTreeNode);
                                    userGroup.AuthorizedObjects.Add(authobject as LogicalTreeNode);
                                }
                            }
                        }
                    }
                }
                return true;
            }
            else if (majorVersion == 5)
            {
                // Each member code is built against UserGroupDataObject and handed to MemberCopy
                // together with the same member name on UserGroupBaseDataObject; seven members are
                // paired this way, from UserProfile through Description.
                TypeCode mc = TypeManager.CreateMemberCode(typeof(UserGroupDataObject), "UserProfile", typeof(UserProfileDataObject));
                helper.MemberCopy(typeof(UserGroupBaseDataObject), "UserProfile", mc);
                mc = TypeManager.CreateMemberCode(typeof(UserGroupDataObject), "MonitorSetup", typeof(DataObject));
                helper.MemberCopy(typeof(UserGroupBaseDataObject), "MonitorSetup", mc);
                mc = TypeManager.CreateMemberCode(typeof(UserGroupDataObject), "LogonTaskSchedule", typeof(DataObject));
                helper.MemberCopy(typeof(UserGroupBaseDataObject), "LogonTaskSchedule", mc);
                mc = TypeManager.CreateMemberCode(typeof(UserGroupDataObject), "InnerAuthorizedObjectList", typeof(DataObject));
                helper.MemberCopy(typeof(UserGroupBaseDataObject), "InnerAuthorizedObjectList", mc);
                mc = TypeManager.CreateMemberCode(typeof(UserGroupDataObject), "InnerAuthorizedEventObjectList", typeof(DataObject));
                helper.MemberCopy(typeof(UserGroupBaseDataObject), "InnerAuthorizedEventObjectList", mc);
                mc = TypeManager.CreateMemberCode(typeof(UserGroupDataObject), "DirectiveObjects", typeof(DataObject));
                helper.MemberCopy(typeof(UserGroupBaseDataObject), "DirectiveObjects", mc);
                mc = TypeManager.CreateMemberCode(typeof(UserGroupDataObject), "Description", typeof(string));
                helper.MemberCopy(typeof(UserGroupBaseDataObject), "Description", mc);

                return true;
            }
            else if (majorVersion == 6)
            {
                // Same pairing for the Users member, here between CoreDataUserGroup and
                // UserGroupDataObject.
                TypeCode usersCode = TypeManager.CreateMemberCode(typeof(CoreDataUserGroup), "Users", typeof(DataObject));
                helper.MemberCopy(typeof(UserGroupDataObject), "Users", usersCode);
                return true;
            }
            else if (majorVersion == 7) // now FourEyesGroupDataObject
            {
                return true;
            }
            else if( majorVersion == 8 ) // now FourEyesPair.UserGroups
            {
                return true;
            }
            else if (majorVersion == 9)
            {
                return true;
            }
            else if (majorVersion == 10) // now FourEyesPair.PairId
            {
                foreach (FourEyesPair pair in helper.Broker[typeof(FourEyesPair)])
                {
                    // Each existing pair gets its id recomputed from its two groups through
                    // FourEyesPair.CreatePairId, the same function that derives ids from a pair of
                    // groups.
                    pair.PairId = FourEyesPair.CreatePairId(pair.UserGroup1, pair.UserGroup2);
                }

                return true;
            }
            else if (majorVersion == 11) // New permissions concept
            {
                // These codes let the step read raw ObjectId values straight from stored mapping
                // elements, so a mapping whose device or event type no longer exists can still be
                // inspected instead of failing to load.
                TypeCode memberCode = TypeManager.CreateMemberCode(typeof(DeviceEventMappingDataObject), "Object", typeof(CoreDataObject));
                TypeCode selectedObjectMemberCode = TypeManager.CreateMemberCode(typeof(DeviceEventMappingDataObject), "Event", typeof(EventTypeDataObject));
                TypeCode subjectRelationshipCode = TypeManager.CreateMemberCode(typeof(UserGroupBaseDataObject), "InnerAuthorizedEventObjectList", typeof(DeviceEventMappingDataObject));

                // For each user group...
                foreach (UserGroupBaseDataObject userGroup in helper.Broker[typeof(UserGroupBaseDataObject)])
                {
                    // Remember all event types that have been inserted into the event permission graph
                    // working set while processing the event types of this particular user group,
                    List<EventTypeDataObject> processedEventTypes = new List<EventTypeDataObject>();

                    // First of all grant access to all event types.
                    foreach (EventTypeDataObject eventType in helper.Broker[typeof(EventTypeDataObject)])
                    {
                        // The step starts from a full grant of every event type for the group; the
                        // denials below then narrow it down.
                        userGroup.EventPermissions.Grant(eventType);
                    }

                    // Get all DeviceEventMappingDataObject references, which are no longer complete, i.e. either miss
                    // the event type or the referenced device.
                    ObjectId subjectId = userGroup.GetObjectId();
                    // FindRange enumerates only the mapping elements stored under this group's id
                    // for the relationship code, so each group sees its own mappings and no
                    // others.
                    IElementSet mappings = helper.Query.GetTypeSet(subjectRelationshipCode);
                    IEnumerator enumerator = mappings.FindRange(subjectId, subjectRelationshipCode);
                    while (enumerator.MoveNext())
                    {
                        // Get Identifiable elements of the device, event type and subject.
                        IElement identifiable = (IElement)enumerator.Current;

                        // Get the referenced ids of the device, event type.
                        ObjectId deviceId = (ObjectId)helper.GetMemberValue(identifiable.RefId, memberCode, ValueDataType.ObjectId);
                        // Both ids are resolved through the broker; a mapping is ignored unless
                        // both the device and the event type still exist.
                        ObjectId eventTypeId = (ObjectId)helper.GetMemberValue(identifiable.RefId, selectedObjectMemberCode, ValueDataType.ObjectId);

                        // Get device and event type.
                        CoreDataObject device = helper.Broker.GetObjectById<CoreDataObject>(deviceId);
                        EventTypeDataObject selectedObjectReference = helper.Broker.GetObjectById<EventTypeDataObject>(eventTypeId);
                        if (device != null && selectedObjectReference != null)
                        {
                            // Deny device and event type.
                            userGroup.EventPermissions.Deny(selectedObjectReference, device);
                            // An event type is recorded once, however many of its devices were
                            // denied, so the second pass checks it a single time.
                            if (!processedEventTypes.Contains(selectedObjectReference))
                            {
                                processedEventTypes.Add(selectedObjectReference);
                            }
                        }
                    }

                    // Example: an event type is denied for all three existing devices of its
                    // device type; IsAuthorized is false for each, noAccessAtAll stays true and
                    // the type is denied as a whole. If even one device stays authorized, the loop
                    // breaks early and only the per-device denials remain.
                    foreach (EventTypeDataObject eventType in processedEventTypes)
                    {
                        // DeviceDataObject holds a type name that Type.GetType resolves; the
                        // broker then enumerates every stored object of that device type.
                        Type deviceType = Type.GetType(eventType.DeviceDataObject);
                        bool noAccessAtAll = true;
                        foreach (CoreDataObject device in helper.Broker[deviceType])
                        {
                            if (userGroup.EventPermissions.IsAuthorized(eventType, device))
                            {
                                noAccessAtAll = false;
                                break;
                            }
                        }

                        if( noAccessAtAll )
                        {
                            userGroup.EventPermissions.Deny(eventType);
                        }
                    }
                }

                return true;
            }
            else if (majorVersion == 12) // New directive packages
            {
                foreach (UserGroupDataObject userGroup in helper.Broker[typeof(UserGroupDataObject)])
                {
                    UserGroupDirectiveObject groupDirective = Helper.GetUserGroupDirectives(helper.Broker, userGroup);
                    groupDirective.AudioIntercom = true;
                    groupDirective.MaximizeOpClient = true;
                    groupDirective.ManualAlarmRecording = true;
                }

                return true;
            }
            else if (majorVersion == 13)
            {
                // Monitor1 to Monitor4 used to reference MonitorLayoutDataObject instances; the
                // step reads each reference's raw ObjectId, then that layout's Name, and writes
                // the name back into the same property as a string.
                TypeCode monitor1MemberCode = TypeManager.CreateMemberCode(typeof(MonitorSetupDataObject), "Monitor1", typeof(MonitorLayoutDataObject));
                TypeCode monitor2MemberCode = TypeManager.CreateMemberCode(typeof(MonitorSetupDataObject), "Monitor2", typeof(MonitorLayoutDataObject));
                TypeCode monitor3MemberCode = TypeManager.CreateMemberCode(typeof(MonitorSetupDataObject), "Monitor3", typeof(MonitorLayoutDataObject));
                TypeCode monitor4MemberCode = TypeManager.CreateMemberCode(typeof(MonitorSetupDataObject), "Monitor4", typeof(MonitorLayoutDataObject));
                TypeCode layoutNameMemberCode = TypeManager.CreateMemberCode(typeof(MonitorLayoutDataObject), "Name", typeof(string));

                // update the MonitorSetup object of each user group
                foreach( UserGroupBaseDataObject userGroup in helper.Broker[typeof(UserGroupBaseDataObject)] )
                {
                    // Every group is expected to have a MonitorSetup here, which steps 2 and 20
                    // create for groups that lacked one.
                    MonitorSetupDataObject monitorSetup = userGroup.MonitorSetup;

                    // Monitor1
                    ObjectId monitor1ObjectId = (ObjectId)helper.GetMemberValue(monitorSetup.GetObjectId(), monitor1MemberCode, ValueDataType.ObjectId);
                    string monitor1Name = (string)helper.GetMemberValue(monitor1ObjectId, layoutNameMemberCode, ValueDataType.String);
                    monitorSetup.Monitor1 = monitor1Name ?? string.Empty;    // assign empty or explicit supplied name

                    // Monitor2
                    ObjectId monitor2ObjectId = (ObjectId)helper.GetMemberValue(monitorSetup.GetObjectId(), monitor2MemberCode, ValueDataType.ObjectId);
                    string monitor2Name = (string)helper.GetMemberValue(monitor2ObjectId, layoutNameMemberCode, ValueDataType.String);
                    monitorSetup.Monitor2 = monitor2Name ?? string.Empty;    // assign empty or explicit supplied name

                    // Monitor3
                    ObjectId monitor3ObjectId = (ObjectId)helper.GetMemberValue(monitorSetup.GetObjectId(), monitor3MemberCode, ValueDataType.ObjectId);
                    string monitor3Name = (string)helper.GetMemberValue(monitor3ObjectId, layoutNameMemberCode, ValueDataType.String);
                    monitorSetup.Monitor3 = monitor3Name ?? string.Empty;    // assign empty or explicit supplied name

                    // Monitor4
                    ObjectId monitor4ObjectId = (ObjectId)helper.GetMemberValue(monitorSetup.GetObjectId(), monitor4MemberCode, ValueDataType.ObjectId);
                    string monitor4Name = (string)helper.GetMemberValue(monitor4ObjectId, layoutNameMemberCode, ValueDataType.String);
                    monitorSetup.Monitor4 = monitor4Name ?? string.Empty;    // assign empty or explicit supplied name
                }

                return true;
            }
            else if (majorVersion == 14)
            {
                // Step 14 contains step 13: if 13 reports failure, 14 returns false before any
                // camera directive is changed.
                if (Upgrade(helper, 13) == false)
                {
                    return false;
                }

                // Adjust the CameraDataDirectiveObject object
                foreach (CameraDataDirectiveObject cameraDirective in helper.Broker[typeof(CameraDataDirectiveObject)])
                {
                    // Every stored camera directive gets manual recording and export enabled,
                    // whatever group it belongs to.
                    cameraDirective.ManualRecording = true;
                    cameraDirective.Export = true;
                }
                return true;
            }
            else if (majorVersion == 15)
            {
                foreach (UserGroupBaseDataObject userGroup in helper.Broker[typeof(UserGroupBaseDataObject)])
                {
                    UserGroupDirectiveObject groupDirective = Helper.GetUserGroupDirectives(helper.Broker, userGroup);
                    // Unlike step 12, this iterates UserGroupBaseDataObject, so groups of every
                    // derived type get AccessVrmMonitor.
                    groupDirective.AccessVrmMonitor = true;
                }
                return true;
            }
            else if (majorVersion == 16) // New decoder and matrix API
            {
                return true;
            }
            else if( majorVersion == 17 )
            {
                // Filters directives by a Target matching the admin group type and takes the first
                // match; only that directive gets the logbook flags here, while step 27 later sets
                // them on all group directives.
                UserGroupDirectiveObject adminDir = helper.Broker[typeof(UserGroupDirectiveObject)].Filter("Target", new object[] { typeof(UserGroupAdminDataObject) }).GetFirst<UserGroupDirectiveObject>();
                adminDir.LogbookExport = true;
                adminDir.LogbookImportAndSearch = true;
                return true;
            }
            else if (majorVersion == 18)
            {
                // Adds a camera directive for each camera to each four-eyes group that lacks one.
                // The work grows with cameras times groups times directives: for example 100
                // cameras, 5 groups and 20 directives per group give up to 10,000 checks.
                foreach (CameraDataObject cam in helper.Broker[typeof(CameraDataObject)])
                {
                    foreach( FourEyesGroupDataObject fourEyesGroup in helper.Broker[typeof(FourEyesGroupDataObject)] )
                    {
                        bool camPermissionFound = false;

                        foreach( DirectiveObject directiveObject in fourEyesGroup.DirectiveObjects)
                        {
                            // Exact type equality is used, so a directive of a type derived from
                            // CameraDataDirectiveObject does not count as a match.
                            if( ( directiveObject.GetType() == typeof(CameraDataDirectiveObject)) && directiveObject.Target.Equals(cam)  )
                            {
                                camPermissionFound = true;
                                break;
                            }
                        }

                        if( !camPermissionFound )
                        {
                            CameraDataDirectiveObject directiveObject = new CameraDataDirectiveObject(true);
                            directiveObject.Target = cam;
                            // The new directive's Target is set to the camera before it joins the
                            // group's list.
                            fourEyesGroup.DirectiveObjects.Add( directiveObject );
                        }
                    }
                }
                return true;
            }
            else if (majorVersion == 19)
            {
                // Steps 19 to 24 apply to FourEyesGroupDataObject the changes that steps 12, 2, 3,
                // 4, 5 and 15 made for the other user groups, in the same form.
                foreach (FourEyesGroupDataObject fourEyesGroup in helper.Broker[typeof(FourEyesGroupDataObject)])
                {
                    UserGroupDirectiveObject groupDirective = Helper.GetUserGroupDirectives(helper.Broker, fourEyesGroup);
                    groupDirective.AudioIntercom = true;
                    groupDirective.MaximizeOpClient = true;
                    groupDirective.ManualAlarmRecording = true;
                }

                return true;
            }
            else if (majorVersion == 20)
            {
                // Add MonitorSetups for all unrestricted FourEyesGroups
                foreach (FourEyesGroupDataObject FourEyesGroup in helper.Broker[typeof(FourEyesGroupDataObject)])
                {
                    if (FourEyesGroup.MonitorSetup == null)
                    {
                        MonitorSetupDataObject monitorSetup = new MonitorSetupDataObject();
                        SetDefaultLayoutUpgrade(monitorSetup);
                        FourEyesGroup.MonitorSetup = monitorSetup;
                    }
                }
                return true;
            }
            else if (majorVersion == 21)
            {
                // CollaborationDirective
                foreach (FourEyesGroupDataObject fourEyesGroup in helper.Broker[typeof(FourEyesGroupDataObject)])
                {
                    UserGroupDirectiveObject groupDirective = Helper.GetUserGroupDirectives(helper.Broker, fourEyesGroup);
                    if (!fourEyesGroup.DirectiveObjects.Contains(groupDirective))
                    {
                        fourEyesGroup.DirectiveObjects.Add(groupDirective);
                    }

                    groupDirective.CloseOperatorClient = true;
                    groupDirective.LimitPlaybackAccess = -1;
                }
                return true;
            }
            else if (majorVersion == 22)
            {
                // Create a copy of the inner authorized objects list
                // All authorized logical tree nodes must be re-added if its LinkedObject is authorized
                // It ensures that the DB model view updates authmember keys
                foreach (FourEyesGroupDataObject FourEyesGroup in helper.Broker[typeof(FourEyesGroupDataObject)])
                {
                    ArrayList tmpAuthObjects = new ArrayList(FourEyesGroup.AuthorizedObjects);
                    foreach (DataObject authobject in tmpAuthObjects)
                    {
                        if (authobject is LogicalTreeNode)
                        {
                            if (((LogicalTreeNode)authobject).LinkedObject != null)
                            {
                                if (!FourEyesGroup.AuthorizedObjects.Contains(((LogicalTreeNode)authobject).LinkedObject as DataObject))
                                {
                                    FourEyesGroup.AuthorizedObjects.Remove(authobject as LogicalTreeNode);
                                    FourEyesGroup.AuthorizedObjects.Add(authobject as LogicalTreeNode);
                                }
                            }
                        }
                    }
                }
                return true;
            }
            else if (majorVersion == 23)
            {
                // Same member pairing as step 5 but with codes built on FourEyesGroupDataObject;
                // InnerAuthorizedEventObjectList is not among the six members paired here.
                TypeCode mc = TypeManager.CreateMemberCode(typeof(FourEyesGroupDataObject), "UserProfile", typeof(UserProfileDataObject));
                helper.MemberCopy(typeof(UserGroupBaseDataObject), "UserProfile", mc);
                mc = TypeManager.CreateMemberCode(typeof(FourEyesGroupDataObject), "MonitorSetup", typeof(DataObject));
                helper.MemberCopy(typeof(UserGroupBaseDataObject), "MonitorSetup", mc);
                mc = TypeManager.CreateMemberCode(typeof(FourEyesGroupDataObject), "LogonTaskSchedule", typeof(DataObject));
                helper.MemberCopy(typeof(UserGroupBaseDataObject), "LogonTaskSchedule", mc);
                mc = TypeManager.CreateMemberCode(typeof(FourEyesGroupDataObject), "InnerAuthorizedObjectList", typeof(DataObject));
                helper.MemberCopy(typeof(UserGroupBaseDataObject), "InnerAuthorizedObjectList", mc);
                mc = TypeManager.CreateMemberCode(typeof(FourEyesGroupDataObject), "DirectiveObjects", typeof(DataObject));
                helper.MemberCopy(typeof(UserGroupBaseDataObject), "DirectiveObjects", mc);
                mc = TypeManager.CreateMemberCode(typeof(FourEyesGroupDataObject), "Description", typeof(string));
                helper.MemberCopy(typeof(UserGroupBaseDataObject), "Description", mc);

                return true;
            }
            else if (majorVersion == 24)
            {
                foreach (FourEyesGroupDataObject fourEyesGroup in helper.Broker[typeof(FourEyesGroupDataObject)])
                {
                    UserGroupDirectiveObject groupDirective = Helper.GetUserGroupDirectives(helper.Broker, fourEyesGroup);
                    groupDirective.AccessVrmMonitor = true;
                }
                return true;
            }
            else if (majorVersion == 25) // New decoder and matrix types for 4 eyes master and confirmer
            {
                return true;
            }
            else if (majorVersion == 26)
            {
                // try to remove unused permission records by removing devices that do not exist anymore
                foreach (EventTypePermission permissionRecord in helper.Broker[typeof(EventTypePermission)])
                {
                    // Iterates a snapshot array of the denied devices rather than the live
                    // DeniedDevices collection.
                    foreach (CoreDataObject deniedDevice in permissionRecord.DeniedDevices.ToArray())
                    {
                        // Note: not checking that the event type exists anymore as this is also dependency
                        //  and leading to disappearing permissions if an event type was removed due to some sort
                        //  of migration fail

                        IList<DependencyInfo> dependencies = deniedDevice.GetDependencies();
                        foreach (DependencyInfo dependency in dependencies)
                        {
                            // The dependency's type code is resolved back to a class type so the
                            // two checks below can be made on it.
                            Type classType = TypeManager.GetClassType(dependency.ObjectId.TypeCode);

                            // permission records reference deniedDevice via permission set
                            // and deniedDevice references permission set via specific permission object
                            // so we need to remove dependencies of specific permission objects
                            // but not the dependency that deniedDevice has to the permission set
                            bool isPermissionObject = classType.IsSubclassOf(typeof(EventTypePermission));
                            // Example: a dependency whose class derives from EventTypePermission
                            // is removed; one whose class is exactly EventTypePermission is
                            // removed only when its Binding is None; any other dependency is kept.
                            // Only dependency entries are removed; no data object is deleted here.
                            bool isPermissionSet = classType == typeof(EventTypePermission) && dependency.Binding == Binding.None;

                            if (isPermissionObject || isPermissionSet)
                            {
                                // remove dependency only and do not delete anything
                                deniedDevice.RemoveDependency(dependency);
                            }
                        }
                    }
                }

                return true;
            }
            else if (majorVersion == 27)
            {
                // New directives LogbookExport and LogbookImportAndSearch
                foreach (UserGroupDirectiveObject userGroup in helper.Broker[typeof(UserGroupDirectiveObject)])
                {
                    userGroup.LogbookExport = true;
                    userGroup.LogbookImportAndSearch = true;
                }
                return true;
            }
            else if (majorVersion == 28)
            {
                foreach (UserGroupDirectiveObject userGroup in helper.Broker[typeof(UserGroupDirectiveObject)])
                {
                    userGroup.SetReferenceImage = true;
                    // AlarmDisplay starts equal to AlarmProcessing, so a group's ability to
                    // display alarms matches its existing ability to process them.
                    userGroup.AlarmDisplay = userGroup.AlarmProcessing;
                }
                return true;
            }
            else if (majorVersion == 29)
            {
                foreach (UserGroupDirectiveObject userGroup in helper.Broker[typeof(UserGroupDirectiveObject)])
                {
                    DataObject target = userGroup.Target;
                    // The value is overwritten in both directions: true for directives targeting a
                    // predefined group, false for all others.
                    if (target is UserGroupPredefinedDataObject)
                    {
                        userGroup.SelectAreaForReferenceImage = true;
                    }
                    else
                    {
                        userGroup.SelectAreaForReferenceImage = false;
                    }
                }
                return true;
            }
            else if (majorVersion == 30)
            {
                // ApplyKeys is run with the broker on every group's directive list, groups of all
                // derived types included.
                foreach (UserGroupBaseDataObject userGroup in helper.Broker[typeof(UserGroupBaseDataObject)])
                {
                    // Apply the keys to the subject
                    userGroup.DirectiveObjects.ApplyKeys(helper.Broker);
                }
                return true;
            }
            else if (majorVersion == 31)
            {
                foreach (UserProfileDataObject userProfile in helper.Broker[typeof(UserProfileDataObject)])
                {
                    // The old FavoritesTree member still points to a root from the Trees.Obsolete
                    // namespace; its id is read raw through a member code and the old root loaded
                    // from the broker.
                    TypeCode typeCode = TypeManager.CreateMemberCode(typeof(UserProfileDataObject), "FavoritesTree", typeof(FavoritesTreeNodeRoot));
                    ObjectId objectId = (ObjectId)helper.GetMemberValue(userProfile.GetObjectId(), typeCode, ValueDataType.ObjectId);
                    FavoritesTreeNodeRoot oldFavoritesTreeNodeRoot = helper.Broker.GetObjectById<FavoritesTreeNodeRoot>(objectId);

                    // The new root takes over the old root's internal display name and criteria;
                    // children are rebuilt recursively by AddChildNodes.
                    FavoritesTreeRoot newFavoritesTreeNodeRoot = new FavoritesTreeRoot();
                    newFavoritesTreeNodeRoot.InternalDisplayName = oldFavoritesTreeNodeRoot.InternalDisplayName;
                    newFavoritesTreeNodeRoot.Criteria = oldFavoritesTreeNodeRoot.Criteria;
                    foreach (FavoritesTreeNode node in oldFavoritesTreeNodeRoot.Children)
                    {
                        AddChildNodes(node, newFavoritesTreeNodeRoot, helper.Broker);
                    }

                    // Read is given a fresh UserPreferences as its second argument; the converted
                    // tree is then stored as a string entry, together with FileFormatVersion 1 and
                    // a SaveCounter reset to 0.
                    UserPreferences fileContent = (UserPreferences)userProfile.Read("UserPreferences", new UserPreferences());
                    fileContent.OfTypeString()["FavoritesTree"] = TreePackage.SerializeFavoritesTree(newFavoritesTreeNodeRoot, helper.Broker);
                    fileContent.OfTypeInt()["FileFormatVersion"] = 1;
                    fileContent.OfTypeInt()["SaveCounter"] = 0;

                    // The owning user is looked up only to make the log message readable; when no
                    // user references the profile, the profile id is logged instead.
                    UserDataObject userDataObject = helper.Broker[typeof(UserDataObject)].Filter("UserProfile", new object[] { userProfile }).GetFirst<UserDataObject>();

                    string logMsg;
                    if (userDataObject != null)
                    {
                        logMsg = string.Format("Creating user preferences file for login name  {0}", userDataObject.LoginName);
                    }
                    else
                    {
                        logMsg = string.Format("Creating user preferences file for UserProfileDataObject {0}", userProfile.Id);
                    }

                    Logger.Info(logMsg);
                    // The file is written whether or not a user was found, one file per profile,
                    // named by the profile id.
                    SaveUserDataOnServer(userProfile.Id, fileContent);
                }

                return true;
            }
            else if (majorVersion == 32)
            {
                // Remove all illegal authorized objects. It can happen that a logical tree node for a video protection, pb access, export,...
                // is in the authorized objects list. Only logical tree nodes for device restrictions are allowed.
                foreach (UserGroupBaseDataObject userGroup in helper.Broker[typeof(UserGroupBaseDataObject)])
                {
                    // Works on the inner value list directly; entries to remove are collected
                    // first and removed after enumeration, so the list is not changed while it is
                    // being enumerated.
                    IValueList innerAutList = userGroup.AuthorizedObjects.innerList;
                    List<DataObject> itemsToRemove = new List<DataObject>();
                    foreach (DataObject objectRef in innerAutList)
                    {
                        // Only four kinds of entries survive: decoder channels, logical tree
                        // nodes, matrix outputs and event types; any other object is removed.
                        if (!(objectRef is DecoderChannelDataObject) &&
                            !(objectRef is LogicalTreeNode) &&
                            !(objectRef is IMatrixOutput) &&
                            !(objectRef is EventTypeDataObject))
                        {
                            itemsToRemove.Add(objectRef);
                        }
                    }
                    foreach (DataObject dataObject in itemsToRemove)
                    {
                        innerAutList.RemoveAll(dataObject);
                    }
                }
                return true;
            }
            else if (majorVersion == 33)
            {
                // Use packed members for permissions
                helper.MigrateToBitMembers(typeof(DirectiveObject));
                // The base directive type and both derived directive types are migrated, each by
                // its own call.
                helper.MigrateToBitMembers(typeof(CameraDataDirectiveObject));
                helper.MigrateToBitMembers(typeof(UserGroupDirectiveObject));

                return true;
            }
            else if (majorVersion == 34)
            {
                UserGroupBaseDataObjectMigration.MigrateToMajorVersion34LogicalTreeNodes(helper.Broker);
                return true;
            }
            else if(majorVersion == 35)
            {
                // Use packed members for permissions
                helper.MigrateToBitMembers(typeof(CameraPermissionDataObject));

                // Every group is collected first; the single Upgrade call then processes the whole
                // collection.
                UpgradeCameraDirectiveObjects upgradeCameraDirectiveObjects = new UpgradeCameraDirectiveObjects();
                foreach (UserGroupBaseDataObject userGroupBaseDataObject in helper.Broker[typeof(UserGroupBaseDataObject)])
                {
                    upgradeCameraDirectiveObjects.Add(userGroupBaseDataObject);
                }
                upgradeCameraDirectiveObjects.Upgrade();

                // rename user profile files for ldap users from displayName to UserProfileDataObject id (GetBaseId())
                foreach (UserProfileDataObject userProfile in helper.Broker[typeof(UserProfileDataObject)])
                {
                    // Only profiles with a ProfileKey starting with "LDAP_" are handled; their
                    // file moves from a name built from GetBaseId to one built from Id.
                    if (!string.IsNullOrEmpty(userProfile.ProfileKey) && userProfile.ProfileKey.StartsWith("LDAP_"))
                    {
                        Guid oldFileName = userProfile.GetBaseId();
                        Guid newFileName = userProfile.Id;
                        string oldFullFilename = GetFullUserDataFileName(oldFileName);
                        string newFullFilename = GetFullUserDataFileName(newFileName);

                        try
                        {
                            // An existing target file wins and the old file stays where it is; any
                            // exception, such as a missing source file for File.Move, is logged
                            // and the loop continues, so the step still returns true.
                            if (File.Exists(newFullFilename))
                            {
                                Logger.InfoFormat("Not renaming {0} to {1} because new file already exists", oldFileName, newFileName);
                            }
                            else
                            {
                                Logger.InfoFormat("Renaming {0} to {1}", oldFileName, newFileName);
                                File.Move(oldFullFilename, newFullFilename);
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.ErrorFormat("Renaming {0} to {1} FAILD with {2}", oldFileName, newFileName, ex);
                        }
                    }
                }
                return true;
            }
            else if(majorVersion == 36)
            {
                // Move to minutes
                foreach (UserGroupDirectiveObject userGroup in helper.Broker[typeof(UserGroupDirectiveObject)])
                {
                    // Example: a stored 5 becomes 300; 0 and negative values such as the -1 set by
                    // steps 3 and 21 stay unchanged.
                    if (userGroup.LimitPlaybackAccess > 0)
                    {
                        userGroup.LimitPlaybackAccess *= 60;
                    }
                }

                return true;
            }
            else if (majorVersion == 37)
            {
                // New directives InterruptScreenSaver, AlarmMode, AlarmPlaybackRewindTime, AlarmAudioRepeatTime, RepeatAlarmAudio
                SystemSettingsDataObject systemSettings = (SystemSettingsDataObject)helper.Broker[typeof(SystemSettingsDataObject)].GetFirst();
                foreach (UserGroupDirectiveObject userGroup in helper.Broker[typeof(UserGroupDirectiveObject)])
                {
                    userGroup.InterruptScreenSaver = systemSettings.InterruptScreenSaver;
                    userGroup.AlarmMode = systemSettings.AlarmMode;
                    userGroup.AlarmPlaybackRewindTime = systemSettings.AlarmPlaybackRewindTime;
                    userGroup.AlarmAudioRepeatTime = systemSettings.AlarmAudioRepeatTime;
                    userGroup.RepeatAlarmAudio = systemSettings.RepeatAlarmAudio;
                }
                return true;
            }
            else if (majorVersion == 38)
            {
                // New directive (inactivity logoff), changes in underlying objects (coding flags))
                return true;
            }
            else if (majorVersion == 39)
            {
                // New objects CompoundEventTriggerTypeDataObject (coded in V40, but it is more clean to handle it here)
                return true;
            }
            else if (majorVersion == 40)
            {
                // New member inactivity logoff time in user group object
                foreach (UserGroupDirectiveObject directive in helper.Broker[typeof(UserGroupDirectiveObject)])
                {
                    // Inactivity logoff starts disabled for every group, with a preset time of 10
                    // ready for when it is enabled.
                    directive.InactivityLogOffEnabled = false;
                    directive.InactivityLogOffTime = 10;
                }
                return true;
            }
            else if (majorVersion == 41)
            {
                // New directive change password
                foreach (UserGroupDirectiveObject directive in helper.Broker[typeof(UserGroupDirectiveObject)])
                {
                    // Every group is allowed to change its password after this step.
                    directive.ChangePassword = true;
                }
                return true;
            }
            else if (majorVersion == 42)
            {
                // New directives UnprotectVideo
                foreach (UserGroupDirectiveObject directive in helper.Broker[typeof(UserGroupDirectiveObject)])
                {
                    // Unprotect permission mirrors the existing protect permission, group by
                    // group.
                    directive.UnprotectVideo = directive.ProtectVideo;
                }
                return true;
            }
            else if (majorVersion == 43)
            {
                // New directives ExportAsfVideo
                foreach (UserGroupDirectiveObject directive in helper.Broker[typeof(UserGroupDirectiveObject)])
                {
                    // ASF export follows the existing general export permission.
                    directive.ExportAsfVideo = directive.ExportVideo;
                }
                return true;
            }
            else if (majorVersion == 44)
            {
                // New directives
                foreach (UserGroupDirectiveObject directive in helper.Broker[typeof(UserGroupDirectiveObject)])
                {
                    // All three new intrusion panel area permissions start granted for every
                    // group.
                    directive.IntrusionPanelArmAreas = true;
                    directive.IntrusionPanelForceArmAreas = true;
                    directive.IntrusionPanelDisarmAreas = true;
                }
                return true;
            }
            else if (majorVersion == 45)
            {
                // New directives
                foreach (UserGroupDirectiveObject directive in helper.Broker[typeof(UserGroupDirectiveObject)])
                {
                    // Silencing bells follows the disarm permission granted in step 44, so it is
                    // true unless disarm was cleared in between.
                    directive.IntrusionPanelSilenceBellsForAreas = directive.IntrusionPanelDisarmAreas;
                }
                return true;
            }
            else if (majorVersion == 46)
            {
                // New directives
                foreach (UserGroupDirectiveObject directive in helper.Broker[typeof(UserGroupDirectiveObject)])
                {
                    // The three new door permissions start granted for every group.
                    directive.IntrusionPanelUnlockDoors = true;
                    directive.IntrusionPanelSecureAndUnsecureDoors = true;
                    directive.IntrusionPanelCycleDoors = true;
                }
                return true;
            }
            else if (majorVersion == 47)
            {
                // UseComplexPassword
                foreach (UserProfileDataObject userProfile in helper.Broker[typeof(UserProfileDataObject)])
                {
                    // Example: PasswordLength 0 gives false, 8 gives true; only the length
                    // decides.
                    userProfile.UseComplexPassword = userProfile.PasswordLength > 0;
                }
                return true;
            }
            else if (majorVersion == 48)
            {
                // New directives
                foreach (UserGroupDirectiveObject directive in helper.Broker[typeof(UserGroupDirectiveObject)])
                {
                    directive.IntrusionPanelBypassPoints = true;
                }
                return true;
            }
            else if (majorVersion == 49)
            {
                // New directives for video restrictions
                UserGroupAdminDataObject adminGroup = helper.Broker[typeof(UserGroupAdminDataObject)].GetFirst<UserGroupAdminDataObject>();
                UserGroupDirectiveObject adminDirective = Helper.GetUserGroupDirectives(helper.Broker, adminGroup);
                adminDirective.RestrictVideo = true;
                adminDirective.UnrestrictVideo = true;
                return true;
            }
            else if (majorVersion == 50)
            {
                // Change the users of the admin group to security 2.0 password
                UserGroupAdminDataObject adminGroup = helper.Broker[typeof(UserGroupAdminDataObject)].GetFirst<UserGroupAdminDataObject>();
                // Every user in that admin group is switched to complex passwords; users of other
                // groups keep their value.
                foreach (UserDataObject userDo in adminGroup.Users)
                {
                    userDo.UserProfile.UseComplexPassword = true;
                }
                return true;
            }
            else if (majorVersion == 51)
            {
                // Move preview row to 5 in case of config client is upgraded but migration to client 2.0 is not woked before
                foreach (UserGroupBaseDataObject userGroupBaseDataObject in helper.Broker[typeof(UserGroupBaseDataObject)])
                {
                    // All five row limits are set to 5 for every group, replacing the 2 that
                    // SetDefaultLayoutUpgrade wrote in steps 2 and 20.
                    userGroupBaseDataObject.MonitorSetup.Monitor1MaxCameoRows = 5;
                    userGroupBaseDataObject.MonitorSetup.Monitor2MaxCameoRows = 5;
                    userGroupBaseDataObject.MonitorSetup.Monitor3MaxCameoRows = 5;
                    userGroupBaseDataObject.MonitorSetup.Monitor4MaxCameoRows = 5;
                    userGroupBaseDataObject.MonitorSetup.MaxPlaybackCameoRows = 5;
                }
                return true;
            }
            else if (majorVersion == 52)
            {
                // New role based permissions: Fill new member ApplicationControl of UserGroupDataObject
                foreach (UserGroupBaseDataObject userGroupBaseDataObject in helper.Broker[typeof(UserGroupBaseDataObject)])
                {
                    // A group without a config permissions directive gets one, initialized with
                    // whether the group is an admin group, targeted at the group and added to its
                    // directives, so afterwards each group owns at least one.
                    ConfigPermissionsDirectiveObject directive = GetConfigPermissionDirectivesV52(helper.Broker, userGroupBaseDataObject);
                    if (directive == null)
                    {
                        directive = new ConfigPermissionsDirectiveObject();
                        directive.Initialize(userGroupBaseDataObject is UserGroupAdminDataObject);
                        directive.Target = userGroupBaseDataObject;
                        userGroupBaseDataObject.DirectiveObjects.Add(directive);
                    }
                }
                return true;
            }
            else if (majorVersion == 53)
            {
                // Introduced security settings

                foreach (UserGroupDataObject userGroup in helper.Broker[typeof(UserGroupDataObject)])
                {
                    // A new settings object replaces whatever the group had; the values below are
                    // only its starting point.
                    SecuritySettingsDataObject securitySettings = new SecuritySettingsDataObject();

                    // Settings which existed before security settings were introduced
                    securitySettings.PasswordComplexityCheckEnabled = true;
                    securitySettings.MinimumPasswordLengthEnabled = true;
                    securitySettings.MinimumPasswordLength = 10;
                    securitySettings.MaximumPasswordAgeCheckEnabled = false;
                    securitySettings.MaximumPasswordAgeInDays = 90;

                    // New security settings
                    securitySettings.AccountLockoutThresholdEnabled = false;
                    securitySettings.AccountLockoutThreshold = 10;
                    securitySettings.PasswordHistoryEnabled = false;
                    securitySettings.PasswordHistoryCapacity = 10;
                    securitySettings.OfflineClientDisabled = false;
                    securitySettings.OfflineModeAllowed = true;
                    userGroup.SecuritySettings = securitySettings;

                    // Example: three users of whom one uses complex passwords make the flag true;
                    // with none it stays false. Every user account is enabled along the way.
                    bool accountComplexPasswordCheckEnabled = false;
                    foreach (UserDataObject userData in userGroup.Users)
                    {
                        if (userData.UserProfile.UseComplexPassword)
                        {
                            accountComplexPasswordCheckEnabled = true;
                        }
                        // Enable all users' accounts
                        userData.UserProfile.AccountEnabled = true;
                    }
                    // These two assignments override the values set just above, so complexity
                    // depends on the group's users and minimum length ends up disabled.
                    userGroup.SecuritySettings.PasswordComplexityCheckEnabled = accountComplexPasswordCheckEnabled;
                    userGroup.SecuritySettings.MinimumPasswordLengthEnabled = false;

                    // Enable remote accounts
                    userGroup.UserProfile.AccountEnabled = true;
                }
                return true;
            }
            else if (majorVersion == 54)
            {
                // Changed default value of complex password requirement to enabled for users created remotely
                foreach (UserGroupDataObject userGroup in helper.Broker[typeof(UserGroupDataObject)])
                {
                    // Only remote groups whose profile already uses complex passwords are changed,
                    // and only towards true.
                    if (userGroup.UserGroupType == UserGroupType.Remote && userGroup.UserProfile.UseComplexPassword)
                    {
                        userGroup.SecuritySettings.PasswordComplexityCheckEnabled = true;
                    }
                }
                return true;
            }
            else if (majorVersion == 55)
            {
                UserGroupAdminDataObject adminGroup = helper.Broker[typeof(UserGroupAdminDataObject)].GetFirst<UserGroupAdminDataObject>();
                UserGroupDirectiveObject adminDirective = Helper.GetUserGroupDirectives(helper.Broker, adminGroup);
                adminDirective.SubjectManagement = true;
                return true;
            }
            else if(majorVersion == 56)
            {
                foreach (UserGroupBaseDataObject userGroupBaseDataObject in helper.Broker[typeof(UserGroupBaseDataObject)])
                {
                    // Stops at the first admin group found and sets ChangeSubjectGroups on the
                    // first config permissions directive targeting it.
                    UserGroupAdminDataObject admin = userGroupBaseDataObject as UserGroupAdminDataObject;
                    if (admin != null)
                    {
                        ConfigPermissionsDirectiveObject config = helper.Broker[typeof(ConfigPermissionsDirectiveObject)].Filter("Target", new object[] { userGroupBaseDataObject }).GetFirst<ConfigPermissionsDirectiveObject>();
                        config.ChangeSubjectGroups = true;
                        break;
                    }
                }
                return true;
            }
            else if(majorVersion == 57)
            {
                UserGroupAdminDataObject adminGroup = helper.Broker[typeof(UserGroupAdminDataObject)].GetFirst<UserGroupAdminDataObject>();
                UserGroupDirectiveObject adminDirective = Helper.GetUserGroupDirectives(helper.Broker, adminGroup);
                adminDirective.LogbookErasureOfAdditionalData = true;
                return true;
            }
            else if (majorVersion == 58)
            {
                foreach (UserGroupDirectiveObject userGroup in helper.Broker[typeof(UserGroupDirectiveObject)])
                {
                    userGroup.AccessChangeDoorMode = true;
                }
                return true;
            }
            else if (majorVersion == 59)
            {
                foreach (UserGroupDirectiveObject userGroup in helper.Broker[typeof(UserGroupDirectiveObject)])
                {
                    userGroup.AccessGrantAccess = true;
                }
                return true;
            }
            else if (majorVersion == 60)
            {
                foreach (UserGroupDataObject userGroup in helper.Broker[typeof(UserGroupDataObject)])
                {
                    // Relies on the SecuritySettings object that step 53 attached to every
                    // UserGroupDataObject.
                    SecuritySettingsDataObject securitySettings = userGroup.SecuritySettings;
                    securitySettings.AccountLockoutDurationEnabled = false;
                    securitySettings.AccountLockoutDurationInMinutes = 15;
                }
                // Change disabled user profiles into permanently disabled user profiles
                // we want to keep the behavior of user profiles that have been disabled.
                foreach (UserProfileDataObject userProfile in helper.Broker[typeof(UserProfileDataObject)])
                {
                    // Only accounts already disabled are changed; DateTime.MaxValue as the
                    // disabled-until time keeps them disabled.
                    if (!userProfile.AccountEnabled)
                    {
                        userProfile.AccountDisabledUntilUtcTime = DateTime.MaxValue;
                    }
                }

                return true;
            }
            else if (majorVersion == 61)
            {
                foreach (UserGroupDataObject userGroup in helper.Broker[typeof(UserGroupDataObject)])
                {
                    SecuritySettingsDataObject securitySettings = userGroup.SecuritySettings;
                    securitySettings.AccountLockoutCounterResetTimeSpanEnabled = false;
                    securitySettings.AccountLockoutCounterResetTimeSpanInMinutes = 15;
                }

                return true;
            }
            else if (majorVersion == 62)
            {
                // Steps 62 to 75 delegate to internal static methods that take the broker
                // directly, so they can also be run without a MigrationHelper.
                UpgradeV62(helper.Broker);
                return true;
            }
            else if (majorVersion == 63)
            {
                foreach (UserGroupDirectiveObject userGroup in helper.Broker[typeof(UserGroupDirectiveObject)])
                {
                    // Sets the new permission only where ASF export was allowed; it never clears
                    // it.
                    if(userGroup.ExportAsfVideo)
                    {
                        userGroup.ExportVideoToNonNativeFormat = true;
                    }
                }

                return true;
            }
            else if (majorVersion == 64)
            {
                UpgradeV64(helper.Broker);
                return true;
            }
            else if (majorVersion == 65)
            {
                UpgradeV65(helper.Broker);
                return true;
            }
            else if (majorVersion == 66)
            {
                UpgradeV66(helper.Broker);
                return true;
            }
            else if (majorVersion == 67)
            {
                UpgradeV67(helper.Broker);
                return true;
            }
            else if (majorVersion == 68)
            {
                UpgradeV68(helper.Broker);
                return true;
            }
            else if (majorVersion == 69)
            {
                UpgradeV69(helper.Broker);
                return true;
            }
            else if (majorVersion == 70)
            {
                UpgradeV70(helper.Broker);
                return true;
            }
            else if (majorVersion == 71)
            {
                UpgradeV71(helper.Broker);
                return true;
            }
            else if (majorVersion == 72)
            {
                UpgradeV72(helper.Broker);
                return true;
            }
            else if (majorVersion == 73)
            {
                UpgradeV73(helper.Broker);
                return true;
            }
            else if (majorVersion == 74)
            {
                UpgradeV74(helper.Broker);
                return true;
            }
            else if (majorVersion == 75)
            {
                UpgradeV75(helper.Broker);
                return true;
            }

            // Reached only for version numbers without a branch; the caller treats false as not
            // upgraded.
            return false;
        }

        // Returns null for a null group. Otherwise it returns the first config permissions
        // directive in the group's own list, and only when none is there does it query the broker
        // by Target, which may also yield null.
        private static ConfigPermissionsDirectiveObject GetConfigPermissionDirectivesV52(ObjectBroker broker, UserGroupBaseDataObject group)
        {
            if (group == null)
            {
                return null;
            }

            // Search within current directive objects to avoid query to DB.
            foreach (DirectiveObject directiveObject in group.DirectiveObjects)
            {
                // Found.
                ConfigPermissionsDirectiveObject cpdo = directiveObject as ConfigPermissionsDirectiveObject;
                if (cpdo != null)
                {
                    return cpdo;
                }
            }

            // None found
            return broker[typeof(ConfigPermissionsDirectiveObject)].Filter("Target", new object[] { group }).GetFirst<ConfigPermissionsDirectiveObject>();
        }

        // Recursively copies one old favorites node and its subtree below parentNode. A node whose
        // linked object cannot be resolved through the broker is skipped together with all of its
        // descendants. A structure node is replaced by a StructureNode carrying only its display
        // name. A null or empty internal display name falls back to GetDisplayName.
        private static void AddChildNodes(FavoritesTreeNode oldNode, ObjectRepository.Packages.Trees.FavoritesTreeNode parentNode, ObjectBroker broker)
        {
            object linkedObject = oldNode.GetLinkedObject(broker);
            if (linkedObject != null)
            {
                StructureNodeDataObject structureNodeDataObject = linkedObject as StructureNodeDataObject;
                if (structureNodeDataObject != null)
                {
                    linkedObject = new StructureNode(structureNodeDataObject.DisplayName);
                }

                ObjectRepository.Packages.Trees.FavoritesTreeNode newFavoritesTreeNode = new ObjectRepository.Packages.Trees.FavoritesTreeNode(linkedObject);
                newFavoritesTreeNode.Criteria = oldNode.Criteria;
                newFavoritesTreeNode.InternalDisplayName = oldNode.InternalDisplayName;
                if (newFavoritesTreeNode.InternalDisplayName == null || newFavoritesTreeNode.InternalDisplayName.Equals(String.Empty))
                {
                    newFavoritesTreeNode.InternalDisplayName = newFavoritesTreeNode.GetDisplayName();
                }

                // The parent link and the parent's child list are both set, so the new tree is
                // navigable in both directions before the recursion descends.
                newFavoritesTreeNode.Parent = parentNode;
                parentNode.Children.Add(newFavoritesTreeNode);

                foreach (FavoritesTreeNode node in oldNode.Children)
                {
                    AddChildNodes(node, newFavoritesTreeNode, broker);
                }
            }
        }

        // Writes the preferences in three passes on the same path: SOAP serialization with simple
        // assembly names, then compression, where the file with the added .gz suffix replaces the
        // plain one, then encoding of the compressed bytes. The encoded bytes are written from
        // position 0 of the same file.
        private static void SaveUserDataOnServer(Guid userProfileId, UserPreferences userPreferences)
        {
            string fullFileName = GetFullUserDataFileName(userProfileId);
            using (Stream stream = new FileStream(fullFileName, FileMode.Create, FileAccess.Write))
            {
                SoapFormatter soap = new SoapFormatter();
                soap.AssemblyFormat = FormatterAssemblyStyle.Simple;

                soap.Serialize(stream, userPreferences);
            }

            FileUtility.CompressFile(fullFileName);

            File.Delete(fullFileName);
            File.Move(fullFileName + ".gz", fullFileName);

            // Encrypt
            using (FileStream stream = new FileStream(fullFileName, FileMode.Open, FileAccess.ReadWrite))
            {
                byte[] data = CryptoHelper.Encode(stream);
                stream.Position = 0;
                stream.Write(data, 0, data.Length);
            }
        }

        // Builds the file path and creates the folder if it is absent. Example: a profile id
        // yields a name of the id's default 36-character Guid text plus ".dat"; since that text
        // contains no dot, ChangeExtension simply appends the extension.
        private static string GetFullUserDataFileName(Guid userProfileId)
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), UserDataFolder);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            path = Path.Combine(path, userProfileId.ToString());
            path = Path.ChangeExtension(path, ".dat");
            return path;
        }

        // Branch reintegration is not handled by this package: it always reports failure with -1
        // as the resulting version.
        public bool ReintegrateBranch(MigrationHelper helper, int newMajorVersion, string sourceBranch,
            out int resultingVersion)
        {
            resultingVersion = -1;

            return false;
        }

        /// <summary>
        /// Remove buffered recorded event permissions from all user groups
        /// </summary>
        /// <param name="broker">The broker</param>
        /// <param name="cameraDo">Camera data object</param>
        public static void RemoveBufferedRecordingEventSettings(IObjectBroker broker, CameraDataObject cameraDo)
        {
            Stopwatch watch = new Stopwatch();
            watch.Start();
            int count = 0;
            foreach (EventTypePermission eventTypePermissions in broker[typeof(EventTypePermission)])    // getter by type is fast
            {
                if (MatchBufferedRecordingEvents(eventTypePermissions.EventType))
                {
                    // The count includes every matching permission record, whether or not the
                    // camera was actually among its denied devices.
                    count++;
                    eventTypePermissions.DeniedDevices.Remove(cameraDo);
                }
            }
            watch.Stop();
            // Logged at debug level with the match count and the elapsed milliseconds.
            Logger.DebugFormat("time for removing {0} buffered storage event permissions {1} ms", count, watch.ElapsedMilliseconds);
        }

        // Two event types count as buffered-recording events, recognized by exact, case-sensitive
        // equality of their Name with the two constants.
        private static bool MatchBufferedRecordingEvents(EventTypeDataObject eventTypeDo)
        {
            // This constants need to be maintained manually and also in CameraDataObject.cs!
            const string StateId = "BufferStorageStateId";
            const string OverflowEventId = "BufferStorageOverflowEventId";
            if (eventTypeDo.Name == StateId) { return true; }
            if (eventTypeDo.Name == OverflowEventId) { return true; }
            return false;
        }

        // Default layout for setups created by steps 2 and 20: control and alarm both on monitor
        // 1, UI settings saved, and two cameo rows everywhere, which step 51 later raises to 5.
        private static void SetDefaultLayoutUpgrade(MonitorSetupDataObject monitorSetup)
        {
            monitorSetup.Monitor1 = @"Control";
            monitorSetup.Monitor2 = @"CameospaceLive";
            monitorSetup.Monitor3 = @"CameospaceQuad";
            monitorSetup.Monitor4 = @"CameospaceQuad";
            monitorSetup.ControlMonitorNr = 1;
            monitorSetup.AlarmMonitorNr = 1;
            monitorSetup.SaveUiSettings = true;
            monitorSetup.Monitor1MaxCameoRows = 2;
            monitorSetup.Monitor2MaxCameoRows = 2;
            monitorSetup.Monitor3MaxCameoRows = 2;
            monitorSetup.Monitor4MaxCameoRows = 2;
            monitorSetup.MaxPlaybackCameoRows = 2;
        }

        // Numbers LDAP-bound groups from 1 in ascending name order. Example: groups named "", "B"
        // and "A" get A=1 and B=2; blank names are skipped and use up no index.
        internal static void UpgradeV62(IObjectBroker broker)
        {
            int index = 0;
            foreach (UserGroupDataObject userGroup in broker[typeof(UserGroupDataObject)].Sort("LdapUserGroup ASC"))
            {
                if (!string.IsNullOrWhiteSpace(userGroup.LdapUserGroup))
                {
                    userGroup.LdapUserGroupIndex = ++index;
                }
            }
        }

        // Extends group authorizations to intrusion panel parents in two passes: points under an
        // area authorize that area, then areas, doors, outputs and points under a panel authorize
        // the panel.
        internal static void UpgradeV64(IObjectBroker broker)
        {
            LogicalTreeNode[] logicalTreeNodes = broker[typeof(LogicalTreeNode)].ToArray<LogicalTreeNode>();

            // Tree nodes whose linked point sits under an area; used in the first pass.
            List<LogicalTreeNode> intrusionPanelPointsControlledByArea = logicalTreeNodes.Where(n =>
            {
                IntrusionPanelPointDataObject ipp = n.LinkedObject as IntrusionPanelPointDataObject;
                return ipp != null && ipp.Parent is IntrusionPanelAreaDataObject;
            }).ToList();

            // Tree nodes whose linked area, door, output or point sits directly under a panel
            // device; used in the second pass.
            List<LogicalTreeNode> intrusionPanelChildDevices = logicalTreeNodes.Where( n =>
                (n.LinkedObject is IntrusionPanelAreaDataObject ||
                n.LinkedObject is IntrusionPanelDoorDataObject ||
                n.LinkedObject is IntrusionPanelOutputDataObject ||
                n.LinkedObject is IntrusionPanelPointDataObject) &&
                ((CompositeDeviceDataObject)n.LinkedObject).Parent is IntrusionPanelDeviceDataObject ).ToList();

            foreach (UserGroupDataObject userGroup in broker[typeof(UserGroupDataObject)])
            {
                // The Where filters are evaluated lazily when AuthorizeParentDevices enumerates
                // them, so the second call sees area nodes the first call just authorized and
                // grants their panel too.
                AuthorizeParentDevices(broker, userGroup,
                    intrusionPanelPointsControlledByArea.Where(n =>
                    {
                        return userGroup.HasAuthorization(n);
                    }));

                AuthorizeParentDevices(broker, userGroup,
                    intrusionPanelChildDevices.Where(n =>
                    {
                        return userGroup.HasAuthorization(n);
                    }));
            }
        }

        // For each authorized child device, every logical tree node linked to its parent is
        // authorized; nodes already authorized are left unchanged, so a parent reached from
        // several children is added once.
        private static void AuthorizeParentDevices(IObjectBroker broker, UserGroupDataObject userGroup, IEnumerable<LogicalTreeNode> childrenDevices)
        {
            // a) if user has access to an intrusion panel area or any of its points, grant access to the area too.
            // b) if user has access to an intrusion panel door, output, area or point, grant access to the panel too.
            foreach (CompositeDeviceDataObject parentDevice in childrenDevices.Select(n => n.LinkedObject).OfType<CompositeDeviceDataObject>())
            {
                LogicalTreeNode[] nodes = broker[typeof(LogicalTreeNode)].Filter("LinkedObject", new object[] { parentDevice.Parent }).ToArray<LogicalTreeNode>();
                foreach (LogicalTreeNode node in nodes)
                {
                    if (node != null && !userGroup.HasAuthorization(node))
                    {
                        userGroup.AddAuthorization(node);
                    }
                }
            }
        }

        internal static void UpgradeV65(IObjectBroker broker)
        {
            // Does nothing unless the configuration is a power viewer configuration; otherwise
            // every group directive gets both video restriction flags.
            if (!PowerViewerInformationProvider.IsPowerViewerConfiguration(broker))
            {
                return;
            }

            foreach (UserGroupDirectiveObject userGroup in broker[typeof(UserGroupDirectiveObject)])
            {
                userGroup.RestrictVideo = true;
                userGroup.UnrestrictVideo = true;
            }
        }

        // Groups without application permissions get a new object whose first setting follows
        // LogonToConfigClient; this reads the config directive that step 52 ensures every group
        // has.
        internal static void UpgradeV66(ObjectBroker broker)
        {
            foreach (UserGroupBaseDataObject group in broker[typeof(UserGroupBaseDataObject)])
            {
                ConfigPermissionsDirectiveObject configPermissions = GetConfigPermissionDirectivesV52(broker, group);
                if (group.ApplicationPermissions == null)
                {
                    group.ApplicationPermissions = new ApplicationPermissionsDataObject();
                    group.ApplicationPermissions.Initialize(configPermissions.LogonToConfigClient, true, true);
                }
            }
        }

        // Only the first admin group gets the two audit trail permissions; the loop ends right
        // after it.
        internal static void UpgradeV67(ObjectBroker broker)
        {
            foreach (UserGroupBaseDataObject group in broker[typeof(UserGroupBaseDataObject)])
            {
                if (group is UserGroupAdminDataObject)
                {
                    ConfigPermissionsDirectiveObject configPermissions = broker[typeof(ConfigPermissionsDirectiveObject)].Filter("Target", new object[] { group }).GetFirst<ConfigPermissionsDirectiveObject>();
                    configPermissions.ConfigureAuditTrailSettings = true;
                    configPermissions.AccessAuditTrailData = true;
                    break;
                }
            }
        }

        // Copies LogonToConfigClient into ConfigApi for every group, relying on the
        // ApplicationPermissions object that step 66 created.
        internal static void UpgradeV68(ObjectBroker broker)
        {
            foreach (UserGroupBaseDataObject group in broker[typeof(UserGroupBaseDataObject)])
            {
                ConfigPermissionsDirectiveObject configPermissions = GetConfigPermissionDirectivesV68(broker, group);
                group.ApplicationPermissions.ConfigApi = configPermissions.LogonToConfigClient;
            }
        }

        // Same first-admin-only pattern as step 67, here for workstation monitoring and
        // disconnecting.
        internal static void UpgradeV69(ObjectBroker broker)
        {
            foreach (UserGroupBaseDataObject group in broker[typeof(UserGroupBaseDataObject)])
            {
                if (group is UserGroupAdminDataObject)
                {
                    ConfigPermissionsDirectiveObject configPermissions = broker[typeof(ConfigPermissionsDirectiveObject)].Filter("Target", new object[] { group }).GetFirst<ConfigPermissionsDirectiveObject>();
                    configPermissions.AccessWorkstationMonitoring = true;
                    configPermissions.AllowDisconnectWorkstation = true;
                    break;
                }
            }
        }

        // Every group gains client SDK permission; each non-admin group also adds itself to its
        // own permitted operator groups, while admin groups do not.
        internal static void UpgradeV70(ObjectBroker broker)
        {
            foreach (UserGroupBaseDataObject group in broker[typeof(UserGroupBaseDataObject)])
            {
                group.ApplicationPermissions.HasClientSdkPermission = true;
                if (!(group is UserGroupAdminDataObject))
                {
                    group.ApplicationPermissions.PermittedOperatorGroups.Add(group);
                }
            }

        }

        // Same lookup as GetConfigPermissionDirectivesV52 but without the null-group guard, so a
        // null group would fail when its directives are read.
        private static ConfigPermissionsDirectiveObject GetConfigPermissionDirectivesV68(ObjectBroker broker, UserGroupBaseDataObject group)
        {
            // Search within current directive objects to avoid query to DB.
            foreach (DirectiveObject directiveObject in group.DirectiveObjects)
            {
                // Found.
                ConfigPermissionsDirectiveObject cpdo = directiveObject as ConfigPermissionsDirectiveObject;
                if (cpdo != null)
                {
                    return cpdo;
                }
            }

            // None found
            return broker[typeof(ConfigPermissionsDirectiveObject)].Filter("Target", new object[] { group }).GetFirst<ConfigPermissionsDirectiveObject>();
        }

        internal static void UpgradeV71(IObjectBroker broker)
        {
            // Only the first admin group's directive gets the threat-level reset permission.
            UserGroupAdminDataObject adminGroup             = broker[typeof(UserGroupAdminDataObject)].GetFirst<UserGroupAdminDataObject>();
            UserGroupDirectiveObject adminDirective         = Helper.GetUserGroupDirectives((ObjectBroker)broker, adminGroup);
            adminDirective.ResetThreatLevel                 = true;
        }

        internal static void UpgradeV72(IObjectBroker broker)
        {
            foreach(UserGroupBaseDataObject group in broker[typeof(UserGroupBaseDataObject)])
            {
                // The three new settings permissions each copy the group's existing
                // ConfigureUserGroups value, so a group that could configure user groups can now
                // configure all three.
                ConfigPermissionsDirectiveObject configPermissions   = Helper.GetConfigPermissionsDirectives(broker, group);
                bool configureUserGroups                             = configPermissions.ConfigureUserGroups;
                configPermissions.ConfigureLdapServerSettings        = configureUserGroups;
                configPermissions.ConfigureAccessTokenSettings       = configureUserGroups;
                configPermissions.ConfigureTrustedCertificateSettings = configureUserGroups;
            }
        }

        internal static void UpgradeV73(IObjectBroker broker)
        {
            foreach (UserGroupBaseDataObject group in broker[typeof(UserGroupBaseDataObject)])
            {
                if (group is UserGroupAdminDataObject)
                {
                    // Only the first admin group is allowed to export audit trail data.
                    ConfigPermissionsDirectiveObject configPermissions = broker[typeof(ConfigPermissionsDirectiveObject)].Filter("Target", new object[] { group }).GetFirst<ConfigPermissionsDirectiveObject>();
                    configPermissions.AccessExportAuditTrailData = true;
                    break;
                }
            }
        }

        internal static void UpgradeV74(IObjectBroker broker)
        {
            // Only the first admin group's directive gets the favorites and bookmarks sharing
            // permission.
            UserGroupAdminDataObject adminGroup = broker[typeof(UserGroupAdminDataObject)].GetFirst<UserGroupAdminDataObject>();
            UserGroupDirectiveObject adminDirective = Helper.GetUserGroupDirectives((ObjectBroker)broker, adminGroup);
            adminDirective.ShareFavoritesAndBookmarks = true;
            return;
        }

        // Reads the configuration switch, which defaults to true, and creates the PBKDF2 migration
        // engine; the three-argument overload accepts both values from its caller instead.
        internal static void UpgradeV75(ObjectBroker broker)
        {
            var migrateMd5HashesToStrongHashes = UpgradeV75MigrationHelper.IsMigrateMd5HashesToStrongHashesEnabled;
            UpgradeV75(broker, UpgradeV75MigrationHelper.CreateHashEngineForMigration(), migrateMd5HashesToStrongHashes);
        }

        // Works in two phases: first every group and profile is registered with a deferred hash
        // function and a deferred update, then RunMigration computes the hashes in parallel and
        // applies the updates one by one. A failure while hashing therefore leaves every data
        // object unchanged. With the switch on, MD5 hashes are wrapped in a PBKDF2 chain; with it
        // off, they are only reformatted into MD5 hash strings.
        internal static void UpgradeV75(
            ObjectBroker broker,
            UpgradeV75MigrationHelper.IHashEngineForMigration hashEngine,
            bool migrateMd5HashesToStrongHashes)
        {
            Logger.Info($"Starting migration of MD5 hashes in user-profiles to hash-strings; " +
                $"migrateMd5HashesToStrongHashes: {migrateMd5HashesToStrongHashes}");

            var startTime = DateTime.UtcNow;

            // Holds the deferred work in registration order; RunMigration processes this list in
            // that order.
            List<(Func<string> hashAction, Action<string> updateAction, string migrationLogMessageFormat)> migrationActions = new();

            void Migrate(CoreDataObject subject, Func<string> hashAction, Action<string> updateAction)
            {
                // The doubled braces leave a literal {0} placeholder, later filled with
                // "prepared." or "finished"; the number in parentheses is the list count before
                // adding, so the first entry shows (0).
                var migrationLogMessageFormat = $"({migrationActions.Count}) Migration of '{subject.GetType().Name}' with id '{subject.DataObjectId}' ({subject.DisplayName}) {{0}}";
                Logger.InfoFormat(migrationLogMessageFormat, "prepared.");
                migrationActions.Add((hashAction, updateAction, migrationLogMessageFormat));
            }

            // Stands in for groups or profiles that carry no stored MD5 hash.
            var md5HashOfEmptyString = LegacyPasswordUtility.Md5Hash(string.Empty);

            //we have to migrate UserProfileDataObjects which are part of userGroupBaseDataObject and userProfileDataObjects which do not have a userGroupBaseDataObject
            //we track profiles already migrated in this hashSet, hashing is expensive
            HashSet<UserProfileDataObject> migratedUserProfiles = new HashSet<UserProfileDataObject>();
            // Group profiles are handled first, so the profile loop below can skip them by
            // checking this set.
            foreach (var userGroupBaseDataObject in broker[typeof(UserGroupBaseDataObject)].Cast<UserGroupBaseDataObject>())
            {
                if (userGroupBaseDataObject.UserGroupType == UserGroupType.Remote)
                {
                    var md5Hash = userGroupBaseDataObject.RemoteUserGroupPassword ?? md5HashOfEmptyString;
                    // md5Hash and the loop variable are fresh for each iteration, so every closure
                    // keeps its own group's hash instead of the last one seen.
                    Func<string> toHashString = migrateMd5HashesToStrongHashes
                        ? () => hashEngine.Hash(md5Hash)
                        : () => UpgradeV75MigrationHelper.ConvertMd5HashToHashString(md5Hash);

                    // The update clears the remote password and the profile's MD5 hash and stores
                    // the new hash string on the group's profile.
                    Migrate(userGroupBaseDataObject, toHashString, passwordHashString =>
                    {
                        userGroupBaseDataObject.RemoteUserGroupPassword = null;
                        userGroupBaseDataObject.UserProfile.SetPasswordHashString(passwordHashString);
                        userGroupBaseDataObject.UserProfile.MD5Hash = null;
                    });
                }
                else
                {
                    // Non-remote groups get no hash action; their update receives null and only
                    // clears the profile's MD5 hash. Their profile still enters the set below, so
                    // the profile loop does not hash it again.
                    Migrate(userGroupBaseDataObject, hashAction: null, updateAction: _ => userGroupBaseDataObject.UserProfile.MD5Hash = null);
                }

                migratedUserProfiles.Add(userGroupBaseDataObject.UserProfile);
            }

            // Covers every profile not reached through a group; the set check also stops a profile
            // from being registered twice.
            foreach (var userProfileDataObject in broker[typeof(UserProfileDataObject)].Cast<UserProfileDataObject>())
            {
                var dataObjectToMigrate = userProfileDataObject;

                if (!migratedUserProfiles.Contains(dataObjectToMigrate))
                {
                    migratedUserProfiles.Add(dataObjectToMigrate);
                    var md5Hash = dataObjectToMigrate.MD5Hash;
                    // With no stored MD5, the strong path calls the string overload, producing a
                    // PBKDF2-only string with no MD5 entry, while the other path converts the MD5
                    // of the empty string.
                    Func<string> toHashString = migrateMd5HashesToStrongHashes
                        ? () => md5Hash != null ? hashEngine.Hash(md5Hash) : hashEngine.Hash(string.Empty)
                        : () => UpgradeV75MigrationHelper.ConvertMd5HashToHashString(md5Hash ?? md5HashOfEmptyString);

                    Migrate(
                        dataObjectToMigrate,
                        toHashString,
                        passwordHashString =>
                        {
                            dataObjectToMigrate.SetPasswordHashString(passwordHashString);
                            dataObjectToMigrate.MD5Hash = null;
                        });
                }
            }

            // Runs both phases; any exception it rethrows ends the step before the final log
            // entry.
            RunMigration();

            var elapsed = DateTime.UtcNow - startTime;
            // The count covers every profile in the set, including those of non-remote groups,
            // which only had their MD5 hash cleared.
            Logger.Info($"Finished migration of MD5 hashes in user-profiles to hash-strings; " +
                $"migration of {migratedUserProfiles.Count} user profiles took {elapsed:c}.");

            // Phase two: starts one task per hash action, waits for all of them, then applies the
            // updates sequentially on the calling thread in registration order.
            void RunMigration()
            {
                var startTime = DateTime.UtcNow;

                // Tasks start as the array is built; entries without a hash action keep a null
                // task and are not waited on.
                var actionsAndTasks = migrationActions
                    .Select(action => (hashTask: action.hashAction != null ? Task.Run(action.hashAction) : null, action.updateAction, action.migrationLogMessageFormat))
                    .ToArray();

                var tasks = actionsAndTasks
                    .Where(tuple => tuple.hashTask != null)
                    .Select(tuple => tuple.hashTask)
                    .ToArray();

                Logger.Info(
                    $"Starting execution of {tasks.Length} hash-actions in separate tasks; waiting for completion of tasks...");

                if (tasks.Any())
                {
                    try
                    {
                        // Task.WaitAll rethrows as an AggregateException if any task failed; a
                        // non-critical one is logged and rethrown, while critical exceptions skip
                        // the filter and propagate unlogged.
                        Task.WaitAll(tasks);
                    }
                    catch (Exception exception) when (!ExceptionHandler.IsCritical(exception))
                    {
                        Logger.Error($"Caught {exception.GetType().Name} when waiting for hashTasks to complete - {exception.Message}", exception);
                        // If the hashTasks throw exceptions,
                        // they get re-thrown here wrapped in an AggregateException.
                        throw;
                    }
                }

                var waitingTime = DateTime.UtcNow - startTime;

                Logger.Info(
                    $"Finished execution of {tasks.Length} hash-actions in separate tasks; execution took {waitingTime:c}.");
                Logger.Info("Starting execution of update-actions to DataObjects.");

                // all hashTasks completed. We cannot use Task.WhenAll because the hashTasks ran as IOTasks which must wait for some IOEvent;
                // Task.WhenAll would avoid any blocking operation, but we still depend on these IOTasks to trigger some kind of IOEvent...
                foreach (var actionAndTask in actionsAndTasks)
                {
                    try
                    {
                        // The ?. operator passes null to updates that have no task; for completed
                        // tasks, Result returns at once.
                        var hashString = actionAndTask.hashTask?.Result;
                        actionAndTask.updateAction(hashString);
                    }
                    catch (Exception exception) when (!ExceptionHandler.IsCritical(exception))
                    {
                        Logger.Error(
                            $"Caught {exception.GetType().Name} when executing updateTask which tries to finish '{actionAndTask.migrationLogMessageFormat}' - {exception.Message}",
                            exception);
                        // A failing update stops the loop: earlier updates stay applied and later
                        // ones are not run.
                        throw;
                    }

                    Logger.InfoFormat(actionAndTask.migrationLogMessageFormat, "finished");
                }
            }
        }

        internal static partial class UpgradeV75MigrationHelper
        {
            private const string MigrateMd5HashesToStrongHashesConfigKey = "MigrateMd5HashesToStrongHashes";

            /// <summary>
            /// True unless configuration explicitly turns the switch off, since ConfigReader gets
            /// true as the default.
            /// </summary>
            public static bool IsMigrateMd5HashesToStrongHashesEnabled => ConfigReader.GetBool(MigrateMd5HashesToStrongHashesConfigKey, defaultValue: true);

            /// <summary>
            /// Wraps raw MD5 bytes into an MD5-only hash string without hashing them again; throws
            /// on null.
            /// </summary>
            public static string ConvertMd5HashToHashString(byte[] md5HashOfPassword)
            {
                if (md5HashOfPassword == null) { throw new ArgumentNullException(nameof(md5HashOfPassword)); }

                var hashParametersOutput = CreateHashParametersOutputForMd5Hash(md5HashOfPassword);
                return HashConverter.ToString(hashParametersOutput);
            }

            /// <summary>
            /// Parameters for the strong hash: 600,000 iterations of PBKDF2 with SHA-256, a 24-byte
            /// salt and a 24-byte output, each of which encodes to 32 Base64 characters.
            /// </summary>
            private static readonly HashParametersInput Pbkdf2HashParametersInput = new HashParametersInput(
                keyDerivationFunction: "PBKDF2",
                hashAlgorithmName: HashAlgorithmName.SHA256,
                iterations: 600000,
                saltSizeBytes: 24,
                hashSizeBytes: 24);

            public static IHashEngineForMigration CreateHashEngineForMigration() => new HashEngineForMigration(Pbkdf2HashParametersInput);

            /// <summary>
            /// Starts from HashParametersOutput.MakeMd5 and sets the given bytes as its hash.
            /// </summary>
            private static HashParametersOutput CreateHashParametersOutputForMd5Hash(byte[] md5Hash)
            {
                var hashParametersOutput = HashParametersOutput.MakeMd5();
                hashParametersOutput.Hash = md5Hash;
                return hashParametersOutput;
            }

            /// <summary>
            /// Hash-only engine for the migration; both Compare overloads throw
            /// NotSupportedException, and the constructor accepts only PBKDF2 parameters.
            /// </summary>
            internal sealed class HashEngineForMigration : IHashEngineForMigration
            {
                private readonly HashParametersInput pbkdf2HashParametersInput;

                public HashEngineForMigration(HashParametersInput pbkdf2HashParametersInput)
                {
                    if (pbkdf2HashParametersInput == null)
                    {
                        throw new ArgumentNullException(nameof(pbkdf2HashParametersInput));
                    }

                    if ("PBKDF2" != pbkdf2HashParametersInput.KeyDerivationFunction)
                    {
                        throw new ArgumentOutOfRangeException(nameof(pbkdf2HashParametersInput.KeyDerivationFunction));
                    }

                    this.pbkdf2HashParametersInput = pbkdf2HashParametersInput;
                }

                public string Hash(string password)
                {
                    if (password == null)
                    {
                        throw new ArgumentNullException(nameof(password));
                    }

                    // Accepts only an empty password, which it hashes as an empty byte array with
                    // PBKDF2; any non-empty string throws.
                    if (password.Length > 0)
                    {
                        throw new ArgumentOutOfRangeException(nameof(password));
                    }

                    var hashParametersOutput = HashPbkdf2(Array.Empty<byte>(), pbkdf2HashParametersInput);
                    return HashConverter.ToString(hashParametersOutput);
                }

                public PasswordComparisonResult Compare(string password, string passwordHashString)
                {
                    throw new NotSupportedException();
                }

                /// <inheritdoc/>
                public string Hash(byte[] md5HashOfPassword)
                {
                    if (md5HashOfPassword == null)
                    {
                        throw new ArgumentNullException(nameof(md5HashOfPassword));
                    }

                    // Builds a two-entry chain: an MD5 entry recording the input form and a PBKDF2
                    // entry computed over the MD5 bytes; only the PBKDF2 hash ends up in the
                    // string.
                    var md5HashParametersOutput = CreateHashParametersOutputForMd5Hash(md5HashOfPassword);
                    var pbkdf2HashParametersOutput = HashPbkdf2(md5HashOfPassword, pbkdf2HashParametersInput);

                    // Example result:
                    // "MD5;PBKDF2,hashAlgorithm=SHA256,iterations=600000,salt=S;H", where S and H
                    // are the 32-character Base64 texts of the salt and the hash.
                    return HashConverter.ToString(new[] { md5HashParametersOutput, pbkdf2HashParametersOutput });
                }

                public PasswordComparisonResult Compare(byte[] password, string passwordHashString)
                {
                    throw new NotSupportedException();
                }

                /// <summary>
                /// Derives a hash with Rfc2898DeriveBytes using a fresh random salt for every call,
                /// so hashing the same input twice gives different strings.
                /// </summary>
                private static HashParametersOutput HashPbkdf2(byte[] inputData, HashParametersInput hashParametersInput)
                {
                    byte[] MakeSalt(int saltSizeBytes)
                    {
                        // The salt is filled from a cryptographic random generator at the size the
                        // parameters request.
                        using (var random = new RNGCryptoServiceProvider())
                        {
                            var saltEnumerable = new byte[saltSizeBytes];
                            random.GetBytes(saltEnumerable);
                            return saltEnumerable.ToArray();
                        }
                    }

                    byte[] ComputeHash(byte[] password, byte[] salt, int iterations, HashAlgorithmName hashAlgorithmName, int hashSizeBytes)
                    {
                        using (var deriveBytes = new Rfc2898DeriveBytes(password, salt, iterations, hashAlgorithmName))
                        {
                            return deriveBytes.GetBytes(hashSizeBytes).ToArray();
                        }
                    }

                    var salt = MakeSalt(hashParametersInput.SaltSizeBytes);
                    var hash = ComputeHash(inputData, salt, hashParametersInput.Iterations,
                        hashParametersInput.HashAlgorithmName, hashParametersInput.HashSizeBytes);

                    // The output keeps the input parameters together with the derived hash and the
                    // salt, which HashConverter needs to write the string.
                    return new HashParametersOutput(hashParametersInput, hash, salt);
                }
            }

            /// <summary>
            /// Turns a chain of hash outputs into one string: the entries' parameter sections
            /// joined by semicolons, followed by one more semicolon and the Base64 of the last
            /// entry's hash.
            /// </summary>
            internal static class HashConverter
            {
                private const string HashParametersDelimiter = ",";
                private const string HashParameterNameToValueDelimiter = "=";
                private const string HashStringEntryDelimiter = ";";

                private const string HashParameterKeywordIterations = "iterations";
                private const string HashParameterKeywordSalt = "salt";
                private const string HashParameterKeywordHashAlgorithm = "hashAlgorithm";

                public static string ToString(HashParametersOutput hashParametersOutput)
                {
                    if (hashParametersOutput == null)
                    {
                        throw new ArgumentNullException(nameof(hashParametersOutput));
                    }

                    // A single output becomes a one-entry chain; an MD5-only output gives "MD5;"
                    // followed by the 24-character Base64 of the 16-byte digest.
                    return ToString(new[] { hashParametersOutput });
                }

                public static string ToString(IEnumerable<HashParametersOutput> hashParametersOutputChain)
                {
                    if (hashParametersOutputChain == null)
                    {
                        throw new ArgumentNullException(nameof(hashParametersOutputChain));
                    }

                    var hashParametersOutputAsArray = hashParametersOutputChain.ToArray();

                    // An empty chain yields an empty string rather than an exception.
                    var lastHashParametersOutput = hashParametersOutputAsArray.LastOrDefault();
                    if (lastHashParametersOutput == null)
                    {
                        return string.Empty;
                    }

                    var hashParametersSection = string.Join(
                        HashStringEntryDelimiter,
                        hashParametersOutputAsArray.Select(HashParametersOutputToString));

                    // Earlier entries contribute only their parameters; their hash bytes are not
                    // written.
                    var hashSection = Convert.ToBase64String(lastHashParametersOutput.Hash.ToArray());

                    return hashParametersSection + HashStringEntryDelimiter + hashSection;
                }

                private static string HashParametersOutputToString(HashParametersOutput parameters)
                {
                    // Only MD5 and PBKDF2 are accepted; any other key derivation function throws
                    // ArgumentOutOfRangeException.
                    var parametersSection = parameters.KeyDerivationFunction switch
                    {
                        "MD5" => Md5ParametersToString(parameters),
                        "PBKDF2" => Pbkdf2ParametersToString(parameters),
                        _ => throw new ArgumentOutOfRangeException(nameof(parameters.KeyDerivationFunction)),
                    };

                    var keyDerivationFunctionName = parameters.KeyDerivationFunction.ToUpper();
                    // The comma is written only when a parameter section exists, so an MD5 entry
                    // appears as its bare name.
                    var openingDelimiter = !string.IsNullOrEmpty(parametersSection) ? HashParametersDelimiter : string.Empty;
                    return keyDerivationFunctionName + openingDelimiter + parametersSection;
                }

                /// <summary>
                /// Writes hashAlgorithm first, then iterations if positive, then the salt in Base64
                /// if present, joined by commas; for example
                /// "hashAlgorithm=SHA256,iterations=600000,salt=S".
                /// </summary>
                private static string Pbkdf2ParametersToString(HashParametersOutput parameters)
                {
                    var parameterList = new List<string>();

                    parameterList.Add(GetNameValuePair(HashParameterKeywordHashAlgorithm, parameters.HashAlgorithmName.Name));

                    if (parameters.Iterations > 0)
                    {
                        parameterList.Add(GetNameValuePair(HashParameterKeywordIterations, parameters.Iterations));
                    }

                    var salt = parameters.Salt;
                    if (salt != null)
                    {
                        parameterList.Add(GetNameValuePair(HashParameterKeywordSalt, salt));
                    }

                    return string.Join(HashParametersDelimiter, parameterList);
                }

                /// <summary>
                /// MD5 carries no parameters, which leaves its section empty.
                /// </summary>
                private static string Md5ParametersToString(HashParametersOutput parameters) => string.Empty;

                private static string GetNameValuePair(string hashParameterName, int hashParameterValue) => $"{hashParameterName}{HashParameterNameToValueDelimiter}{hashParameterValue}";

                private static string GetNameValuePair(string hashParameterName, string hashParameterValue) => $"{hashParameterName}{HashParameterNameToValueDelimiter}{hashParameterValue}";

                /// <summary>
                /// Byte values are written as Base64; for example a 24-byte salt becomes "salt="
                /// followed by 32 characters.
                /// </summary>
                private static string GetNameValuePair(string hashParameterName, IEnumerable<byte> hashParameterValue)
                {
                    var hashParameterValueAsBase64 = Convert.ToBase64String(hashParameterValue.ToArray());
                    return $"{hashParameterName}{HashParameterNameToValueDelimiter}{hashParameterValueAsBase64}";
                }
            }
        }
    }
}
