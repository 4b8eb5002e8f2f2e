/*
 * Gives the single Access directive for entities whose data is an object id. A user group is
 * permitted only when it has logical tree authorization for that id, so a null entity, any other
 * data or a null group is reported as denied.
 */
using Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService.Cache.Retrievers;
using Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess;
using ObjectRepository.Packages.UserManagement;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService.Cache.Evaluators
{
    internal class AccessByLogicalTreeDirectiveDenialsProvider : DirectiveDenialsProvider
    {
        private readonly Directive[] directives = { Directive.Access };

        internal override Directive[] Directives
        {
            get { return directives; }
        }

        internal override bool[] Permissions(InternalEntity internalEntity, UserGroupBaseDataObject userGroup)
        {
            bool permitted = false;
            if (internalEntity != null && internalEntity.Data is ObjectIdData)
            {
                permitted = userGroup != null && userGroup.HasLogicalTreeAuthorization(((ObjectIdData)internalEntity.Data).ObjectId);
            }

            // One flag, matching the one-element Directives array by position.
            return new[] { permitted };
        }
    }
}
