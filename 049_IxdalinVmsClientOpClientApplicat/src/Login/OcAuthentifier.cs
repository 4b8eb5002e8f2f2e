/*
 * Drives the operator-client login: Authenticate(providers) runs a retry loop for the first user
 * and, when the server answers with a four-eyes result, a second loop for the second user. Each
 * loop asks the current data provider to Logon, which in the silent provider calls back into
 * Authenticate(data, fourEyes). That call checks credentials against the central server and
 * records the outcome in firstLogonResult or secondLogonResult, the state that steers both loops.
 * Password-change results divert to the change-password provider and re-authenticate. Failed
 * attempts switch to the provider's fallback and report the result to it before the next try.
 */
using System;
using System.Net;
using System.Security.Principal;
using Ixdalin.HostApplication.ApiHost;
using Ixdalin.Vms.Client.OpClient.Application.ClientSupport.ChangePassword;
using Ixdalin.Vms.Client.Shared.Authentication;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Frontend.OpClient.ServerManagement;
using System.Security;

namespace Ixdalin.Vms.Client.OpClient.Application.ClientSupport.Login
{
    /// <summary>
    /// A class that authenticates an user.
    /// </summary>
    public class OcAuthentifier : IOcAuthentifier
    {
        #region Constructors
        /// <summary>
        /// The <see cref="OcAuthentifier" /> constructor.
        /// </summary>
        /// <param name="centralServerManager">The server manager.</param>
        public OcAuthentifier(CentralServerManager centralServerManager)
        {
            this.centralServerManager = centralServerManager;
            // Both results start as NotProcessed, which SuccessfullAuthentication treats as
            // failure, so the first-user loop runs at least once on a new instance.
            firstLogonResult = AuthenticationResult.NotProcessed /*Negative Authentication*/;
            secondLogonResult = AuthenticationResult.NotProcessed /*Negative Authentication*/;
        }
        #endregion
        #region Properties

        /// <summary>
        /// Gets the authentication data.
        /// </summary>
        public AuthenticationData AuthenticationData
        {
            get
            {
                return authenticationData;
            }
        }

        /// <summary>
        /// Gets the main server name.
        /// </summary>
        public string MainServerName
        {
            get
            {
                // With no server manager this returns null rather than throwing.
                return centralServerManager?.MainServerName;
            }
        }
        #endregion
        #region IOcAuthentifier Methods
        /// <summary>
        /// Authenticates the user.
        /// </summary>
        /// <param name="authDataProvider">The authentication data provider.</param>
        /// <param name="changePasswordDataProvider">The change password data provider.</param>
        /// <returns>false if the user has cancelled the procedure.</returns>
        public bool Authenticate(IOcAuthenticationDataProvider authDataProvider, IOcChangePasswordDataProvider changePasswordDataProvider)
        {
            if (authDataProvider == null)
                throw new ArgumentNullException("authDataProvider", "No authentication data provider available.");

            if (changePasswordDataProvider == null)
                throw new ArgumentNullException("changePasswordDataProvider", "No change password data provider available.");

            // isCanceled is shared with the providers by ref, so it is cleared before any Logon
            // call can set it.
            isCanceled = false;
            authenticationDataProvider = authDataProvider;
            this.changePasswordDataProvider = changePasswordDataProvider;
            // authenticationData holds the credentials that AuthenticateFirstLogin and
            // AuthenticateFourEyes fill in and may replace; it starts from the provider's data.
            authenticationData = authenticationDataProvider.AuthenticationData;

            LogonFirstUser();
            // The four-eyes results count as success in the first loop, so that loop ends and the
            // second-user loop runs only when the first result asks for a second user.
            if (IsFourEyesRequired())
                LogonSecondUser();

            // Both loops keep retrying until success or cancel, so true means every required login
            // succeeded.
            return isCanceled == false;
        }

        private void LogonFirstUser()
        {
            // Each pass: Logon, an optional password change, and on failure a switch to the
            // fallback; e.g. NotAuthenticated sets the fallback's status and the next pass asks
            // again.
            while (!SuccessfullAuthentication(firstLogonResult) && !isCanceled)
            {
                // The first user always gets NotProcessed as the previous result; the returned
                // value overwrites whatever the callback stored.
                firstLogonResult = authenticationDataProvider.Logon(this, false, AuthenticationResult.NotProcessed, ref isCanceled);

                // PasswordChangeOptional or UserMustChangePassword opens the change step; a
                // completed change replaces the result with a fresh authentication using the new
                // data.
                if (UserMustChagePassword(firstLogonResult))
                {
                    string userName = authenticationDataProvider.AuthenticationData[0].UserName;
                    ChangePassword(userName, false, ref firstLogonResult);
                }

                if (!SuccessfullAuthentication(firstLogonResult) && !isCanceled)
                {
                    // The next pass uses the fallback provider if there is one, else the same
                    // provider, after it is told why this attempt failed.
                    FallbackAuthDataProvider(firstLogonResult);
                }
            }
        }

