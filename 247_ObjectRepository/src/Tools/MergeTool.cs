/*
 * Copies, refreshes and merges versioned element data between element providers and object
 * brokers. Building a snapshot walks every registered type code, reads that type's element set
 * from a source provider at one version and stores it into a locked destination, deleting
 * destination elements the source no longer has; it then records a SnapshotInfo holding the source
 * identity and version. UpdateSnapshot reads that record to choose between a delta copy starting
 * at the recorded version and a full rebuild. Merging into a broker runs in migration mode: it
 * creates or loads objects first, then sets plain members, then list members, then deletes
 * members, applies binding filters and removes tagged objects. Progress is reported through the
 * static ProgressTick event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Linq;

using ObjectRepository.TypeSystem;
using ObjectRepository.Storage;
using ObjectRepository.Elements;
using ObjectRepository.Types;
using ObjectRepository.TypeSystem.MetaData;
using log4net;
using TypeCode = ObjectRepository.Types.TypeCode;

namespace ObjectRepository.Tools
{
    /// <summary>
    /// Holds only static members, so every call shares the logger, the syncRoot object and the
    /// ProgressTick subscribers.
    /// </summary>
    public sealed class MergeTool
    {
        /// <summary>
        /// Rebuilds the snapshot of all types.
        /// </summary>
        /// <param name="source">The source element provider.</param>
        /// <param name="dest">The destination element provider.</param>
        /// <param name="version">The version of the snapshot.</param>
        public static void CreateSnapshot(IElementProvider source, IElementProvider dest, ElementVersion version)
        {
            // Defaults: deleted source elements are included, no types are ignored and no progress
            // callback is used.
            CreateSnapshot(source, dest, version, true, null, null);
        }

        /// <summary>
        /// Rebuilds the snapshot of all types.
        /// </summary>
        /// <param name="source">The source element provider.</param>
        /// <param name="dest">The destination element provider.</param>
        /// <param name="version">The version of the snapshot.</param>
        /// <param name="includeDeletedObjects">Indicates whether the source objects contains deleted elements.</param>
        /// <param name="ignoreTypes">A collection of type codes to ignore when creating the snapshot.</param>
        /// <param name="progress">progress info callback.</param>
        public static void CreateSnapshot(IElementProvider source, IElementProvider dest, ElementVersion version, bool includeDeletedObjects, HashSet<Type> ignoreTypes, Action<int> progress)
        {
            LogMessage("#### create snapshot, source: " + source.Ident + " dest: " + dest.Ident + " version: " + version.ToString() + " ####");
            // The destination stays locked for the whole rebuild; the unlock is in the outer
            // finally, so it runs whether the import succeeds or throws.
            dest.Lock();
            try
            {
                try
                {
                    // The destination is rolled back to ElementVersion.Invalid before importing,
                    // and the catch block rolls it back to the same version, so a failed rebuild
                    // ends in the state a rebuild starts from.
                    dest.RestoreVersion(ElementVersion.Invalid);
                    // A null ignoreTypes is passed straight through to TypeManager; the result
                    // holds both class codes and member codes, which the private import separates
                    // in two passes.
                    var typeCodes = TypeManager.GetRegisteredClassAndMemberCodes(ignoreTypes);
                    // Passes null for progress, so this overload's progress argument does not
                    // reach the import.
                    ImportSnapshot(source, dest, version, includeDeletedObjects, typeCodes, null);
                }
                catch (Exception e)
                {
                    logger.Warn("error while creating snapshot", e);
                    dest.RestoreVersion(ElementVersion.Invalid);
                    // A bare throw rethrows the original exception with its stack after the
                    // rollback, so callers still see the failure.
                    throw;
                }
            }
            finally
            {
                dest.Unlock();
            }
            // Runs only after a successful import, because every failure is rethrown before it.
            dest.Invalidate();
        }

        /// <summary>
        /// Rebuilds the snapshot of all types.
        /// </summary>
        /// <param name="source">The source element provider.</param>
        /// <param name="dest">The destination element provider.</param>
        /// <param name="version">The version of the snapshot.</param>
        /// <param name="ignoreTypes">A collection of type codes to ignore when creating the snapshot.</param>
        /// <param name="progress">progress info callback.</param>
        public static void ImportSnapshot(IElementProvider source, IElementProvider dest, ElementVersion version, HashSet<Type> ignoreTypes, Action<int> progress)
        {
            LogMessage("#### create snapshot, source: " + source.Ident + " dest: " + dest.Ident + " version: " + version.ToString() + " ####");
            // The destination's latest version is captured before the import as the restore point if
            // the import fails. The destination itself is not reset first, so elements already
            // there are reconciled rather than wiped.
            ElementVersion baseVersion = dest.LatestVersion;
            // Unlike CreateSnapshot, the destination is not rolled back first, so elements already
            // present are matched against the source by ImportItem instead of being cleared.
            dest.Lock();
            try
            {
                try
                {
                    var typeCodes = TypeManager.GetRegisteredClassAndMemberCodes(ignoreTypes);
                    // Deleted source elements are never read on this path (includeDeletedObjects
                    // is false), and the progress callback is forwarded.
                    ImportSnapshot(source, dest, version, false, typeCodes, progress);
                }
                catch (Exception e)
                {
                    logger.Warn("error while importing snapshot", e);
                    // On failure the destination returns to the version it had before this call,
                    // not to an empty state.
                    dest.RestoreVersion(baseVersion);
                    throw;
                }
            }
            finally
            {
                dest.Unlock();
            }
            dest.Invalidate();
        }

        /// <summary>
        /// Imports all class codes in one pass and all member codes in a second, then replaces the
        /// destination's SnapshotInfo record. The counter i is shared by both loops and drives
        /// progress as a percentage of typeCodes.Count, which counts class and member codes
        /// together. For example, with 200 codes, after the 50th counted item the callback receives
        /// 50 * 100 / 200 = 25.
        /// </summary>
        private static void ImportSnapshot(IElementProvider source, IElementProvider dest, ElementVersion version, bool includeDeletedObjects, ICollection typeCodes, Action<int> progress)
        {
            Int32 i = 0;
            // first import only object elements (faster)
            foreach (TypeCode memberCode in typeCodes)
            {
                DataClassAttribute classAttr = TypeManager.GetClassAttribute(memberCode);
                // A non-null class attribute marks the code as a class code; member codes have
                // none and are handled in the second loop.
                if (classAttr != null) // class type (not a member code)
                {
                    DataMemberAttribute memberAttr = TypeManager.GetMemberAttribute(memberCode);
                    // Codes with BitIndex or Embed storage are skipped here and in every other
                    // per-code loop of this class; during a merge UpdateBitDataMember reads such
                    // values from the owning object instead.
                    if (memberAttr.StorageMode == StorageMode.BitIndex || memberAttr.StorageMode == StorageMode.Embed)
                        continue;
                    // In this loop the counter advances only for codes that are actually imported.
                    i++;
                    ImportItem(source, dest, version, includeDeletedObjects, typeCodes, memberCode, i);
                    if (progress != null)
                        progress(i * 100 / typeCodes.Count);
                }
            }
            // second import member elements
            foreach (TypeCode memberCode in typeCodes)
            {
                DataClassAttribute classAttr = TypeManager.GetClassAttribute(memberCode);
                if (classAttr != null) // class type (not a member code)
                    continue;
                // In this loop the counter advances before the storage-mode check, so skipped
                // member codes still move the progress percentage.
                i++;
                DataMemberAttribute memberAttr = TypeManager.GetMemberAttribute(memberCode);
                if (memberAttr.StorageMode == StorageMode.BitIndex || memberAttr.StorageMode == StorageMode.Embed)
                    continue;
                ImportItem(source, dest, version, includeDeletedObjects, typeCodes, memberCode, i);
                if (progress != null)
                    progress(i * 100 / typeCodes.Count);
            }
            ObjectBroker broker = new ObjectBroker(dest);
            // The record update runs in its own transaction on a broker over the destination,
            // after all element sets have been stored.
            using (broker.Transaction.Begin())
            {
                SnapshotInfo snapshotInfo = broker[typeof(SnapshotInfo)].GetFirst<SnapshotInfo>();
                if (snapshotInfo != null)
                    broker.Remove(snapshotInfo);
                // ElementVersion.Latest is resolved to the source's current latest version, so the
                // stored version is one UpdateSnapshotRequired and UpdateSnapshot can compare
                // against.
                snapshotInfo = new SnapshotInfo(source.Ident, version != ElementVersion.Latest ? version : source.LatestVersion);
                broker.Add(snapshotInfo);
                broker.Transaction.Commit();
            }
        }

        /// <summary>
        /// Copies one type code's element set from source to destination and then deletes
        /// destination elements whose ids are not in the source set. The destination set is read
        /// before the source set is stored, so it reflects the destination as it was before this
        /// item. For example, with source ids {1, 2} and destination ids {1, 2, 3}, the source set
        /// is stored and element 3 is deleted and stored back.
        /// </summary>
        private static void ImportItem(IElementProvider source, IElementProvider dest, ElementVersion version, bool includeDeletedObjects, ICollection typeCodes, TypeCode memberCode, int i)
        {
            string type = memberCode.DebugInfo;
            logger.DebugFormat("processing {0} ({1}/{2})", type, i, typeCodes.Count);
            var key = new SetKey();
            key._Version = version;
            key._TypeCode = memberCode;
            // Without this option the source read omits deleted elements, which then count as
            // absent and are deleted in the destination by the reconciliation below.
            if (includeDeletedObjects)
                key.Option = SetOption.IncludeDeleted;
            ElementVersion sourceVersion;
            Boolean checked0;
            // The key, element states and modified flag changed below are applied to the result of
            // Clone.
            var sourceSet = (source.GetElementData(key, out sourceVersion, out checked0).Clone()) as IElementData;

            var destKey = new SetKey();
            destKey._Version = version;
            destKey._TypeCode = memberCode;
            // The destination is read with the ForMigration option, matching the option the source
            // set is stored with.
            destKey.Option |= SetOption.ForMigration;
            ElementVersion destVersion;
            Boolean chekced1;
            var destSet = dest.GetElementData(destKey, out destVersion, out chekced1);
            // The source set's key is replaced by a new SetKey carrying only the ForMigration
            // option before it is handed to the destination.
            sourceSet.SetKey = new SetKey();
            ((SetKey)sourceSet.SetKey).Option |= SetOption.ForMigration;
            // Each element is put into the ForMigration state before storing.
            foreach (Element element in sourceSet)
                element.SetState(ElementState.ForMigration);
            // Storing is skipped for an empty source set; an empty source still makes every
            // existing destination element fail the id check below and be deleted.
            if (sourceSet.Count > 0)
            {
                logger.DebugFormat("storing {0}, count: {1}, size: {2}", memberCode.DebugInfo, sourceSet.Count, sourceSet.Size);
                ((ElementSet)sourceSet).SetModified();
                dest.StoreElementData(sourceSet);
            }
            if (destSet.Count > 0)
            {
                // Ids are collected in a HashSet so each destination element is checked in
                // constant time instead of rescanning the source set.
                HashSet<ElementId> sourceIds = new HashSet<ElementId>();
                foreach (Element element in sourceSet)
                {
                    sourceIds.Add(element.Id);
                }
                foreach (Element e in destSet)
                {
                    if (!sourceIds.Contains(e.Id))
                    {
                        e.Delete();
                    }
                }
                // The destination set is stored whenever it was non-empty, even if no element was
                // deleted.
                dest.StoreElementData(destSet);
            }
        }

        /// <summary>
        /// Determines whether the snapshot is with the provided source and version.
        /// </summary>
        /// <param name="source">The source of the delta update.</param>
        /// <param name="dest">The destination of the </param>
        /// <param name="version">The version.</param>
        /// <returns>true if an update is required otherwise false.</returns>
        public static bool UpdateSnapshotRequired(IElementProvider source, IElementProvider dest, ElementVersion version)
        {
            // Latest is resolved to the source's latest version so it can be compared with the
            // concrete version stored in SnapshotInfo.
            ElementVersion deltaEndVersion = version != ElementVersion.Latest ? version : source.LatestVersion;
            ObjectBroker broker = new ObjectBroker(dest);
            using (broker.Transaction.Begin())
            {
                // Only the first SnapshotInfo found is consulted.
                SnapshotInfo snapshotInfo = broker[typeof(SnapshotInfo)].GetFirst<SnapshotInfo>();
                if (snapshotInfo != null)
                {
                    // No update is needed only when the record names the same source and exactly
                    // the target version; a missing record, another source or any other version
                    // returns true.
                    if (snapshotInfo.SourceIdent == source.Ident)
                        if (snapshotInfo.SourceVersion == deltaEndVersion)
                            return false;
                }
            }
            return true;
        }

        /// <summary>
        /// updates the snapshot with the provided source and version.
        /// </summary>
        /// <param name="source">The source of the delta update.</param>
        /// <param name="dest">The destination of the </param>
        /// <param name="version">The version.</param>
        public static void UpdateSnapshot(IElementProvider source, IElementProvider dest, ElementVersion version)
        {
            // check if update is required
            if (!UpdateSnapshotRequired(source, dest, version))
                return;
            // determine state
            ElementVersion deltaStartVersion = ElementVersion.Invalid;
            // Computed the same way as in UpdateSnapshotRequired, so both agree on the target
            // version.
            ElementVersion deltaEndVersion = version != ElementVersion.Latest ? version : source.LatestVersion;
            ObjectBroker broker = new ObjectBroker(dest);
            using (broker.Transaction.Begin())
            {
                SnapshotInfo snapshotInfo = broker[typeof(SnapshotInfo)].GetFirst<SnapshotInfo>();
                if (snapshotInfo != null)
                {
                    // A delta start is taken only when the record names the same source and the
                    // target is not older than the recorded version. For example, recorded 40 and
                    // target 55 gives a delta from 40 to 55; target 30 leaves the start at Invalid
                    // and forces a full CreateSnapshot.
                    if (snapshotInfo.SourceIdent == source.Ident)
                        if (deltaEndVersion >= snapshotInfo.SourceVersion)
                            deltaStartVersion = snapshotInfo.SourceVersion;
                }
            }
            // update data
            if (deltaStartVersion != ElementVersion.Invalid)
            {
                try
                {
                    // Lock is taken inside the try, and Unlock runs in the finally whether
                    // UpdateDelta or the record update throws.
                    dest.Lock();
                    // No extra ignore types are passed, so only IgnoredDeltaTypes are excluded
                    // from the delta.
                    UpdateDelta(source, dest, deltaStartVersion, deltaEndVersion);
                    // store state
                    using (broker.Transaction.Begin())
                    {
                        // The existing record is updated in place with the new version and a local
                        // DateTime.Now time stamp; if no record is found, the commit still runs
                        // with nothing changed.
                        SnapshotInfo snapshotInfo = broker[typeof(SnapshotInfo)].GetFirst<SnapshotInfo>();
                        if (snapshotInfo != null)
                        {
                            snapshotInfo.SourceVersion = deltaEndVersion;
                            snapshotInfo.TimeStamp = DateTime.Now;
                        }
                        broker.Transaction.Commit();
                    }
                }
                finally
                {
                    dest.Unlock();
                }
            }
            else // create snapshot
                CreateSnapshot(source, dest, version);
        }

        /// <summary>
        /// Keeps SnapshotInfo out of delta copies, so UpdateDelta never copies the source's record
        /// into the destination, whose own record UpdateSnapshot maintains separately.
        /// </summary>
        static Type[] IgnoredDeltaTypes = new Type[] { typeof(SnapshotInfo) };

        /// <summary>
        /// For each registered member code not ignored and not stored as BitIndex or Embed, asks
        /// the source for the element data between deltaStartVersion and deltaEndVersion and stores
        /// that result in the destination unchanged. The caller holds the destination lock.
        /// </summary>
        private static void UpdateDelta(IElementProvider source, IElementProvider dest, ElementVersion deltaStartVersion, ElementVersion deltaEndVersion, params System.Type[] ignoreTypes)
        {
            // Builds a lookup of class and member codes to skip from the caller's types, then adds
            // the codes of IgnoredDeltaTypes to the same table.
            Hashtable classCodes = EnrollClassTypes(new Hashtable(), ignoreTypes);
            EnrollClassTypes(classCodes, IgnoredDeltaTypes);
            // iterate over all member code types and calculate the difference
            // between the list for latest and source version
            foreach (TypeCode memberCode in TypeManager.GetRegisteredMemberCodes())
            {
                if (classCodes.Contains(memberCode))
                    continue;
                DataMemberAttribute memberAttr = TypeManager.GetMemberAttribute(memberCode);
                if (memberAttr.StorageMode == StorageMode.BitIndex || memberAttr.StorageMode == StorageMode.Embed)
                    continue;
                SetKey key = new SetKey();
                key._TypeCode = memberCode;
                key._DeltaEndVersion = deltaEndVersion;
                key._DeltaStartVersion = deltaStartVersion;
                key.Option |= SetOption.ForMigration;
                Boolean checked0;
                ElementVersion version;
                IElementData delta = source.GetElementData(key, out version, out checked0);
                dest.StoreElementData(delta);
            }
        }

        /// <summary>
        /// Merges the snapshot database.
        /// </summary>
        /// <param name="broker">The database.</param>
        public static void MergeSnapshot(ObjectBroker broker, IElementProvider snapshot)
        {
            // Merges every change after ElementVersion.Initial up to the latest snapshot version,
            // keeping source ids and element guids (copy mode off).
            MergeSnapshot(broker, snapshot, ElementVersion.Initial, ElementVersion.Latest, null);
        }

        /// <summary>
        /// Copy the snapshot database.
        /// </summary>
        /// <param name="broker">The database.</param>
        /// <param name="snapshot">The snapshot provider.</param>
        /// <param name="ignoreTypes">Ignored types.</param>
        public static void CopySnapshot(ObjectBroker broker, IElementProvider snapshot, params System.Type[] ignoreTypes)
        {
            // Copy mode: objects created by the merge get fresh ObjectIds, and source element
            // guids are not handed to ElementId.SetNextGuid.
            MergeSnapshot(broker, snapshot, ElementVersion.Invalid, ElementVersion.Latest, ignoreTypes, true);
        }

        /// <summary>
        /// Updates the broker with new values.
        /// </summary>
        /// <param name="broker">The broker to migrate.</param>
        /// <param name="snapshot">The migration provider.</param>
        /// <param name="deltaStartVersion">The version to start the migration from.</param>
        public static void MergeSnapshot(ObjectBroker broker, IElementProvider snapshot, ElementVersion deltaStartVersion, ElementVersion deltaEndVersion, params System.Type[] ignoreTypes)
        {
            MergeSnapshot(broker, snapshot, deltaStartVersion, deltaEndVersion, ignoreTypes, false);
        }

        /// <summary>
        /// Applies the snapshot's changes between two versions to the broker in a fixed order:
        /// create or load objects, set plain members, set list members, delete members, apply
        /// binding filters, remove tagged objects, validate. Each step reads the objects table
        /// built by CreateObjects, in which a null entry means the object is gone or unknown.
        /// </summary>
        private static void MergeSnapshot(ObjectBroker broker, IElementProvider snapshot, ElementVersion deltaStartVersion, ElementVersion deltaEndVersion, Type[] ignoreTypes, bool copyMode)
        {
            LogMessage("#### merging snapshot: " + snapshot.Ident + " startVersion: " + deltaStartVersion.ToString() + " endVersion: " + deltaEndVersion.ToString() + " ####");
            LogMessage("snapshot latest version: " + snapshot.LatestVersion.ToString());
            // The broker's SyncRoot is held for the whole merge, so other code locking the same
            // root waits until migration mode is switched off again.
            lock (broker.SyncRoot)
            {
                try
                {
                    // cause of performance we run in migration mode
                    broker.MigrationMode = true;

                    // Ids present at the start version; an id found here belongs to an existing
                    // object or element, while one missing from it is new in the delta.
                    Dictionary<ElementUniqueId, TypeCode> initialIds = GetElementUniqueIds(snapshot, deltaStartVersion);
                    // Ids present at the end version; CreateObjects uses the type codes stored
                    // here to pick the class of a new object.
                    Dictionary<ElementUniqueId, TypeCode> latestIds = GetElementUniqueIds(snapshot, deltaEndVersion);
                    // Only elements whose version is above the start and at most the end are
                    // returned, and IgnoredMergeTypes keeps SnapshotInfo and DataClassInfo
                    // elements out of the merge.
                    IElement[] changes = GetDeltaElements(snapshot, deltaStartVersion, deltaEndVersion, ignoreTypes, null, IgnoredMergeTypes);
                    ArrayList taggedForDelete = new ArrayList();
                    // A broker over the snapshot itself, used by UpdateBitDataMember to read owner
                    // objects as they are in the snapshot.
                    ObjectBroker deltaBroker = new ObjectBroker(snapshot);
                    // Must run before UpdateMembers, which looks up each element's owner and
                    // reference target in the returned table.
                    Hashtable objects = CreateObjects(broker, changes, initialIds, latestIds, taggedForDelete, copyMode); // create all objects
                    using (deltaBroker.Transaction.Begin())
                    {
                        // Both member passes share one snapshot transaction; plain members for
                        // every object are set before any list member is touched.
                        UpdateMembers(broker, changes, objects, initialIds, copyMode, false, deltaBroker); // update all member properties but not the list members
                        UpdateMembers(broker, changes, objects, initialIds, copyMode, true, deltaBroker); // update the list members
                    }
                    // The remaining steps run after the snapshot transaction has ended and only
                    // use the target broker and the objects table.
                    DeleteMembers(broker, changes, objects, initialIds);  // delete all member that has been deleted (with lists)
                    FilterBindings(bindingFilters, broker, changes, objects, initialIds);
                    RemoveObjects(broker, taggedForDelete);
                    // Dependency checking and instant validation were switched off while members
                    // were set, so the transaction is validated once here.
                    broker.Transaction.Validate();
                }
                finally
                {
                    // remove wrong db state of objects
                    ElementId.NewId();
                    // Migration mode is reset in the finally, so the broker leaves migration mode
                    // even when the merge throws.
                    broker.MigrationMode = false;
                }
            }
        }

        /// <summary>
        /// Objects are removed from the broker in the order CreateObjects tagged them.
        /// </summary>
        private static void RemoveObjects(ObjectBroker broker, ArrayList objects)
        {
            foreach (DataObject o in objects)
                broker.Remove(o);
        }

        /// <summary>
        /// Builds a table from ObjectId to DataObject for every owner and reference target touched
        /// by the changes; a null value means removed or not available. The first pass handles
        /// owners: an owner deletion nulls the entry and tags objects that existed at the start
        /// version for removal; otherwise the first element seen for an owner either loads the
        /// existing object or creates a new one. The second pass adds entries for reference targets
        /// not yet in the table.
        /// </summary>
        private static Hashtable CreateObjects(ObjectBroker broker, IElement[] changes, Dictionary<ElementUniqueId, TypeCode> initialIds, Dictionary<ElementUniqueId, TypeCode> latestIds, ArrayList taggedForDelete, bool copyMode)
        {
            Int32 i = 0;
            var objects = new Hashtable();
            foreach (IElement element in changes) // changes are sorted by version ascending
            {
                // Progress ticks every 100000 elements in this pass.
                if (++i % 100000 == 0)
                    TrackProgress();
                if (element.IsDeleted)
                {
                    // An element whose Id equals its OwnerId is the owner element itself, so its
                    // deletion means the whole object was deleted.
                    if (element.Id == (ElementId)element.OwnerId)
                    {
                        if (initialIds.ContainsKey(new ElementUniqueId(element)))
                        {
                            DataObject o = broker.GetObjectById(element.OwnerId);
                            if (o != null)
                            {
                                LogObject("ObjectDelete", o);
                                taggedForDelete.Add(o);
                            }
                        }
                        // The null entry also makes objects.Contains true, so later elements for
                        // this owner never recreate or reload it; an object already added from an
                        // earlier element is overwritten with null.
                        objects[element.OwnerId] = null; // tag object for removing
                        continue;
                    }
                }
                if (!objects.Contains(element.OwnerId)) // if a new id has been changed
                {
                    DataObject o = null;
                    // Owners absent at the start version are new and are created; owners present
                    // are loaded from the broker.
                    if (!initialIds.ContainsKey(new ElementUniqueId(element.OwnerId)))
                    {
                        // if the element unique id is not contained in the inital delta set then the data object is new
                        // only concrete classes can be added
                        System.Type objectType = null;
                        if (latestIds.ContainsKey(new ElementUniqueId(element.OwnerId)))
                            objectType = TypeManager.GetClassType(latestIds[new ElementUniqueId(element.OwnerId)]);
                        // A new owner is created only when its id is found at the end version and
                        // maps to a class type; otherwise nothing is added, and later elements of
                        // the same owner try again.
                        if (objectType != null)
                        {
                            o = Activator.CreateInstance(objectType, true) as DataObject;
                            ((IBrokerObject)o).Init(null, copyMode ? ObjectId.NewId(element.OwnerId.TypeCode) : element.OwnerId, null);
                            broker.Add(o);
                            LogObject("ObjectAdd", o);
                        }
                    }
                    else
                    {
                        o = broker.GetObjectById(element.OwnerId);
                        LogObject("ObjectModify", o);
                    }
                    // Only a non-null object is added, so a failed load leaves the owner unlisted
                    // rather than listed as null.
                    if (o != null)
                        objects.Add(element.OwnerId, o);
                }
            }
            // The second pass ticks progress every 1000000 elements.
            i = 0;
            foreach (IElement element in changes) // changes are sorted by version ascending
            {
                if (++i % 1000000 == 0)
                    TrackProgress();
                if (element.RefId != ObjectId.Null) // load dependent objects instantanously
                {
                    // Targets created or loaded in the first pass are already in the table and
                    // keep their objects.
                    if (!objects.Contains(element.RefId))
                    {
                        // A target that existed at the start version is loaded from the broker;
                        // any other target that was not created above gets a null entry, which the
                        // dependency checks treat as missing.
                        if (initialIds.ContainsKey(new ElementUniqueId(element.RefId)))
                            objects.Add(element.RefId, broker.GetObjectById(element.RefId));
                        else
                            objects.Add(element.RefId, null);
                    }
                }
            }
            return objects;
        }

        /// <summary>
        /// Sets member values on the objects from CreateObjects, handling either only plain members
        /// or only list members per call. References are translated through the objects table, and
        /// an owner whose Dependency-bound reference target is missing is removed. Both flags are
        /// restored to true in the finally, not to their earlier values.
        /// </summary>
        private static void UpdateMembers(ObjectBroker broker, IElement[] changes, Hashtable objects, Dictionary<ElementUniqueId, TypeCode> initialIds, bool copyMode, bool listMember, ObjectBroker snapshotBroker)
        {
            broker.DependencyChecking = false;
            broker.InstantValidation = false;
            try
            {
                Int32 i = 0;
                foreach (Element element in changes) // changes are sorted by version ascending
                {
                    if (++i % 100000 == 0)
                        TrackProgress();
                    // Deleted elements that existed at the start version are left to
                    // DeleteMembers.
                    if (initialIds.ContainsKey(new ElementUniqueId(element)) && element.IsDeleted)
                        continue;
                    DataObject o = objects[element.OwnerId] as DataObject;
                    // Owner elements carry no member value and were handled by CreateObjects.
                    if (element.Id == (ElementId)element.OwnerId)
                        continue;
                    DataMemberAttribute memberAttr = TypeManager.GetMemberAttribute(element.TypeCode);
                    // Elements without a member attribute, or whose list flag differs from this
                    // pass, wait for the other pass or are ignored.
                    if (memberAttr == null || memberAttr.listMember != listMember)
                        continue;
                    if (memberAttr is LookupMemberAttribute)
                        continue;
                    // The owner may be null because it was deleted or never created, or removed by
                    // an earlier dependency check in this loop.
                    if (o == null || broker.IsRemoved(o))
                        continue; // some of the deleted member properties point be deleted (dependency)
                    // The bit data element of the owner's type stands for all BitIndex and Embed
                    // members, which are copied together from the snapshot object.
                    if (element.TypeCode == TypeManager.GetBitDataCode(element.OwnerId.TypeCode))
                    {
                        UpdateBitDataMember(element, o, broker, snapshotBroker, objects);
                    }
                    else
                    {
                        ValueAccessor content;
                        if (element.RefId != ObjectId.Null)
                        {
                            // A missing target of a Dependency-bound reference removes the owner
                            // instead of setting a dangling value.
                            if (DeleteObjectsWithInvalidDependencies(element.RefId, element.OwnerId, memberAttr, objects))
                            {
                                LogObject("ObjectInvalidDependencyDelete", o);
                                broker.Remove(o);
                                continue;
                            }
                            DataObject depObject = objects[element.RefId] as DataObject;
                            // The RefAccessor pairs the element content with the id of the
                            // translated target object, which in copy mode is the new id; a null
                            // target gives the id DataObject.GetObjectId returns for null.
                            content = new RefAccessor(element.Content, DataObject.GetObjectId(depObject), depObject);
                        }
                        else
                            content = (ValueAccessor)element.Content;
                        if (!listMember)
                            UpdateMember(element, o, content, copyMode);
                        else
                            UpdateListMember(broker, initialIds, element, objects, o, content, copyMode);
                    }
                }
            }
            finally
            {
                broker.DependencyChecking = true;
                broker.InstantValidation = true;
            }
        }

        /// <summary>
        /// Returns true only when the target's entry is null and the member has the Dependency
        /// binding; then it also nulls the owner's entry, so later steps treat the owner as gone. A
        /// reference without that binding passes with a null target.
        /// </summary>
        private static bool DeleteObjectsWithInvalidDependencies(ObjectId refId, ObjectId ownerId, DataMemberAttribute memberAttr, Hashtable objects)
        {
            DataObject refObject = objects[refId] as DataObject;
            if (refObject == null && (memberAttr.Binding & Binding.Dependency) == Binding.Dependency)
            {
                objects[ownerId] = null; // remove dependent object;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Copies every BitIndex and Embed member of o's type from the owner object as seen in the
        /// snapshot broker. Plain values are copied directly; reference values are checked with
        /// DeleteObjectsWithInvalidDependencies and translated through the objects table before
        /// being set. Nothing happens when the snapshot has no such owner.
        /// </summary>
        private static void UpdateBitDataMember(Element element, DataObject o, ObjectBroker broker, ObjectBroker snapshotBroker, Hashtable objects)
        {
            DataObject owner = snapshotBroker.GetObjectById(element.OwnerId);
            if (owner == null)
                return;
            // update all bit data members
            foreach (TypeCode memberCode in TypeManager.GetMemberCodes(o.GetType()))
            {
                DataMemberAttribute memberAttr = TypeManager.GetMemberAttribute(memberCode);
                if (memberAttr.StorageMode != StorageMode.BitIndex && memberAttr.StorageMode != StorageMode.Embed)
                    continue;
                ValueAccessor value;
                if (memberAttr.ValueDataType != ValueDataType.Reference)
                    value = ((IBrokerObject)owner).GetValue(memberCode);
                else
                {
                    ObjectId refId = (ObjectId)((IBrokerObject)owner).GetValue(memberCode);
                    // A missing Dependency-bound target removes o and skips this member; the loop
                    // goes on with the remaining members.
                    if (DeleteObjectsWithInvalidDependencies(refId, element.OwnerId, memberAttr, objects))
                    {
                        LogObject("ObjectInvalidDependencyDelete", o);
                        broker.Remove(o);
                        continue;
                    }
                    DataObject depObject = objects[refId] as DataObject;
                    value = new RefAccessor(element.Content, DataObject.GetObjectId(depObject), depObject);
                }
                ((IBrokerObject)o).SetValue(memberCode, value);
            }
        }

        private static void UpdateMember(Element element, DataObject o, ValueAccessor value, bool copyMode)
        {
            // Outside copy mode, the source element's Guid is passed to ElementId.SetNextGuid
            // before the value is set.
            if (!copyMode)
                ElementId.SetNextGuid(element.Id.Guid);
            LogMember("SetMember", element);
            ((IBrokerObject)o).SetValue(element.TypeCode, value); // set member instantanously
        }

        /// <summary>
        /// First deletes the owner's existing non-deleted list elements holding the same value,
        /// found with a value range from value to value, and remembers them. Then, if the element
        /// is live and new since the start version and the list does not already contain the value,
        /// adds it, with keyed lists getting their key. Finally each removed element goes through
        /// DetachCompositeMember, which can remove its composite target.
        /// </summary>
        private static void UpdateListMember(ObjectBroker broker, Dictionary<ElementUniqueId, TypeCode> initialIds, Element element, Hashtable objects, DataObject o, ValueAccessor value, bool copyMode)
        {
            ArrayList removedElms = new ArrayList();
            if (value.content != null || value.refId != ObjectId.Null)
            {
                IElementSet lastOwnerSet = ((IElementQuery)broker.Transaction).GetOwnerSet(element.OwnerId);
                if (lastOwnerSet != null)
                {
                    IEnumerator enumerator = lastOwnerSet.FindValueRange(element.TypeCode, value, value);
                    while (enumerator.MoveNext())
                    {
                        IElement listElm = (IElement)enumerator.Current;
                        if (!listElm.IsDeleted)
                        {
                            listElm.Delete();
                            removedElms.Add(listElm);
                        }
                    }
                }
            }
            // This check is the reverse of the one above, so an empty value returns before
            // anything was deleted and removedElms is empty.
            if (value.content == null && value.refId == ObjectId.Null)
                return;
            // add
            IValueList l = ((IBrokerObject)o).GetListMember(element.TypeCode);
            ((ValueList)l).InstallOwnerSet(); // create elements
            // Elements that existed at the start version are never re-added, even if their value
            // was just deleted above.
            if (!element.IsDeleted && !initialIds.ContainsKey(new ElementUniqueId(element)))
                if (!l.Contains(value))
                {
                    LogMember("AddListMember", element);
                    if (!(value is RefAccessor))
                    {
                        if (!copyMode)
                            ElementId.SetNextGuid(element.Id.Guid);
                        l.Add(value);
                    }
                    else
                    {
                        ValueAccessor key = ((RefAccessor)value).Key;
                        // In copy mode a reference key is translated through the objects table so
                        // the key object is the migrated one; if the key's target is missing, the
                        // value is added without a key.
                        if (copyMode && key != null && (key.valueDataType == ValueDataType.Reference))
                        {
                            DataObject refObject = objects[key.refId] as DataObject;
                            if (refObject != null)
                                ((IKeyedList)l).Add(refObject, (DataObject)value);
                            else
                                l.Add(value);
                        }
                        else
                        {
                            // Outside copy mode the source element's Guid is again passed to
                            // SetNextGuid before the add.
                            if (!copyMode)
                                ElementId.SetNextGuid(element.Id.Guid);
                            if  (key != null)
                                ((IKeyedList)l).Add(key, (DataObject)value);
                            else
                                l.Add(value);
                        }
                    }
                }
            // Detaching runs after the add, so a target that was removed and added again keeps its
            // composite parent and is not removed.
            foreach (IElement element2 in removedElms)
                DetachCompositeMember(broker, element2, objects, initialIds);
        }

        /// <summary>
        /// A filter returns true to stop the remaining filters for the current element.
        /// </summary>
        private delegate bool BindingFilter(IElement element, ObjectBroker broker, Hashtable objects, Dictionary<ElementUniqueId, TypeCode> initialIds);
        /// <summary>
        /// Order matters: InvalidDependencyFilter runs first, and if it returns true
        /// InvalidBidirectionalFilter is not called for that element.
        /// </summary>
        private static BindingFilter[] bindingFilters = new BindingFilter[]
        {
            new BindingFilter(InvalidDependencyFilter),
            new BindingFilter(InvalidBidirectionalFilter)
        };

        /// <summary>
        /// Runs the filter chain on every changed element, ticking progress every 100000 elements.
        /// </summary>
        private static void FilterBindings(IEnumerable<BindingFilter> filters, ObjectBroker broker, IElement[] changes, Hashtable objects, Dictionary<ElementUniqueId, TypeCode> initialIds)
        {
            Int32 i = 0;
            foreach (Element element in changes)
            {
                if (++i % 100000 == 0)
                    TrackProgress();
                foreach (var filter in filters)
                    if (filter(element, broker, objects, initialIds))
                        break;
            }
        }

        /// <summary>
        /// Returns true, stopping the chain, when the owner is already null or the member attribute
        /// is unknown. A deleted element of a Dependency-bound member removes its owner from the
        /// broker and nulls the table entry.
        /// </summary>
        internal static bool InvalidDependencyFilter(IElement element, ObjectBroker broker, Hashtable objects, Dictionary<ElementUniqueId, TypeCode> initialIds)
        {
            if (objects[element.OwnerId] == null)
                return true;
            DataMemberAttribute memberAttr = TypeManager.GetMemberAttribute(element.TypeCode);
            if (memberAttr == null)
                return true;
            if ((memberAttr.Binding & Binding.Dependency) == Binding.Dependency && element.IsDeleted)
            {
                broker.Remove(objects[element.OwnerId] as DataObject);
                objects[element.OwnerId] = null;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Removes the owner when its reference target existed at the start version but is null in
        /// the objects table and the member is Bidirectional. Owner elements and elements without a
        /// reference return true, so nothing follows for them.
        /// </summary>
        internal static bool InvalidBidirectionalFilter(IElement element, ObjectBroker broker, Hashtable objects, Dictionary<ElementUniqueId, TypeCode> initialIds)
        {
            if (objects[element.OwnerId] == null)
                return true;
            if (element.RefId == ObjectId.Null)
                return true;
            DataMemberAttribute memberAttr = TypeManager.GetMemberAttribute(element.TypeCode);
            if (memberAttr == null)
                return true;
            if (objects[element.RefId] == null && initialIds.ContainsKey(new ElementUniqueId(element.RefId)) && (memberAttr.Binding & Binding.Bidirectional) == Binding.Bidirectional)
                if (objects[element.OwnerId] != null)
                {
                    broker.Remove(objects[element.OwnerId] as DataObject);
                    objects[element.OwnerId] = null;
                    return true;
                }
            return false;
        }

        /// <summary>
        /// Repeats whole passes over the changes until a pass detaches no composite target, because
        /// each removal nulls a table entry that can turn later owners into missing owners. For
        /// example, if A owns B and B owns C through composite members and A's member is deleted,
        /// pass one removes B, pass two finds C's reference under the now-null B and removes C, and
        /// pass three detaches nothing and stops. The counter i keeps growing across passes.
        /// </summary>
        private static void DeleteMembers(ObjectBroker broker, IElement[] changes, Hashtable objects, Dictionary<ElementUniqueId, TypeCode> initialIds)
        {
            int detachCount;
            Int32 i = 0;
            do
            {
                detachCount = 0;
                foreach (Element element in changes)
                {
                    if (++i % 100000 == 0)
                        TrackProgress();
                    // Owner elements are skipped; object deletion is done by CreateObjects and
                    // RemoveObjects.
                    if ((ElementId)element.OwnerId == element.Id) // do not remove owner elements (only lists)
                        continue;
                    if (element.IsDeleted)
                    {
                        ElementSet ownerSet = ((IElementQuery)broker.Transaction).GetOwnerSet(element.OwnerId) as ElementSet;
                        if (ownerSet != null)
                        {
                            // The broker's element is matched by owner, type code and element id,
                            // then deleted.
                            IElement ownerElement = ownerSet.Find(element.OwnerId, element.TypeCode, element.Id);
                            if (ownerElement != null)
                            {
                                LogMember("DetachCompositeMember", ownerElement);
                                ownerElement.Delete();
                            }
                        }
                        // Deleted elements are detached whether or not a broker element was found.
                        if (DetachCompositeMember(broker, element, objects, initialIds))
                            detachCount++;
                    }
                    else if (objects[element.OwnerId] == null)
                        if (DetachCompositeMember(broker, element, objects, initialIds))
                            detachCount++;
                }
            }
            while (detachCount != 0);
        }

        /// <summary>
        /// For a reference element with the Composite binding, finds the target object, from the
        /// broker if it existed at the start version and from the objects table otherwise. The
        /// target is removed and its entry nulled only when none of its dependencies has the
        /// Composite binding. Returns true only when a target was removed.
        /// </summary>
        static bool DetachCompositeMember(ObjectBroker broker, IElement element, Hashtable objects, Dictionary<ElementUniqueId, TypeCode> initialIds)
        {
            if (element.RefId != ObjectId.Null) // for composite only
            {
                DataMemberAttribute memberAttr = TypeManager.GetMemberAttribute(element.TypeCode);
                if (memberAttr == null)
                    return false;
                if ((memberAttr.Binding & Binding.Composite) == Binding.Composite)
                {
                    DataObject refObject;
                    // get the root id and retire it if another compsite member exsits
                    if (initialIds.ContainsKey(new ElementUniqueId(element.RefId)))
                        refObject = broker.GetObjectById(element.RefId);
                    else
                        refObject = (DataObject)objects[element.RefId];
                    if (refObject != null)
                    {
                        bool parentWithComposite = false;
                        foreach (DependencyInfo dInfo in DataObject.GetDependencies(refObject))
                        {
                            if ((dInfo.Binding & Binding.Composite) == Binding.Composite)
                            {
                                parentWithComposite = true;
                                break;
                            }
                        }
                        if (!parentWithComposite)
                        {
                            LogObject("ObjectRemove (Composite)", refObject);
                            broker.Remove(refObject);
                            objects[element.RefId] = null;
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Deletes every element of each registered class code not ignored, reading each set at
        /// Latest with the ForMigration option. All deleted elements are appended to one
        /// ElementSet, which is stored with a single call before the provider is invalidated.
        /// </summary>
        public static void RemoveAllObjects(IElementProvider provider, params System.Type[] ignoreTypes)
        {
            LogMessage("#### remove all objects of: " + provider.Ident + " ####");
            ElementSet deleteSet = new ElementSet(null, false, syncRoot);
            Hashtable classCodes = EnrollClassTypes(new Hashtable(), ignoreTypes);
            foreach (TypeCode memberCode in TypeManager.GetRegisteredClassCodes())
            {
                if (classCodes.Contains(memberCode))
                    continue;
                SetKey key = new SetKey();
                key._Version = ElementVersion.Latest;
                key._TypeCode = memberCode;
                key.Option = SetOption.ForMigration;
                Boolean checked0;
                ElementVersion version;
                // Sets that do not cast to ElementSet give null and are skipped.
                ElementSet set = provider.GetElementData(key, out version, out checked0).Clone() as ElementSet;
                if (set != null)
                {
                    // Elements are marked deleted in a first loop and appended in a second, so the
                    // set is not changed while it is enumerated.
                    foreach (IElement element in set)
                        element.Delete();
                    foreach (IElement element in set) // only concrete classes can be versionized with migration
                        deleteSet.Append(element);
                }
            }
            provider.StoreElementData(deleteSet);
            provider.Invalidate();
        }

        public delegate void ProgressTickHandler();

        public static event ProgressTickHandler ProgressTick;
        /// <summary>
        /// Called from the long loops of this class; subscribers receive no argument, only a tick.
        /// </summary>
        public static void TrackProgress()
        {
            if (ProgressTick != null)
                ProgressTick();
        }

        /// <summary>
        /// Rewrites an element to point at migrated objects. Its id is cleared to ElementId.Null
        /// when not in initialIds, its owner becomes the translated object's id or ObjectId.Null,
        /// and when translateRef is set its reference becomes the target's class code bytes and id,
        /// or null content with ObjectId.Null when no target is found.
        /// </summary>
        static void TranslateRowIds(Element element, Hashtable initialIds, Hashtable objects, bool translateRef)
        {
            if (!initialIds.Contains(element.Id))
                element.SetId(ElementId.Null);
            DataObject o = objects[element.OwnerId] as DataObject;
            if (o != null)
                element.SetOwner(o.Id);
            else
                element.SetOwner(ObjectId.Null);
            if (translateRef)
            {
                DataObject depObject = objects[element.RefId] as DataObject;
                if (depObject != null)
                {
                    // The class code is stored as eight bytes from BitConverter, in the machine's
                    // byte order.
                    byte[] typeCodeBytes = BitConverter.GetBytes((UInt64)TypeManager.GetClassCode(depObject.GetType()));
                    element.SetValues(typeCodeBytes, depObject.Id);
                }
                else
                {
                    element.SetValues(null, ObjectId.Null);
                }
            }
        }

        /// <summary>
        /// Dictionary key pairing an element id with a type code; two keys are equal only when both
        /// parts match. The ObjectId constructor casts the object id to an ElementId and uses the
        /// object's own type code, which is how owner and reference ids are looked up.
        /// </summary>
        internal class ElementUniqueId : IEquatable<ElementUniqueId>
        {
            public ElementUniqueId(IElement element)
            {
                this.id = element.Id;
                this.typecode = element.TypeCode;
            }

            public ElementUniqueId(ObjectId objectId)
            {
                this.id = (ElementId)objectId;
                this.typecode = objectId.TypeCode;
            }

            private ElementId id;
            private TypeCode typecode;

            /// <summary>
            /// Indicates whether the current object is equal to another object of the same type.
            /// </summary>
            /// <param name="other">An object to compare with this object.</param>
            /// <returns>true if the current object is equal to the other parameter; otherwise, false.</returns>
            public bool Equals(ElementUniqueId other)
            {
                if (other == null)
                    return false;
                return id.Equals(other.id) && typecode.Equals(other.typecode);
            }
            /// <summary>
            /// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
            /// </summary>
            /// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
            /// <returns>
            ///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
            /// </returns>
            public override bool Equals(object obj)
            {
                ElementUniqueId other = obj as ElementUniqueId;
                return this.Equals(other);
            }
            /// <summary>
            /// Returns a hash code for this instance.
            /// </summary>
            /// <returns>
            /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
            /// </returns>
            public override int GetHashCode()
            {
                // XOR of both hashes; equal keys always give equal hashes, as Dictionary requires.
                return id.GetHashCode() ^ typecode.GetHashCode();
            }
        }

        /// <summary>
        /// Orders elements by Version ascending; for example versions 5 and 9 give -1, equal
        /// versions give 0.
        /// </summary>
        private class ElementVersionComparer : IComparer
        {
            public int Compare(object x, object y)
            {
                ElementVersion vX = ((IElement)x).Version;
                ElementVersion vY = ((IElement)y).Version;
                if (vX == vY)
                    return 0;
                if (vX > vY)
                    return 1;
                return -1;
            }
        }

        /// <summary>
        /// Collects the unique id of every element of every registered member code at
        /// workingVersion, BitIndex and Embed codes included. A version whose integer value is
        /// below 1 returns an empty map, so every element then counts as new.
        /// </summary>
        internal static Dictionary<ElementUniqueId, TypeCode> GetElementUniqueIds(IElementProvider provider, ElementVersion workingVersion)
        {
            var ids = new Dictionary<ElementUniqueId, TypeCode>();
            if ((int)workingVersion < 1)
                return ids;
            Int32 i = 0;
            foreach (TypeCode memberCode in TypeManager.GetRegisteredMemberCodes())
            {
                SetKey key = new SetKey();
                key._Version = workingVersion;
                key._TypeCode = memberCode;
                Boolean checked0;
                ElementVersion version;
                IElementData listSet = provider.GetElementData(key, out version, out checked0);
                foreach (IElement element in listSet)
                {
                    try
                    {
                        // Dictionary.Add throws on a repeated id and type code pair; the catch
                        // logs the element's details at fatal level and rethrows, so a duplicate
                        // aborts the whole merge.
                        ids.Add(new ElementUniqueId(element), element.TypeCode);
                    }
                    catch (Exception)
                    {
                        logger.FatalFormat("Duplicate id: element.id={0}  version={1} typeCode={2} ownerId={3}",
                            element.Id, element.Version, element.TypeCode.DebugInfo, element.OwnerId.DebugInfo);
                        throw;
                    }
                    // Progress ticks every 10000 collected elements.
                    if (++i % 10000 == 0)
                        TrackProgress();
                }
            }
            return ids;
        }

        public static IElement[] GetDeltaElements(IElementProvider provider, ElementVersion initialVersion, ElementVersion latestVersion, params System.Type[] ignoreTypes)
        {
            // Uses IgnoredDeltaTypes and no version filter.
            return GetDeltaElements(provider, initialVersion, latestVersion, ignoreTypes, null);
        }

        public static IElement[] GetDeltaElements(IElementProvider provider, ElementVersion initialVersion, ElementVersion latestVersion, System.Type[] ignoreTypes, IList validVersions)
        {
            // Public callers always exclude SnapshotInfo; only the private merge substitutes
            // IgnoredMergeTypes.
            return GetDeltaElements(provider, initialVersion, latestVersion, ignoreTypes, validVersions, IgnoredDeltaTypes);
        }

        private static IElement[] GetDeltaElements(IElementProvider provider, ElementVersion initialVersion, ElementVersion latestVersion, System.Type[] ignoreTypes, IList validVersions, System.Type[] internalIgnoreTypes)
        {
            // Ignore types and internal ignore types are joined into one code table whose keys
            // become the ignore list.
            Hashtable classCodes = EnrollClassTypes(new Hashtable(), ignoreTypes);
            if (internalIgnoreTypes != null)
                EnrollClassTypes(classCodes, internalIgnoreTypes);
            return GetDeltaElements(provider, initialVersion, latestVersion, classCodes.Keys, validVersions);
        }

        public static IElement[] GetDeltaElements(IElementProvider provider, ElementVersion initialVersion, ElementVersion latestVersion, ICollection ignoreCodes)
        {
            // No version filter is applied.
            return GetDeltaElements(provider, initialVersion, latestVersion, ignoreCodes, null);
        }

        /// <summary>
        /// Returns every element, deleted ones included, of each registered member code not ignored
        /// and not stored as BitIndex or Embed, whose version is above initialVersion and at most
        /// latestVersion. Results are grouped by member code in TypeManager's order, not sorted by
        /// version. For example, initial 10 and latest 20 keep versions 11 through 20; Latest as
        /// upper bound keeps everything above 10.
        /// </summary>
        public static IElement[] GetDeltaElements(IElementProvider provider, ElementVersion initialVersion, ElementVersion latestVersion, ICollection ignoreCodes, IList validVersions)
        {
            ArrayList deltaList = new ArrayList();
            // Hashtable.Add throws if ignoreCodes holds the same code twice.
            Hashtable classCodes = new Hashtable(ignoreCodes.Count);
            foreach (TypeCode classCode in ignoreCodes)
                classCodes.Add(classCode, null);
            Int32 i = 0;
            foreach (TypeCode memberCode in TypeManager.GetRegisteredMemberCodes())
            {
                if (classCodes.Contains(memberCode))
                    continue;
                DataMemberAttribute memberAttr = TypeManager.GetMemberAttribute(memberCode);
                if (memberAttr.StorageMode == StorageMode.BitIndex || memberAttr.StorageMode == StorageMode.Embed)
                    continue;
                SetKey key = new SetKey();
                key._Version = latestVersion;
                key._TypeCode = memberCode;
                key.Option = SetOption.IncludeDeleted;
                Boolean checked0;
                ElementVersion version;
                IElementData setData = provider.GetElementData(key, out version, out checked0);
                foreach (IElement element in setData)
                {
                    if (++i % 10000 == 0)
                        TrackProgress();
                    if (element.Version > initialVersion && (latestVersion == ElementVersion.Latest || element.Version <= latestVersion))
                    {
                        // validVersions further narrows the range to versions it lists; null keeps
                        // the whole range.
                        if (validVersions != null && !(validVersions.Contains(element.Version)))
                            continue;
                        deltaList.Add(element);
                    }
                }
            }
            IElement[] deltaElements = deltaList.ToArray(typeof(IElement)) as IElement[];
            return deltaElements;
        }

        /// <summary>
        /// Adds the class and member codes of each given type to classCodes as keys with null
        /// values and returns the same table. A package type is replaced by its package classes,
        /// enrolled recursively into a separate table whose keys are then copied. A null type array
        /// leaves the table unchanged.
        /// </summary>
        private static Hashtable EnrollClassTypes(Hashtable classCodes, params System.Type[] classTypes)
        {
            if (classTypes != null)
            {
                foreach (System.Type type in classTypes)
                {
                    if (TypeManager.GetPackageAttribute(TypeManager.GetClassCode(type)) == null) // do not ignore package classes
                    {
                        foreach (TypeCode classCode in TypeManager.GetClassCodes(type))
                            classCodes[classCode] = null;
                        foreach (TypeCode memberCode in TypeManager.GetMemberCodes(type))
                            classCodes[memberCode] = null;
                    }
                    else
                    {
                        Hashtable subClasses = EnrollClassTypes(new Hashtable(), TypeManager.GetPackageClasses(type));
                        foreach (TypeCode classCode in subClasses.Keys)
                            classCodes[classCode] = null;
                    }
                }
            }
            return classCodes;
        }

        /// <summary>
        /// SnapshotInfo and DataClassInfo elements are never merged into a broker.
        /// </summary>
        private static Type[] IgnoredMergeTypes = new Type[] { typeof(SnapshotInfo), typeof(DataClassInfo) };

        private static ILog logger = LogManager.GetLogger(typeof(MergeTool));

        /// <summary>
        /// Shared sync object given to the ElementSet built by RemoveAllObjects.
        /// </summary>
        private static object syncRoot = new object();

        private static void LogMessage(string message)
        {
            logger.Info(message);
        }

        /// <summary>
        /// Null objects are silently skipped, which happens when a broker lookup finds nothing.
        /// </summary>
        private static void LogObject(string message, DataObject o)
        {
            if (o != null)
                logger.Info(message + ": " + o.DebugInfo);
        }

        /// <summary>
        /// Member messages go to the debug level, while object messages go to info.
        /// </summary>
        private static void LogMember(string message, IElement element)
        {
            if (element != null)
                logger.Debug(message + ": " + ((Element)element).DebugInfo);
        }
    }
}
