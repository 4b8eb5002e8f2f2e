/*
 * Authenticates an operator client logon against the main server, falls back to the locally stored
 * configuration when the server fails or cannot sync, and then runs a schedule check.
 * CheckCredentialsAndSchedule is the entry point. It calls CheckCredentials, which asks the
 * central server manager to authenticate. On success, CheckCredentials stores the password for the
 * effective profile, syncs the main server elements and creates the object broker client. The
 * local fallback goes through CheckCredentialsLocally, which needs synced elements and an object
 * broker client and delegates to OperatorClientCredentialValidator. The first user group and
 * four-eyes pair group Guids flow from authentication into the schedule check.
 */
using Ixdalin.HostApplication.Api;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using log4net;
using System;
using System.Linq;
using System.Security;
using Ixdalin.Utilities;

namespace Ixdalin.Vms.Client.OpClient.Application.ClientSupport
{
    public static class OpClientAuthenticationHelper
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(OpClientAuthenticationHelper));

        /// <summary>
        /// Returns Ok only if both the credentials and the schedule pass. An Ok from authentication
        /// becomes Scheduled when ContinueLogonWithScheduleCheck returns false, and any other
        /// result is returned unchanged without a schedule check.
        /// </summary>
        public static AuthenticationResult CheckCredentialsAndSchedule(
            ICentralServerManager centralServerManager,
            UserCredentials currentLogonAndPassword,
            UserCredentials aggregatedCredentials)
        {
            if (centralServerManager == null)
            {
                throw new ArgumentNullException("centralServerManager");
            }

            Guid firstProfileId;
            Guid fourEyesAcceptorGuid;
            var authenticationResult = CheckCredentials(
                centralServerManager, currentLogonAndPassword, aggregatedCredentials, out firstProfileId, out fourEyesAcceptorGuid);

            if (authenticationResult == AuthenticationResult.Ok)
            {
                // The schedule check gets the aggregated credentials, not currentLogonAndPassword,
                // together with the group Guids that CheckCredentials produced.
                authenticationResult = centralServerManager.ContinueLogonWithScheduleCheck(aggregatedCredentials, firstProfileId, fourEyesAcceptorGuid)
                    ? AuthenticationResult.Ok
                    : AuthenticationResult.Scheduled;
            }

            return authenticationResult;
        }

        /// <summary>
        /// currentLogonAndPassword is only used to save the password. aggregatedCredentials is what
        /// goes to the server, the sync and the local fallback. Both out Guids are set on every
        /// path, either by a server or local check or by resetting them to Guid.Empty.
        /// </summary>
        private static AuthenticationResult CheckCredentials(
            ICentralServerManager centralServerManager,
            UserCredentials currentLogonAndPassword,
            UserCredentials aggregatedCredentials,
            out Guid firstUserGroupGuid,
            out Guid fourEyesPairGroupGuid)
        {
            Guid effectiveProfileGuid;
            try
            {
                AuthenticationResult result = centralServerManager.AuthenticateAtMainServer(
                    aggregatedCredentials,
                    out firstUserGroupGuid,
                    out fourEyesPairGroupGuid,
                    out effectiveProfileGuid);

                Logger.InfoFormat("Online Authentication Result {0}.", result);

                switch (result)
                {
                    case AuthenticationResult.Ok:
                        // The password is saved only when the current logon is password based.
                        // Other credential types go straight to the sync.
                        var passwordCredentials = currentLogonAndPassword as PasswordUserCredentials;
                        if (passwordCredentials != null)
                        {
                            SavePasswordIntoPasswordFile(effectiveProfileGuid, passwordCredentials.UserName, passwordCredentials.SecurePassword);
                        }

                        // The sync outcome decides whether the logon proceeds online, validates
                        // against the existing local data, or fails.
                        var syncResult = centralServerManager.SyncMainServerElements(aggregatedCredentials);
                        switch (syncResult)
                        {
                            case CentralServerSyncResult.FailedAndNoLocalDatabaseExists:
                                // With no synced data and no local copy there is nothing to check
                                // against, so the group ids are cleared.
                                fourEyesPairGroupGuid = firstUserGroupGuid = Guid.Empty;
                                return AuthenticationResult.NoConfigurationDataAvailable;

                            case CentralServerSyncResult.FailedAndLocalDatabaseExists:
                                Logger.WarnFormat("Main Server: Sync failed but server is online. Now try to authenticate locally...");
                                // The server accepted the user but the sync failed, so the final
                                // result comes from the local check and not from the server.
                                return CheckCredentialsLocally(
                                    centralServerManager, aggregatedCredentials, out firstUserGroupGuid, out fourEyesPairGroupGuid);

                            case CentralServerSyncResult.Successful:
                                try
                                {
                                    centralServerManager.CreateMainServerObjectBrokerClient();
                                }
                                catch (Exception ex) when (!ex.IsCritical() && !(ex is NotAllowedTypeSerializationException))
                                {
                                    // The group Guids from the server are kept here, but the logon
                                    // still reports NoConfigurationDataAvailable after the main
                                    // server is cleaned up. Critical exceptions and
                                    // NotAllowedTypeSerializationException escape the method
                                    // because the outer filter excludes them too.
                                    Logger.Error(ex);
                                    centralServerManager.MainServer.Cleanup();

                                    return AuthenticationResult.NoConfigurationDataAvailable;
                                }

                                return result;

                            default:
                                throw new ArgumentOutOfRangeException(string.Format("Unexpected enum value {0}", syncResult));
                        }

                    case AuthenticationResult.TokenExpired:
                    case AuthenticationResult.UserNameNotFound:
                    case AuthenticationResult.GeneralError:
                    case AuthenticationResult.MainServerNotAvailable:
                        // Windows credentials never fall back to the local check; the server's
                        // result is returned as is.
                        if (aggregatedCredentials is WindowsUserCredentials)
                        {
                            return result; // No UAC fallback fir windows user
                        }

                        // For other credential types, these server-side failures are retried
                        // against the local configuration.
                        return CheckCredentialsLocally(
                            centralServerManager, aggregatedCredentials, out firstUserGroupGuid, out fourEyesPairGroupGuid);
                    // Two-factor results and any unlisted result, such as InvalidCredentials, are
                    // returned without a local fallback.
                    case AuthenticationResult.TwoFactorAuthenticationRequired:
                    case AuthenticationResult.SecondFactorIncorrect:
                        return result;
                    default:

                        return result;
                }
            }
            catch (Exception ex) when (!ex.IsCritical() &&
                                       ex.GetType() != typeof(OperationCanceledException) &&
                                       !(ex is NotAllowedTypeSerializationException))
            {
                Logger.Debug("LoginAuthentication failed Logon.", ex);
                fourEyesPairGroupGuid = firstUserGroupGuid = Guid.Empty;
                return AuthenticationResult.MainServerNotAvailable;
            }
        }

        private static void SavePasswordIntoPasswordFile(Guid profileGuid, string effectiveUserName, SecureString effectivePassword)
        {
            if (string.IsNullOrEmpty(effectiveUserName) && effectivePassword != null)
            {
                return;
            }

            // An empty profile Guid leaves nothing to key the password file by, so nothing is
            // written.
            if (profileGuid == Guid.Empty)
            {
                return;
            }

            var fileSavePwHelper = new FileSavePwHelper();
            fileSavePwHelper.SavePasswordInFile(
                profileGuid,
                effectivePassword);
        }

        /// <summary>
        /// The out ids are cleared first so that every early return yields Guid.Empty.
        /// </summary>
        private static AuthenticationResult CheckCredentialsLocally(
            ICentralServerManager centralServerManager,
            UserCredentials currentLogonAndPassword,
            out Guid firstUserGroupId,
            out Guid fourEyesPairGroupGuid)
        {
            firstUserGroupId = fourEyesPairGroupGuid = Guid.Empty;
            // Local checking depends on main server elements from an earlier sync.
            if (!centralServerManager.ExistsMainServerElements())
            {
                Logger.Info("No config file found");
                return AuthenticationResult.NoConfigurationDataAvailable;
            }

            // The object broker client is created only when it is missing, so a client from the
            // online path is reused.
            if (centralServerManager.MainServer.GetClient<ObjectRepository.IObjectBroker>() == null)
            {
                try
                {
                    centralServerManager.CreateMainServerObjectBrokerClient();
                }
                catch (Exception ex)
                {
                    Logger.Error("config file could not be correctly opened", ex);
                    return AuthenticationResult.NoConfigurationDataAvailable;
                }
            }

            // Only password credentials can be checked locally; any other type yields Unknown.
            var credentials = currentLogonAndPassword as PasswordUserCredentials;
            if (credentials == null)
            {
                return AuthenticationResult.Unknown;
            }

            // The final true tells the validator to ignore four-eyes authentication, so
            // FourEyesPending and WaitingForHigherPriorityOperation also pass here.
            var authenticationResult = OperatorClientCredentialValidator.CheckCredentialsLocally(
                centralServerManager, credentials, out firstUserGroupId, out fourEyesPairGroupGuid, true);

            if (authenticationResult != AuthenticationResult.Ok)
            {
                var mac = centralServerManager.MainServer;
                // On any local failure, every client registered on the main server is removed.
                // ToList copies the collection first so the removal does not alter the sequence
                // being iterated.
                foreach (var c in mac.Clients.ToList())
                {
                    mac.RemoveClient(c.ClientType);
                }
            }

            return authenticationResult;
        }
    }
}
