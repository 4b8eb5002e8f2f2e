using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DeviceControlService.Controllers
{
    /// <summary>
    /// What every controller of the device control service shares: the fault factory, the
    /// session's helper and the permission checks.
    /// </summary>
    internal abstract class BaseController
    {
        protected BaseController(DeviceControlServiceExceptionsProvider exceptionsProvider, DeviceControlServiceHelperProvider helperProvider, PermissionsValidator permissionsValidator)
        {
            ExceptionsProvider = exceptionsProvider;
            HelperProvider = helperProvider;
            PermissionsValidator = permissionsValidator;
        }

        protected DeviceControlServiceExceptionsProvider ExceptionsProvider { get; private set; }

        protected DeviceControlServiceHelperProvider HelperProvider { get; private set; }

        protected PermissionsValidator PermissionsValidator { get; private set; }

        /// <summary>
        /// A call needs an authenticated session; a call made for another user (a context) also
        /// needs a session of the administrators' group.
        /// </summary>
        protected void ValidateContextOrThrow(AuthorizationContext authContext)
        {
            var sessionGroup = HelperProvider.AuthenticatedSessionGroup;
            if (sessionGroup == null)
            {
                throw ExceptionsProvider.GetAuthorizationException("The session is not authenticated.", authContext);
            }

            if (authContext == null)
            {
                return;
            }

            if (sessionGroup.Id != HelperProvider.AdminGroupId)
            {
                throw ExceptionsProvider.GetAuthorizationException(
                    string.Format("User ('{0}') may not call on behalf of another user.", HelperProvider.GetFullUserName(null)), authContext);
            }
        }
    }
}
