/*
 * Turns each VrmStorage in the repository into a Storage entity by passing CreateStorage and its
 * DataObjectId to the inherited RetrieveEntities. Each entity is wrapped with ObjectIdData, the
 * data the logical tree Access check reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Vms.Shared.WebServices.Contracts;
using Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess;
using ObjectRepository;
using ObjectRepository.Packages.Nvr;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService.Cache.Retrievers
{
    class StorageRetriever : EntityRetriever
    {
       public StorageRetriever(IObjectBroker broker)
            : base(broker)
        {
        }

        protected override IList<InternalEntity> RetrieveRecords(bool duringServiceInitialization, Guid userGroupId)
        {
           return RetrieveEntities<VrmStorage>(duringServiceInitialization, CreateStorage, vrmStorage => vrmStorage.DataObjectId);
        }

       private InternalEntity CreateStorage(VrmStorage vrmStorage)
       {
          // A storage without a parent VRM gets Guid.Empty as ParentId.
          BaseVrmDataObject vrm = vrmStorage.ParentVrm;
          var type = vrmStorage.IScsiType;

          // ShortId and Port are set to -1 and the URIs to empty strings. When IScsiType is null,
          // the type description is empty, TypeMinor is -1 and TypeIsUnknown is true.
          var storage = new Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess.Storage
          {
             Id = vrmStorage.DataObjectId,
             DisplayName = vrmStorage.DisplayName,
             EntityType = (int)Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess.EntityType.Storage,
             ParentId = vrm != null ? vrm.DataObjectId : Guid.Empty,
             ShortId = -1,
             NetworkAddress = vrmStorage.NetworkAddress,
             ConnectionUri = "",
             RemoteConnectionUri = "",
             Port = -1,
             TypeDescription = (type != null) ? type.Text : "",
             TypeMinor = (type != null) ? type.Minor : -1,
             TypeIsUnknown = (type == null || type.IsUnknown)
          };
          // Gathers the ids of all lunes of all targets, target by target, skipping null Targets
          // or Lunes lists; a storage with none gets an empty array.
          var logicalDiskIds = new List<Guid>();
          if (vrmStorage.Targets != null)
          {
             foreach (VrmTarget target in vrmStorage.Targets)
             {
                if (target.Lunes != null)
                {
                   foreach (VrmLune lune in target.Lunes)
                   {
                      logicalDiskIds.Add(lune.DataObjectId);
                   }
                }
             }
          }
          storage.LogicalDiskIds = logicalDiskIds.ToArray();
          return new InternalEntity(storage, new ObjectIdData(DataObject.GetObjectId(vrmStorage)));
       }
    }
 }