        private void LogonSecondUser()
        {
            // The first result does not change inside this loop, so it ends only when the second
            // user gets Successful or the user cancels.
            while (IsFourEyesRequired())
            {
                // Uses the four-eyes provider of the current provider, which may already be the
                // fallback chosen during the first loop.
                secondLogonResult = authenticationDataProvider.FourEyesAuthDataProvider.Logon(this, true, firstLogonResult, ref isCanceled);

                if (UserMustChagePassword(secondLogonResult))
                {
                    // Entry 0 of the four-eyes provider's data names the second user.
                    string userName = authenticationDataProvider.FourEyesAuthDataProvider.AuthenticationData[0].UserName;
                    ChangePassword(userName, true, ref secondLogonResult);
                }
                if (IsFourEyesRequired())
                {
                    FallbackAuthDataProvider(secondLogonResult);
                }
            }
        }

        private void FallbackAuthDataProvider(AuthenticationResult authenticationResult)
        {
            // Without a fallback the same provider is kept and only receives the status.
            if (authenticationDataProvider.FallbackAuthDataProvider != null)
            {
                authenticationDataProvider = authenticationDataProvider.FallbackAuthDataProvider;
            }

            // The cast throws InvalidCastException if the provider does not implement
            // IAuthDataProviderStatus.
            AuthenticationStatusToDataProvider.SetStatus((IAuthDataProviderStatus)authenticationDataProvider, authenticationResult);
        }

        private bool IsFourEyesRequired()
        {
            // Example: first result RequireFourEyesCredentialsProcessable with second NotProcessed
            // gives true; once the second becomes Successful, or isCanceled is set, it gives
            // false.
            return !isCanceled && ((firstLogonResult == AuthenticationResult.RequireFourEyesPasswordChangeCredentialsProcessable || firstLogonResult == AuthenticationResult.RequireFourEyesCredentialsProcessable) && (secondLogonResult != AuthenticationResult.Successful));
        }

        private bool ChangePassword(string loginName, bool isFourEyesRequired, ref AuthenticationResult logonResult)
        {
            bool allowPasswordWillBeChanged = true;
            // On a completed change the new credentials are authenticated in the same one- or
            // two-user mode, and the result replaces the caller's through ref.
            if (changePasswordDataProvider.ChangePassword(loginName))
            {
                logonResult = Authenticate(changePasswordDataProvider.AuthenticationData, isFourEyesRequired);
            }
            else
            {
                isCanceled = false; //ensures that UI are closed.
                allowPasswordWillBeChanged = false;
            }
            return allowPasswordWillBeChanged;
        }

        private bool UserMustChagePassword(AuthenticationResult logonResult)
        {
            // Cancellation suppresses the change step even for a password-change result.
            return !isCanceled && (logonResult == AuthenticationResult.PasswordChangeOptional || logonResult == AuthenticationResult.UserMustChangePassword);
        }

        /// <summary>Start the authentication of the given authentication data.</summary>
        /// <param name="collectedAuthData">The collected login credentials as provided by the current <see cref="IOcAuthenticationDataProvider"/>
        /// There is an explicit difference whether the user uses <see cref="AuthenticationData.UseWindowsSessionCredentials"/> or sets traditional username/password!</param>
        /// <param name="fourEyes">Defines whether the given auth data provider data has 2 logins defined or 1.</param>
        /// <returns>Returns authentication result.</returns>
        public AuthenticationResult Authenticate(AuthenticationData collectedAuthData, bool fourEyes)
        {
            // The flag picks the slot: false fills credential entry 0 and sets firstLogonResult,
            // true fills entry 1 and sets secondLogonResult.
            if (!fourEyes)
            {
                return AuthenticateFirstLogin(collectedAuthData);
            }
            else
            {
                if (collectedAuthData.UseWindowsSessionCredentials) throw new NotImplementedException("Four eyes authentication not supported with Windows credentials");
                return AuthenticateFourEyes(collectedAuthData);
            }
        }

        private AuthenticationResult AuthenticateFirstLogin(AuthenticationData collectedAuthData)
        {
            UserCredentials credentials;
            if (collectedAuthData.UseWindowsSessionCredentials)
            {
                // Windows login uses the current process identity; the collected user name and
                // password are not read.
                credentials = new WindowsUserCredentials(WindowsIdentity.GetCurrent());
                if (!authenticationData.UseWindowsSessionCredentials)
                {
                    // Switches the stored data to Windows mode when it was in password mode.
                    authenticationData = new Ixdalin.HostApplication.ApiHost.AuthenticationData(true);
                }
            }
            else
            {
                if (collectedAuthData.Count == 0) throw new ArgumentException("The provided authentication data are empty.");
                if (authenticationData.UseWindowsSessionCredentials)
                {
                    // The fresh list has exactly one entry, so index 0 below exists.
                    authenticationData = new Ixdalin.HostApplication.ApiHost.AuthenticationData() { new NetworkCredential() }; // We need to reset to traditonal username/passsword in this case (and allow 2 logins)
                }
                // Only entry 0 is overwritten; a second entry from an earlier four-eyes login
                // stays in place.
                authenticationData[0].UserName = collectedAuthData[0].UserName;
                authenticationData[0].Password = collectedAuthData[0].Password;
                credentials = new PasswordUserCredentials(authenticationData[0]);
            }
            // The same credentials go in both arguments, unlike the four-eyes path, which passes
            // the second user's credentials and a combined pair.
            firstLogonResult = OpClientAuthenticationHelper.CheckCredentialsAndSchedule(centralServerManager, credentials, credentials);
            return firstLogonResult;
        }

