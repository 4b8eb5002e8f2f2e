/*
 * Tracks which logical tree nodes a user group is denied, and answers access checks from a
 * reference-count table keyed by object id. The denied list is the stored state. The dictionary is
 * built from it in the constructor, then kept in step by every grant and denial. Each grant or
 * denial walks from a node to its linked object, and from a matrix output to its assigned encoder
 * camera, counting each object it reaches. An object counts as authorized only while no denied
 * node reaches it. Copying another group's denials first grants the nodes the source does not
 * deny, then denies the source's nodes that are still missing.
 */
using ObjectRepository.Packages.Trees;

using System.Collections;
using System.Collections.Generic;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Types;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using log4net;

namespace ObjectRepository.Packages.UserManagement
{
    internal class UserGroupLogicalTreeAuthorization
    {
        /// <summary>
        /// The stored list of denied objects. Grants remove from it and denials add to it, and each
        /// change is paired with a reference-count update.
        /// </summary>
        private readonly IValueList deniedLogicalTreeNodes;
        /// <summary>
        /// Maps each object id reached from a denied node to how many denied nodes reach it. A key
        /// exists only while its count is at least one, and the access checks test only whether the
        /// key exists.
        /// </summary>
        private readonly Dictionary<ObjectId, int> referenceCountDictionary;
        private readonly UserGroupBaseDataObject ownerUserGroup;
        private static readonly ILog logger = LogManager.GetLogger(typeof(UserGroupLogicalTreeAuthorization));

        /// <summary>
        /// Constructs the object.
        /// </summary>
        internal UserGroupLogicalTreeAuthorization(IValueList deniedLogicalTreeNodes, UserGroupBaseDataObject owner)
        {
            ownerUserGroup = owner;
            this.deniedLogicalTreeNodes = deniedLogicalTreeNodes;
            // Built after both fields are set. Counts are rebuilt with logging turned off, so
            // construction writes no debug entries.
            referenceCountDictionary = InitializeReferenceCountDictionary(this.deniedLogicalTreeNodes, ownerUserGroup);
        }

        /// <summary>
        /// List of all denied logical tree nodes.
        /// </summary>
        internal IEnumerable<LogicalTreeNode> DeniedLogicalTreeNodes
        {
            get
            {
                // Returns a fresh list, so callers can iterate over it while authorizations change
                // without touching the live denied list.
                List<LogicalTreeNode> logicalTreeNodes = new();
                foreach (LogicalTreeNode logicalTreeNode in deniedLogicalTreeNodes)
                {
                    logicalTreeNodes.Add(logicalTreeNode);
                }
                return logicalTreeNodes;
            }
        }

        /// <summary>
        /// Copy logical tree authorizations of a given user group.
        /// </summary>
        internal void CopyLogicalTreeAuthorizations(UserGroupBaseDataObject fromUserGroup)
        {
            // The change count returned by the shared routine is discarded here.
            CopyLogicalTreeAuthorizationsImp(new(fromUserGroup.DeniedLogicalTreeNodes));
        }

        /// <summary>
        /// Copy logical tree authorizations of a given user group.
        /// </summary>
        internal int CopyLogicalTreeAuthorizations(IEnumerable<LogicalTreeNode> deniedLogicalTreeNodeList)
        {
            return CopyLogicalTreeAuthorizationsImp(new(deniedLogicalTreeNodeList));
        }

        /// <summary>
        /// Check if the user has he authorization to access the child device.
        /// </summary>
        /// <param name="objId"></param>
        /// <returns><c>true</c>, if authorized</returns>
        internal bool HasAuthorization(ObjectId objId)
        {
            // Consults only the dictionary, so an id reached indirectly, such as a camera linked
            // from a denied node, is refused even though it is not itself in the denied list.
            return IsNotContained(objId, referenceCountDictionary);
        }

        /// <summary>
        /// Check if the user has he authorization to access the child device.
        /// </summary>
        /// <param name="dataObject"></param>
        /// <returns><c>true</c>, if authorized</returns>
        internal bool HasAuthorization(LogicalTreeNode dataObject)
        {
            return IsNotContained(dataObject, referenceCountDictionary);
        }

        /// <summary>
        /// Add authorization for child device.
        /// </summary>
        /// <param name="dataObject"></param>
        /// <returns><c>true</c>, if authorization changed.</returns>
        internal bool AddAuthorization(LogicalTreeNode dataObject)
        {
            return AddAuthorizationImp(dataObject);
        }

        /// <summary>
        /// Remove authorization for child device.
        /// </summary>
        /// <param name="dataObject"></param>
        /// <returns><c>true</c>, if authorization changed.</returns>
        internal bool RemoveAuthorization(LogicalTreeNode dataObject)
        {
            return RemoveAuthorizationImp(dataObject);
        }


