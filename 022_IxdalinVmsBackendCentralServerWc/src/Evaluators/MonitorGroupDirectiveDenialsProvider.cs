/*
 * Gives the single Access directive for monitor groups: a user group is permitted when it is
 * authorized for at least one decoder in the group's data.
 */
using Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService.Cache.Retrievers;
using Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.Packages.Vms;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService.Cache.Evaluators
{
    internal class MonitorGroupDirectiveDenialsProvider : DirectiveDenialsProvider
    {
        private readonly Directive[] directives = { Directive.Access };

        internal override Directive[] Directives
        {
            get { return directives; }
        }

        internal override bool[] Permissions(InternalEntity internalEntity, UserGroupBaseDataObject userGroup)
        {
            // Stays denied unless the entity is a MonitorGroup with InternalMonitorGroupData and
            // the user group is not null; an empty decoder list also stays denied.
            bool permitted = false;
            if (internalEntity != null && internalEntity.Entity is MonitorGroup)
            {
                var monitorGroupData = internalEntity.Data as InternalMonitorGroupData;
                if (monitorGroupData != null && userGroup != null)
                {
                    foreach (DecoderChannelDataObject decoder in monitorGroupData.Decoders)
                    {
                        if (userGroup.HasAuthorization(decoder))
                        {
                            permitted = true;
                            // One authorized decoder is enough, so the search stops there.
                            break;
                        }
                    }
                }
            }

            return new[] { permitted };
        }
    }
}