        private AuthenticationResult AuthenticateFourEyes(AuthenticationData collectedAuthData)
        {
            // Entry 1 holds the second user: it is appended on the first four-eyes attempt and
            // overwritten in place on retries.
            if (authenticationData.Count < 2)
            {
                authenticationData.Add(collectedAuthData[0]); //Add 2nd user if not done yet (e.g. in case user started with Windows session login)
            }
            else
            {
                authenticationData[1].UserName = collectedAuthData[0].UserName;
                authenticationData[1].Password = collectedAuthData[0].Password;
            }

            NetworkCredential secondUserCredential = authenticationData[1];
            // If the server does not support basic authentication, an empty name/password probably has been specified for the slave user.
            // So use the master users credentials.
            bool useMasterCredentials = string.IsNullOrEmpty(secondUserCredential.UserName);
            // Example: entries [alice/pw, empty name] make useMasterCredentials true, so the check
            // runs with alice's credentials and entry 1 is then filled with alice's name and
            // password too.
            var currentUserCredentials = new PasswordUserCredentials(useMasterCredentials ? authenticationData[0] : secondUserCredential);

            if (useMasterCredentials)
            {
                authenticationData[1].UserName = authenticationData[0].UserName;
                authenticationData[1].Password = authenticationData[0].Password;
            }

            // The combined credentials carry the first user's name and SecurePassword plus those
            // of the user being checked, which is the first user again in the fallback case.
            UserCredentials credentialsFourEyesMode = new FourEyesUserCredentials(authenticationData[0].UserName, authenticationData[0].SecurePassword, currentUserCredentials.UserName, currentUserCredentials.SecurePassword);
            // Stored in secondLogonResult, whose Successful value ends LogonSecondUser's loop.
            secondLogonResult = OpClientAuthenticationHelper.CheckCredentialsAndSchedule(centralServerManager, currentUserCredentials, credentialsFourEyesMode);
            return secondLogonResult;
        }

        /// <summary>
        /// Returns true if the authentication was successful.
        /// </summary>
        /// <param name="authResult">The authentication result.</param>
        /// <returns>true if the authentication was successful.</returns>
        public bool SuccessfullAuthentication(AuthenticationResult authResult)
        {
            // The two four-eyes results count as success so the first-user loop ends and the
            // second-user loop can start; every other value, listed or not, is failure.
            switch (authResult)
            {
                case AuthenticationResult.Successful:
                case AuthenticationResult.RequireFourEyesCredentialsProcessable:
                case AuthenticationResult.RequireFourEyesPasswordChangeCredentialsProcessable:
                    return true;

                case AuthenticationResult.BadRequest:
                case AuthenticationResult.BadRequestPasswordTooYoung:
                case AuthenticationResult.BadRequestNotMatchingPasswordGuideline:
                case AuthenticationResult.PasswordChangeOptional:
                case AuthenticationResult.PasswordChangeForced:
                case AuthenticationResult.BadRequestPasswordExpired:
                case AuthenticationResult.NotAuthenticated:
                case AuthenticationResult.MaxRetries:
                case AuthenticationResult.NotProcessed:
                case AuthenticationResult.LockedOut:
                case AuthenticationResult.Canceled:
                case AuthenticationResult.MustChangePassword:
                case AuthenticationResult.Error:
                case AuthenticationResult.NotAuthorized:
                case AuthenticationResult.NotIntendedForUserInterface:
                case AuthenticationResult.AutomaticLogoffNotAllowed:
                case AuthenticationResult.AutomaticLogoffTimeTooShort:
                case AuthenticationResult.AutomaticLogoffTimeTooLong:
                case AuthenticationResult.MaximumNumberOfClientsReached:
                default:
                    return false;
            }
        }
        #endregion
        #region Fields
        private readonly CentralServerManager centralServerManager;
        private AuthenticationResult firstLogonResult;
        private AuthenticationResult secondLogonResult;
        private AuthenticationData authenticationData;
        /// <summary>
        /// Passed by ref to providers, so a provider can cancel during Logon; both loop conditions
        /// check it.
        /// </summary>
        private bool isCanceled;
        /// <summary>
        /// Replaced by its fallback after failed attempts, so it can differ from the provider
        /// passed to Authenticate.
        /// </summary>
        private IOcAuthenticationDataProvider authenticationDataProvider;
        private IOcChangePasswordDataProvider changePasswordDataProvider;
        #endregion
    }
}
