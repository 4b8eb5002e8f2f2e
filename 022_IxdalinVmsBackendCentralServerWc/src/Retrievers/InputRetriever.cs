/*
 * Builds input entities from repository input objects and narrows them with input-specific filter
 * criteria. RetrieveRecords returns the same set for every user group. Filter first applies the
 * base entity type and display name checks. Only when FilterType is Input does it also apply the
 * input type and number lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Vms;
using Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService.Cache.Retrievers
{
    internal sealed partial class InputRetriever : EntityRetriever
    {
        public InputRetriever(IObjectBroker broker) : base(broker)
        {
        }

        protected override IList<InternalEntity> RetrieveRecords(bool duringServiceInitialization, Guid userGroupId)
        {
            return this.RetrieveEntities<InputDataObject>(duringServiceInitialization,
                                                          CreateEntity,
                                                          inputDo => inputDo.Id);
        }

        protected override IEnumerable<InternalEntity> Filter(IEnumerable<InternalEntity> entities, EntityFilter filter)
        {
            IEnumerable<InternalEntity> filteredEntities = base.Filter(entities, filter);

            if (filter.FilterType != (int)FilterType.Input)
            {
                return filteredEntities;
            }
            
            var result = new List<InternalEntity>();
            var inputFilter = (InputFilter)filter;
            foreach (var entity in filteredEntities)
            {
                var input = entity.Entity as Input;
                // Once input criteria apply, entities that are not Input are dropped. A null
                // InputTypes or Numbers list leaves that criterion open, so Numbers {1, 2} with
                // null InputTypes keeps inputs numbered 1 or 2 of any type.
                if (input != null)
                {
                    if (inputFilter.InputTypes == null || inputFilter.InputTypes.Contains(input.InputType))
                    {
                        if (inputFilter.Numbers == null || inputFilter.Numbers.Contains(input.Number))
                        {
                            result.Add(entity);
                        }
                    }
                }
            }

            return result;
        }

        private static InternalEntity CreateEntity(InputDataObject device)
        {
            var entity = new Input
                             {
                                 DisplayName = device.DisplayName,
                                 EntityType = (int)Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess.EntityType.Input,
                                 Id = device.Id,
                                 ShortId = -1
                             };

            // The entity is passed by ref and may be replaced. A null result is returned as null,
            // which RetrieveEntities skips instead of adding.
            SetInputTypeParentAndNumber(device, ref entity);
            if (entity != null)
            {
                return new InternalEntity(entity, new ObjectIdData(DataObject.GetObjectId(device)));
            }
            return null;
        }
    }
}
