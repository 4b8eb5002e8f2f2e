/*
 * Builds the logical tree folder entities: one for each structure node, plus root nodes, which end
 * up at the front of the list. Both builders set ParentId to Guid.Empty and attach ObjectIdData
 * from the data object. A root entity is created and looked up under the id from GetRootFolderId
 * rather than the root node's own id, so building during initialization and later cache lookups
 * use the same key.
 */
using System;
using System.Collections.Generic;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Trees;
using LogicalTreeFolder = Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess.LogicalTreeFolder;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService.Cache.Retrievers
{
    internal class FolderRetriever : EntityRetriever
    {
        public FolderRetriever(IObjectBroker broker) : base(broker)
        {
        }

        /// <summary>
        /// userGroupId is ignored, so all groups see the same folders.
        /// </summary>
        protected override IList<InternalEntity> RetrieveRecords(bool duringServiceInitialization, Guid userGroupId)
        {
            IList<InternalEntity> result = this.RetrieveEntities<StructureNodeDataObject>(duringServiceInitialization,
                                                                                          CreateFolderEntity,
                                                                                          structureNodeDo => structureNodeDo.Id);

            var rootFolderRecord = this.RetrieveEntities<LogicalTreeNodeRoot>(duringServiceInitialization, CreateRootFolderEntity, GetRootFolderId);
            // Each record is inserted at index 0, so with roots R1 and R2 retrieved in that order
            // the result starts R2, R1, followed by the structure nodes.
            foreach (var record in rootFolderRecord)
            {
                // make sure to insert the root folder as first item
                result.Insert(0, record);
            }

            return result;
        }

        private static InternalEntity CreateFolderEntity(StructureNodeDataObject device)
        {
            var entity = new LogicalTreeFolder
                         {
                             DisplayName = device.DisplayName,
                             EntityType = (int)Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess.EntityType.Folder,
                             Id = device.Id,
                             ShortId = -1,
                             ParentId = Guid.Empty//root folder should have an empty parent id and all complete logical tree apis provide us with the relevant elements
                         };

            return new InternalEntity(entity, new ObjectIdData(DataObject.GetObjectId(device)));
        }

        private static InternalEntity CreateRootFolderEntity(LogicalTreeNodeRoot device)
        {
            var entity = new LogicalTreeFolder
                         {
                             DisplayName = device.DisplayName,
                             EntityType = (int)Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess.EntityType.Folder,
                             Id = GetRootFolderId(device),
                             ShortId = -1,
                             ParentId = Guid.Empty//root folder should have an empty parent id and all complete logical tree apis provide us with the relevant elements
                         };

            return new InternalEntity(entity, new ObjectIdData(DataObject.GetObjectId(device)));
        }

        /// <summary>
        /// Prefers the DataObjectId of the linked LogicalTreeNodeRootDataObject. When LinkedObject
        /// is missing or of another type, it falls back to the root node's own DataObjectId.
        /// </summary>
        private static Guid GetRootFolderId(LogicalTreeNodeRoot logTreeNodeRoot)
        {
            var linkedObject = logTreeNodeRoot.LinkedObject as LogicalTreeNodeRootDataObject;
            if (linkedObject == null)
            {
                return logTreeNodeRoot.DataObjectId;
            }
            return linkedObject.DataObjectId;
        }
    }
}
