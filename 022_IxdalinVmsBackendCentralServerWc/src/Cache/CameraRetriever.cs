/*
 * Turns every camera data object of the broker into a Camera entity paired with its repository
 * object id, for the data access cache.
 */
using System;
using System.Collections.Generic;
using ObjectRepository;
using ObjectRepository.Packages.Vms;
using Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService.Cache.Retrievers
{
    /// <summary>
    /// Builds camera entities of every camera kind; access to them is granted through the logical tree.
    /// </summary>
    internal sealed class CameraRetriever : EntityRetriever
    {
        public CameraRetriever(IObjectBroker broker) : base(broker)
        {
        }

        protected override IList<InternalEntity> RetrieveRecords(bool duringServiceInitialization, Guid userGroupId)
        {
            // userGroupId is not used here, so every group gets the same records from this call,
            // keyed by each camera's DataObjectId.
            return RetrieveEntities<CameraDataObject>(duringServiceInitialization, CreateEntity, camera => camera.DataObjectId);
        }

        private static InternalEntity CreateEntity(CameraDataObject camera)
        {
            // ShortId -1 marks no short id, which the cache's short id lookups skip. A camera
            // without a parent gets Guid.Empty as its ParentId.
            var entity = new Camera
            {
                DisplayName = camera.DisplayName,
                EntityType = (int)EntityTypeAll.Camera,
                Id = camera.DataObjectId,
                ShortId = -1,
                ParentId = camera.Parent != null ? camera.Parent.DataObjectId : Guid.Empty,
                LogicalCameraNumber = camera.Number
            };
            return new InternalEntity(entity, new ObjectIdData(DataObject.GetObjectId(camera)));
        }
    }
}
