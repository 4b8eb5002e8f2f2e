/*
 * Gives the single Access directive for monitors. When the entity's data is monitor data, access
 * requires authorization for its decoder channel, and a null group is denied. A null entity or any
 * other data is reported as permitted.
 */
using Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService.Cache.Retrievers;
using Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess;
using ObjectRepository.Packages.UserManagement;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService.Cache.Evaluators
{
    internal class MonitorDirectiveDenialsProvider : DirectiveDenialsProvider
    {
        private readonly Directive[] directives = { Directive.Access };

        internal override Directive[] Directives
        {
            get { return directives; }
        }

        internal override bool[] Permissions(InternalEntity internalEntity, UserGroupBaseDataObject userGroup)
        {
            // Defaults to permitted, unlike the logical tree check, which defaults to denied.
            bool permitted = true;
            if (internalEntity != null && internalEntity.Data is InternalMonitorData)
            {
                permitted = userGroup != null && userGroup.HasAuthorization(((InternalMonitorData)internalEntity.Data).DecoderChannelDo);
            }

            return new[] { permitted };
        }
    }
}
