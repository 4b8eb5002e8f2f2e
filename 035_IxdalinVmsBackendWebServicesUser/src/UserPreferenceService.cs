/*
 * Forwards version queries and user preference file reads and writes to one shared client proxy
 * bound to "localhost", adding caller-address logging and fault translation. Each file operation
 * first resolves the caller address through TryLogClientAddress, then calls the proxy. A
 * UserPreferenceFault coming back from the proxy is logged and rethrown unchanged. Any other
 * exception is turned by GetUserPreferenceFault into a new UserPreferenceFault whose message
 * carries the user id, client address and exception type.
 */
using Ixdalin.Vms.Shared.Communication.UserPreferencesClient;
using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;
using Ixdalin.Vms.Shared.WebServices.Contracts.UserPreferences;
using Ixdalin.Utilities;
using log4net;
using System;
using System.ServiceModel;

namespace Ixdalin.Vms.Backend.WebServices.UserPreferences
{
    /// <summary>
    /// PerCall creates a fresh instance for every request, so the static fields are the only state
    /// shared across calls; AddressFilterMode.Any accepts messages whatever their To address.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, AddressFilterMode = AddressFilterMode.Any)]
    public class UserPreferenceService : IUserPreferenceService, IVersion
    {
        #region Fields

        private static readonly ILog Logger = LogManager.GetLogger(typeof(UserPreferenceService));

        /// <summary>
        /// One client instance is shared by every request and thread that reaches this service.
        /// </summary>
        private static readonly UserPreferencesServiceClient UserPreferencesServiceProxy =
            new UserPreferencesServiceClient("localhost");

        /// <summary>
        /// Placeholder reported whenever the address is not looked up or cannot be resolved.
        /// </summary>
        private const string UnknownClientAddress = "<unknown>";

        #endregion

        #region IVersion Members

        public Version GetVersion()
        {
            try
            {
                return UserPreferencesServiceProxy.GetVersion();
            }
            catch (FaultException<UserPreferenceFault> ex)
            {
                Logger.ErrorFormat("Get user preference service version. Rethrowing user preference proxy fault: {0}", ex.Message);
                // A bare throw keeps the original fault and its detail, so the caller receives the
                // downstream fault as it was.
                throw;
            }
            catch (Exception ex)
            {
                // Non-fault errors are wrapped so clients receive only typed faults; here the
                // message has no user or client context.
                throw GetUserPreferenceFault(ex.Message);
            }
        }

        #endregion

        #region IUserPreferenceService Members

        public byte[] GetFile(string userId)
        {
            string clientAddress;
            // The return value is ignored; only the out address is used, in the error messages
            // below.
            TryLogClientAddress(out clientAddress);
            try
            {
                return UserPreferencesServiceProxy.GetFile(userId);
            }
            catch (FaultException<UserPreferenceFault> ex)
            {
                Logger.ErrorFormat("Get user preference file (UserId: {0}, Client: {1}). Rethrowing user preference proxy fault: {2}",
                    userId, clientAddress, ex.Message);
                throw;
            }
            catch (Exception ex)
            {
                // Example: a TimeoutException for user "u1" with info logging off gives "UserId:
                // u1, Client: <unknown> - GetFile failed with TimeoutException - " followed by the
                // exception message.
                throw GetUserPreferenceFault(string.Format(
                    "UserId: {0}, Client: {1} - GetFile failed with {2} - {3}", userId,
                    clientAddress, ex.GetType().Name, ex.Message));
            }
        }

        public void SetFile(string userId, byte[] userPreferenceData)
        {
            string clientAddress;
            TryLogClientAddress(out clientAddress);
            try
            {
                UserPreferencesServiceProxy.SetFile(userId, userPreferenceData);
            }
            catch (FaultException<UserPreferenceFault> ex)
            {
                Logger.ErrorFormat("Set user preference file (UserId: {0}, Client: {1}). Rethrowing user preference proxy fault: {2}",
                    userId, clientAddress, ex.Message);
                throw;
            }
            catch (Exception ex)
            {
                throw GetUserPreferenceFault(string.Format(
                    "UserId: {0}, Client: {1} - SetFile failed with {2} - {3}", userId,
                    clientAddress, ex.GetType().Name, ex.Message));
            }
        }
        #endregion

        /// <summary>
        /// Logs the address of the calling client when info logging is enabled.
        /// </summary>
        /// <param name="clientAddress">Client address, if available.</param>
        /// <returns><c>true</c> if client address has been logged; otherwise <c>false</c>.</returns>
        private static bool TryLogClientAddress(out string clientAddress)
        {
            // Assigned first so every early return still hands back the placeholder.
            clientAddress = UnknownClientAddress;

            // When info logging is off, the address is never looked up, so error messages show
            // <unknown>.
            if (!Logger.IsInfoEnabled)
            {
                return false;
            }
 
            var operationContext = OperationContext.Current;
            if (operationContext != null)
            {
                clientAddress = WcfUtilities.GetClientAddressAsString(operationContext);
                // A null or empty lookup result falls back to the placeholder.
                if (string.IsNullOrEmpty(clientAddress))
                {
                    clientAddress = UnknownClientAddress;
                }

                Logger.InfoFormat("Request from client: {0}", clientAddress);
                return true;
            }

            Logger.Debug("Cannot retrieve client address because OperationContext.Current is null.");
            return false;
        }

        /// <summary>
        /// Returns the fault instead of throwing it, so callers write throw
        /// GetUserPreferenceFault(...); the same text fills both the detail Message and the
        /// FaultReason.
        /// </summary>
        private static FaultException GetUserPreferenceFault(string msg)
        {
            if (Logger.IsWarnEnabled)
            {
                Logger.Warn(msg);
            }
            return new FaultException<UserPreferenceFault>(new UserPreferenceFault { Message = msg },
                new FaultReason(msg));
        }
    }
}
