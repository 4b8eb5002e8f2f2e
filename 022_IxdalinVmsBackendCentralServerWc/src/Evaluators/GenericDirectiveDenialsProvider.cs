/*
 * Reports the same fixed flag for every directive it was built with, whatever the entity or user
 * group. With the flag true, the base class finds no denial and leaves every entity out. A null
 * directive array becomes an empty list, which also yields no entries.
 */
using System.Linq;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService.Cache.Retrievers;
using Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess;
using ObjectRepository.Packages.UserManagement;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService.Cache.Evaluators
{
    internal class GenericDirectiveDenialsProvider : DirectiveDenialsProvider
    {
        private readonly bool allDirectivesPermitted;
        private readonly Directive[] directives;

        public GenericDirectiveDenialsProvider(bool allDirectivesPermitted, params Directive[] directives)
        {
            this.allDirectivesPermitted = allDirectivesPermitted;
            this.directives = directives ?? new Directive[0];
        }

        internal override Directive[] Directives
        {
            get { return directives; }
        }

        internal override bool[] Permissions(InternalEntity entity, UserGroupBaseDataObject userGroup)
        {
            return Directives.Select(directive => allDirectivesPermitted).ToArray();
        }
    }
}
