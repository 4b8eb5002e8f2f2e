/*
 * Serves per-user preference data as raw bytes over WCF, handing reads and writes straight to the
 * accessor held by UserPreferenceServiceHost. Each call first logs the caller's address when info
 * logging is on, then delegates. Any exception is logged as a warning and turned into a typed
 * fault whose text names the user, client, exception type and message.
 */
using System;
using System.ServiceModel;
using log4net;
using Ixdalin.Utilities;
using Ixdalin.Vms.Backend.Shared.WebServiceFramework;
using Ixdalin.Vms.Shared.UserService;
using Ixdalin.Vms.Shared.WebServices.Contracts;
using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;
using Ixdalin.Vms.Shared.WebServices.Contracts.UserPreferences;
using VersionInformation = Ixdalin.Vms.Shared.WebServices.Contracts.VersionInformation;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.UserPreferenceService
{
    /// <summary>
    /// PerCall makes WCF build a fresh instance for every request, so the constructor reads the
    /// host's static accessor again each time.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall)]
    public class UserPreferenceServiceImpl : ServiceBaseImpl, IUserPreferenceService, IVersion
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(UserPreferenceServiceImpl));
        private const string UnknownClientAddress = "<unknown>";
        private readonly IUserPreferenceAccessor userPreferenceAccessor;

        public UserPreferenceServiceImpl() : base(UserPreferenceServiceHost.SessionChannelRegistry, string.Empty, true)
        {
            // If no host has set the accessor, this is null, and GetFile or SetFile then end in a
            // fault through their catch blocks.
            this.userPreferenceAccessor = UserPreferenceServiceHost.UserPreferenceAccessor;
        }

        public virtual Version GetVersion()
        {
            return VersionInformation.ServiceVersions.UserPreferenceCurrentVersion;
        }

        public byte[] GetFile(string userId)
        {
            string clientAddressAsString;
            // The address is used only in the fault text, and it stays "<unknown>" whenever info
            // logging is off.
            TryLogClientAddress(out clientAddressAsString);

            try
            {
                return this.userPreferenceAccessor.GetFile(userId);
            }
            catch (Exception ex)
            {
                // Only the exception's type name and message reach the client, not its stack
                // trace.
                throw GetUserPreferenceFault(string.Format("UserId: {0}, Client: {1} - GetFile failed with {2} - {3}",
                    userId, clientAddressAsString, ex.GetType().Name, ex.Message));
            }
        }

        public void SetFile(string userId, byte[] userPreferenceData)
        {
            string clientAddressAsString;
            TryLogClientAddress(out clientAddressAsString);

            try
            {
                this.userPreferenceAccessor.SetFile(userId, userPreferenceData);
            }
            catch (Exception ex)
            {
                throw GetUserPreferenceFault(string.Format("UserId: {0}, Client: {1} - SetFile failed with {2} - {3}",
                    userId, clientAddressAsString, ex.GetType().Name, ex.Message));
            }
        }

        private static bool TryLogClientAddress(out string clientAddress)
        {
            // Set first, so every return path leaves a value the fault text can use.
            clientAddress = UnknownClientAddress;

            if (!Logger.IsInfoEnabled)
            {
                return false;
            }

            var context = OperationContext.Current;
            if (context != null)
            {
                clientAddress = WcfUtilities.GetClientAddressAsString(context);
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
        /// Builds the fault but does not throw it, so callers throw the result; the same text goes
        /// into both the detail and the reason.
        /// </summary>
        private static FaultException GetUserPreferenceFault(string msg)
        {
            if (Logger.IsWarnEnabled)
            {
                Logger.Warn(msg);
            }

            return new FaultException<UserPreferenceFault>(new UserPreferenceFault()
            {
                Message = msg,
            },
            new FaultReason(msg));
        }
    }
}
