using System;
using log4net;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.Packages.Vms;
using Ixdalin.Vms.Shared.WebServices.Contracts;
using Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService.Exceptions;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService.Cache.Retrievers;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService.Cache.Evaluators;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService.Cache
{
    /// <summary>
    /// Checks a single client directive for a user group, using a selector over its
    /// ClientDirectives.
    /// </summary>
    public interface IClientDirectivesValidator
    {
        /// <summary>
        /// Verifies that an operator or config user has Client port permissions acording with its attributes.
        /// </summary>
        /// <param name="permissionGroupId">Id of the object representing the user's user group.</param>
        /// <param name="directiveProvider">Method to retrieve the bool value depending on the directive name.</param>
        /// <param name="directiveName">Name of the directive that is being queried.</param>
        void ValidateOperatingPermissionsOrThrow(Guid permissionGroupId, Func<ClientDirectives, bool> directiveProvider, string directiveName);
    }
}