        /// <summary>
        /// Copy logical tree authorizations of a given user group.
        /// </summary>
        /// <returns>The number of added or removed authorizations</returns>
        private int CopyLogicalTreeAuthorizationsImp(List<LogicalTreeNode> fromDeniedTreeNodes)
        {
            int cnt = 0;
            // A snapshot is needed because AddAuthorizationImp removes entries from the live list
            // while this loop runs.
            ArrayList oldDeniedTreeNodes = new ArrayList(deniedLogicalTreeNodes);
            foreach (DataObject dataObject in oldDeniedTreeNodes)
            {
                // The first pass grants each currently denied node that the source does not deny.
                // Entries that are not LogicalTreeNode stay denied.
                if (dataObject is LogicalTreeNode && !fromDeniedTreeNodes.Contains((LogicalTreeNode)dataObject))
                {
                    AddAuthorizationImp(dataObject);
                    cnt++;
                }
            }

            // Retaken after the first pass, so the second pass compares against what is still
            // denied. Example: current {A,B} and source {B,C}; the first pass grants A (cnt 1),
            // the snapshot becomes {B}, and the second pass skips B and denies C (cnt 2).
            oldDeniedTreeNodes = new ArrayList(deniedLogicalTreeNodes);
            foreach (LogicalTreeNode dataObject in fromDeniedTreeNodes)
            {
                if (!oldDeniedTreeNodes.Contains(dataObject))
                {
                    RemoveAuthorizationImp(dataObject);
                    cnt++;
                }
            }
            return cnt;
        }

        /// <summary>
        /// Add authorization for child device.
        /// </summary>
        /// <returns><c>true</c>, if authorization changed.</returns>
        private bool AddAuthorizationImp(DataObject dataObject)
        {
            // Granting an object that is not denied does nothing and returns false, so counts
            // never drop for objects this node did not add.
            if (deniedLogicalTreeNodes.Contains(dataObject))
            {
                deniedLogicalTreeNodes.Remove(dataObject);
                // Decrements after removal. The walk over linked objects undoes exactly what
                // denying this node added.
                DecreaseReferenceCount(dataObject, referenceCountDictionary, ownerUserGroup);
                return true;
            }
            return false;
        }


        /// <summary>
        /// Remove authorization for child device.
        /// </summary>
        /// <returns><c>true</c>, if authorization changed.</returns>
        private bool RemoveAuthorizationImp(DataObject dataObject)
        {
            // Prevents duplicates: denying a node twice would count its linked objects twice and
            // leave them blocked after a single grant.
            if (!deniedLogicalTreeNodes.Contains(dataObject))
            {
                deniedLogicalTreeNodes.Add(dataObject);
                // Logging is on here, unlike the rebuild done in the constructor.
                IncreaseReferenceCount(dataObject, referenceCountDictionary, ownerUserGroup, true); 
                return true;
            }
            return false;
        }

        /// <summary>
        /// InitializeReferenceCountDictionary within constructor
        /// </summary>
        private static Dictionary<ObjectId, int> InitializeReferenceCountDictionary(IValueList notAuthorizedObjects, UserGroupBaseDataObject owner)
        {
            Dictionary<ObjectId, int> refCounterDict = new();
            foreach (DataObject notAuthorizedObject in notAuthorizedObjects)
            {
                // Each denied entry adds its own chain of objects, so targets shared by several
                // entries accumulate higher counts.
                IncreaseReferenceCount(notAuthorizedObject, refCounterDict, owner, false);
            }
            return refCounterDict;
        }

        /// <summary>
        /// Check if given object is not contained in dictionary.
        /// </summary>
        /// <returns></returns>
        private static bool IsNotContained(ObjectId objectId, Dictionary<ObjectId, int> refCounterDict)
        {
            return !IsContained(objectId, refCounterDict);
        }

        /// <summary>
        /// Check if given object is contained in dictionary.
        /// </summary>
        /// <returns></returns>
        private static bool IsContained(ObjectId objectId, Dictionary<ObjectId, int> refCounterDict)
        {
            return refCounterDict.ContainsKey(objectId);
        }

        /// <summary>
        /// Check if given object is not contained in dictionary.
        /// </summary>
        /// <returns></returns>
        private static bool IsNotContained(DataObject dataObject, Dictionary<ObjectId, int> refCounterDict)
        {
            return !IsContained(dataObject, refCounterDict);
        }

        /// <summary>
        /// Check if given object is contained in dictionary.
        /// </summary>
        /// <returns></returns>
        private static bool IsContained(DataObject dataObject, Dictionary<ObjectId, int> refCounterDict)
        {
            // Resolves the object to its id so it matches the keys added by the reference-count
            // methods.
            ObjectId objectId = DataObject.GetObjectId(dataObject);
            return refCounterDict.ContainsKey(objectId);
        }

