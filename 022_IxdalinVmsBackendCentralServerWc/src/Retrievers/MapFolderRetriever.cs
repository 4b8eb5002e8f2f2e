/*
 * Turns each map data object into a folder entity of type MapFolder, so maps appear as folders
 * with Guid.Empty as parent and ObjectIdData taken from the map. The same maps are returned for
 * every user group. Outside service initialization, only maps already in the global cache under
 * their Id are returned.
 */
using System;
using System.Collections.Generic;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Maps;
using LogicalTreeFolder = Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess.LogicalTreeFolder;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService.Cache.Retrievers
{
    internal class MapFolderRetriever : EntityRetriever
    {
        public MapFolderRetriever(IObjectBroker broker) : base(broker)
        {
        }

        protected override IList<InternalEntity> RetrieveRecords(bool duringServiceInitialization, Guid userGroupId)
        {
            return this.RetrieveEntities<MapDataObject>(duringServiceInitialization,
                                                          CreateMapEntity,
                                                          mapDo => mapDo.Id);
        }

        /// <summary>
        /// The entity Id equals map.Id, the key RetrieveRecords uses for cache lookups.
        /// </summary>
        private static InternalEntity CreateMapEntity(MapDataObject map)
        {
            var entity = new LogicalTreeFolder
            {
                DisplayName = map.DisplayName,
                EntityType = (int)Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess.EntityType.MapFolder,
                Id = map.Id,
                ShortId = -1,
                ParentId = Guid.Empty//root folder should have an empty parent id and all complete logical tree apis provide us with the relevant elements
            };

            return new InternalEntity(entity, new ObjectIdData(DataObject.GetObjectId(map)));
        }
    }
}
