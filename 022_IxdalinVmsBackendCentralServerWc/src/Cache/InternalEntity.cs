using System;
using System.Collections.Generic;
using ObjectRepository;
using ObjectRepository.Types;
using ObjectRepository.Packages.Allegiant;
using ObjectRepository.Packages.Vms;
using Entity = Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess.Entity;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService.Cache.Retrievers
{
    /// <summary>
    /// A cached entity with the repository data its directive denials are evaluated on.
    /// </summary>
    internal class InternalEntity
    {
        public InternalEntity(Entity entity, object data)
        {
            Entity = entity;
            Data = data;
        }

        public Guid Id => Entity.Id;

        public Entity Entity { get; }

        public object Data { get; }
    }

    /// <summary>
    /// The repository object id of an entity whose access is granted through the logical tree.
    /// </summary>
    internal class ObjectIdData
    {
        public ObjectIdData(ObjectId objectId)
        {
            ObjectId = objectId;
        }

        public ObjectId ObjectId { get; }
    }

    internal class InternalMonitorData
    {
        public DecoderChannelDataObject DecoderChannelDo { get; set; }
    }

    internal class InternalAllegiantMonitorData
    {
        public AllegiantMonitorDataObject AllegiantMonitorDo { get; set; }
    }

    internal class InternalMonitorGroupData
    {
        public IEnumerable<DecoderChannelDataObject> Decoders { get; set; }
    }
}
