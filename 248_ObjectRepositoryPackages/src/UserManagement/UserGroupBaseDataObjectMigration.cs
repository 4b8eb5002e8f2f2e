/*
 * Migrates user groups' authorizations on logical tree nodes in three passes. It first reads every
 * LogicalTreeNode from the broker, then reads each user group's nodes from its AuthorizedObjects,
 * keyed by ObjectId. Next it calls RemoveAuthorization on each group for every broker node that
 * the group does not hold. Finally it deletes all LogicalTreeNode entries from each group's
 * AuthorizedObjects. The read pass finishes for all groups before any removal starts, and counts
 * and timings are logged along the way.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

using log4net;

using ObjectRepository.Packages.Trees;
using ObjectRepository.Types;

namespace ObjectRepository.Packages.UserManagement
{
    internal static class UserGroupBaseDataObjectMigration
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// A group whose list holds no node gets RemoveAuthorization for every broker node. For
        /// example, with broker nodes A, B and C and a group holding only A, the call runs for B
        /// and C, and the group logs a removal count of 2.
        /// </summary>
        internal static void MigrateToMajorVersion34LogicalTreeNodes(ObjectBroker objectBroker)
        {
            logger.InfoFormat("Starting migration ...");

            var stopwatch = StartStopwatch;

            // Snapshot of each group's authorized nodes. It is filled for all groups before the
            // removal loops run, so those loops compare against the state at the start of the
            // migration.
            var authorizedLogicalTreeNodes = new Dictionary<UserGroupBaseDataObject, Dictionary<ObjectId, LogicalTreeNode>>();

            var allLogicalTreeNodes = RetrieveAllLogicalTreeNodes(objectBroker);

            foreach (UserGroupBaseDataObject userGroup in objectBroker[typeof(UserGroupBaseDataObject)])
            {
                var logicalTreeNodes = RetrieveUserGroupLogicalTreeNodes(userGroup, objectBroker);

                authorizedLogicalTreeNodes[userGroup] = logicalTreeNodes;

                logger.InfoFormat("Retrieved for UserGroup: '{0}': {1} : {2}", userGroup.DisplayName, typeof(LogicalTreeNode).Name, logicalTreeNodes.Count);
            }

            foreach (UserGroupBaseDataObject userGroup in authorizedLogicalTreeNodes.Keys)
            {
                var logicalTreeNodes = authorizedLogicalTreeNodes[userGroup];
                var removeUlts = 0;

                foreach (ObjectId objectId in allLogicalTreeNodes.Keys)
                {
                    if (!logicalTreeNodes.ContainsKey(objectId))
                    {
                        userGroup.RemoveAuthorization(allLogicalTreeNodes[objectId]);
                        removeUlts++;
                    }
                }

                logger.InfoFormat("Removed for UserGroup: '{0}': {1} : {2}", userGroup.DisplayName, typeof(LogicalTreeNode).Name, removeUlts);
            }

            foreach (UserGroupBaseDataObject userGroup in authorizedLogicalTreeNodes.Keys)
            {
                var subStopWatch = StartStopwatch;

                // Matching entries are gathered first and removed afterwards, so AuthorizedObjects
                // is not changed while its inner list is being enumerated.
                var toBeRemoved = new List<LogicalTreeNode>();

                foreach (var e in userGroup.AuthorizedObjects.innerList)
                {
                    if (e is LogicalTreeNode)
                    {
                        toBeRemoved.Add(e as LogicalTreeNode);
                    }
                }

                foreach (var dataObject in toBeRemoved)
                {
                    userGroup.AuthorizedObjects.Remove(dataObject);
                }

                subStopWatch.Stop();

                logger.InfoFormat("Migrated for UserGroup: '{0}' : {1} in [{2} ms]", userGroup.DisplayName, toBeRemoved.Count, subStopWatch.ElapsedMilliseconds);
            }

            stopwatch.Stop();

            logger.InfoFormat("Finished migration in [{0} ms]", stopwatch.ElapsedMilliseconds);
        }

        /// <summary>
        /// Builds an ObjectId-keyed map of the LogicalTreeNode entries in the group's
        /// AuthorizedObjects. Other entry types are skipped, and when two entries share an ObjectId
        /// the first one is kept.
        /// </summary>
        private static Dictionary<ObjectId, LogicalTreeNode> RetrieveUserGroupLogicalTreeNodes(UserGroupBaseDataObject userGroup, ObjectBroker objectBroker)
        {
            var result = new Dictionary<ObjectId, LogicalTreeNode>();

            foreach (DataObject dataObject in userGroup.AuthorizedObjects.innerList)
            {
                // The cast through object lets the cast below compile whatever the static types of
                // the list entries are.
                if (dataObject is LogicalTreeNode)
                {
                    var logicalTreeNode = (LogicalTreeNode)(object)dataObject;

                    var key = DataObject.GetObjectId(logicalTreeNode);

                    if (!result.ContainsKey(key))
                    {
                        result[key] = logicalTreeNode;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Keeps the first node the broker returns for each ObjectId. The counter i counts every
        /// enumerated object, duplicates included, and types collects the distinct runtime types
        /// for the log line only.
        /// </summary>
        private static Dictionary<ObjectId, LogicalTreeNode> RetrieveAllLogicalTreeNodes(ObjectBroker objectBroker)
        {
            var result = new Dictionary<ObjectId, LogicalTreeNode>();

            int i = 0;

            var types = new List<Type>();

            var stopWatch = new Stopwatch();
            stopWatch.Start();

            foreach (LogicalTreeNode dataObject in objectBroker[typeof(LogicalTreeNode)])
            {
                i++;

                var objectId = DataObject.GetObjectId(dataObject);

                var type = dataObject.GetType();
                if (!types.Contains(type)) { types.Add(type); }

                if (!result.ContainsKey(objectId))
                {
                    result[objectId] = dataObject;
                }
            }
            stopWatch.Stop();

            logger.InfoFormat("Retrieved for Broker[{0}]: Real.Types: {1} / Cnt: {2} / Elapsed: [{3} ms]", typeof(LogicalTreeNode).Name, toString(types), i, stopWatch.ElapsedMilliseconds);

            return result;
        }

        /// <summary>
        /// Each read creates a new, already running Stopwatch, so callers must keep the returned
        /// instance to stop it and read its elapsed time.
        /// </summary>
        private static Stopwatch StartStopwatch
        {
            get
            {
                var result = new Stopwatch();
                result.Start();
                return result;
            }
        }

        /// <summary>
        /// Joins the type names with ';' inside brackets, so types A and B give "[A;B]" and an
        /// empty list gives "[]". Comparing act with len stops a separator from following the last
        /// name.
        /// </summary>
        private static string toString(List<Type> l)
        {
            var result = string.Empty;

            result += "[";
            var len = l.Count;
            var act = 0;
            foreach(var t in l)
            {
                act++;
                result += t.Name;
                if(act < len)
                {
                    result += ";";
                }
            }
            result += "]";

            return result;
        }
    }
}