        /// <summary>
        /// Increase reference count by <c>notAuthorizedObject</c>. Correlated objects are also taken into account.
        /// </summary>
        /// <param name="notAuthorizedObject"></param>
        /// <param name="refCounterDict"></param>
        private static void IncreaseReferenceCount(DataObject notAuthorizedObject, Dictionary<ObjectId, int> refCounterDict, UserGroupBaseDataObject owner, bool andLog)
        {
            ObjectId objectId = DataObject.GetObjectId(notAuthorizedObject);
            int refs;
            // New ids start at 1 and existing ones grow by one. Example: nodes A and B are both
            // linked to camera C. Denying both gives A=1, B=1, C=2. Granting A leaves C=1, so C
            // stays refused until B is granted as well.
            if (!refCounterDict.TryGetValue(objectId, out refs))
            {
                refs = 1;
                refCounterDict.Add(objectId, refs);
            }
            else
            {
                refs++;
                refCounterDict[objectId] = refs;
            }

            if (andLog)
            {
                LogRemoveAuthentication(owner, notAuthorizedObject, refs, refCounterDict);
            }

            // Recurses into the linked object, which may itself be a node or a matrix output and
            // so extend the chain further.
            if (notAuthorizedObject is LogicalTreeNode)
            {
                DataObject linkedObject = ((LogicalTreeNode)notAuthorizedObject).LinkedObject as DataObject;
                if (linkedObject != null)
                {
                    IncreaseReferenceCount(linkedObject, refCounterDict, owner, andLog);
                }
            }

            // A matrix output also blocks the camera assigned to it. This is checked separately
            // from the node case, so an object that is both adds both chains.
            if (notAuthorizedObject is IMatrixOutput)
            {
                CameraDataObject cam = ((IMatrixOutput)notAuthorizedObject).AssignedEncoderCamera;
                if (cam != null)
                {
                    IncreaseReferenceCount(cam, refCounterDict, owner, andLog);
                }
            }
        }

        /// <summary>
        /// Decrease reference count by <c>notAuthorizedObject</c>. Correlated objects are also taken into account.
        /// </summary>
        /// <param name="notAuthorizedObject"></param>
        /// <param name="refCounterDict"></param>
        private static void DecreaseReferenceCount(DataObject notAuthorizedObject, Dictionary<ObjectId, int> refCounterDict, UserGroupBaseDataObject owner)
        {
            ObjectId objectId = DataObject.GetObjectId(notAuthorizedObject);
            int refs;
            if (refCounterDict.TryGetValue(objectId, out refs))
            {
                // At count one the key is removed rather than set to zero, keeping the rule that a
                // present key means refused. In that case refs is still 1 when logged.
                if (1 == refs)
                {
                    refCounterDict.Remove(objectId);
                }
                else
                {
                    refs--;
                    refCounterDict[objectId] = refs;
                }

                // Logs only when the id had a count. The walk below runs either way.
                LogAddAuthentication(owner, notAuthorizedObject, refs, refCounterDict);
            }

            // Mirrors the walk in IncreaseReferenceCount, so the same linked objects and cameras
            // each lose one count.
            if (notAuthorizedObject is LogicalTreeNode)
            {
                DataObject linkedObject = ((LogicalTreeNode)notAuthorizedObject).LinkedObject as DataObject;
                if (linkedObject != null)
                {
                    DecreaseReferenceCount(linkedObject, refCounterDict, owner);
                }
            }

            if (notAuthorizedObject is IMatrixOutput)
            {
                CameraDataObject cam = ((IMatrixOutput)notAuthorizedObject).AssignedEncoderCamera;
                if (cam != null)
                {
                    DecreaseReferenceCount(cam, refCounterDict, owner);
                }
            }
        }

        private static void LogRemoveAuthentication(UserGroupBaseDataObject userGroup, DataObject dataObject, int refs, Dictionary<ObjectId, int> dict)
        {
            // The display name is built only when debug logging is enabled, so the string work
            // costs nothing otherwise.
            if (logger.IsDebugEnabled)
            {
                string displayName;
                // Named objects log their display name; any other object falls back to ToString.
                if (dataObject is INamedObject)
                {
                    displayName = ((INamedObject)dataObject).DisplayName;
                }
                else
                {
                    displayName = dataObject.ToString();
                }

                // refs is the count after the increase, and NotAuthCnt is the number of distinct
                // refused ids at that moment.
                logger.DebugFormat("Remove Authorization. UserGroup: '{0}' / {1}: '{2}' (refs: {3}) / NotAuthCnt: {4}", userGroup.DisplayName, dataObject.GetType().Name, displayName, refs, dict.Count);
            }
        }

        private static void LogAddAuthentication(UserGroupBaseDataObject userGroup, DataObject dataObject, int refs, Dictionary<ObjectId, int> dict)
        {
            // Same guard as the denial log, so nothing is formatted unless debug output is on.
            if (logger.IsDebugEnabled)
            {
                string displayName;
                if (dataObject is INamedObject)
                {
                    displayName = ((INamedObject)dataObject).DisplayName;
                }
                else
                {
                    displayName = dataObject.ToString();
                }

                // NotAuthCnt already reflects the decrement or removal made just before this call.
                logger.DebugFormat("Add Authorization. UserGroup: '{0}' / {1}: '{2}' (refs: {3}) / NotAuthCnt: {4}", userGroup.DisplayName, dataObject.GetType().Name, displayName, refs, dict.Count);
            }
        }
    }
}
