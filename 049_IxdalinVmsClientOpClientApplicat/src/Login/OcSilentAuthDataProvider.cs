/*
 * Supplies stored credentials to OcAuthentifier without showing any UI. Logon calls back into the
 * authentifier with its own data and logs a failed check. It then records the main server as a
 * recent connection and remembers the user name or the Windows-session choice. The public
 * constructor makes a first-user provider with a fallback, and FourEyesAuthDataProvider builds
 * second-user instances through the private constructor. The status setters are empty, but
 * implementing IAuthDataProviderStatus lets OcAuthentifier's cast succeed when it reports a failed
 * attempt.
 */
using Ixdalin.Vms.Client.Shared.Authentication;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Frontend.OpClient.ServerManagement;
using log4net;
using System.Drawing;

namespace Ixdalin.Vms.Client.OpClient.Application.ClientSupport.Login
{
    /// <summary>
    /// Utility class for login without UI.
    /// </summary>
    internal class OcSilentAuthDataProvider : IOcAuthenticationDataProvider, IAuthDataProviderStatus
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(OcSilentAuthDataProvider));

        private readonly bool fourEyes;

        /// <summary>
        /// The <see cref="OcSilentAuthDataProvider" /> constructor.
        /// </summary>
        /// <param name="authenticationData">The authentication data.</param>
        public OcSilentAuthDataProvider(IOcAuthenticationDataProvider fallbackAuthDataProvider, Ixdalin.HostApplication.ApiHost.AuthenticationData authenticationData) : this(authenticationData)
        {
            // The chained private constructor sets fourEyes to true first; this line overrides it,
            // so public instances authenticate as the first user.
            FallbackAuthDataProvider = fallbackAuthDataProvider;
            fourEyes = false;
        }

        /// <summary>
        /// The <see cref="OcSilentAuthDataProvider" /> constructor.
        /// </summary>
        /// <param name="authenticationData">The authentication data.</param>
        private OcSilentAuthDataProvider(Ixdalin.HostApplication.ApiHost.AuthenticationData authenticationData)
        {
            AuthenticationData = authenticationData;
            // Instances built only through this constructor authenticate as the second user and
            // have no fallback.
            fourEyes = true;
        }

        /// <summary>
        /// Gets the authentication data.
        /// </summary>
        public Ixdalin.HostApplication.ApiHost.AuthenticationData AuthenticationData { get; }

        public IOcAuthenticationDataProvider FallbackAuthDataProvider { get; }

        /// <summary>
        /// Logon the user.
        /// </summary>
        public AuthenticationResult Logon(IOcAuthentifier ocAuthentifier, bool isFourEyesLogon, AuthenticationResult firstLogonResult, ref bool wasCanceled)
        {
            // The isFourEyesLogon, firstLogonResult and wasCanceled arguments are not read; the
            // mode comes from the fourEyes field.
            AuthenticationResult result = ocAuthentifier.Authenticate(AuthenticationData, fourEyes);
            // Failure is only logged; the connection and user below are recorded whatever the
            // result.
            if (!ocAuthentifier.SuccessfullAuthentication(result))
                Logger.Error("The silent authentication is not possible because of wrong credentials.");

            //Store login names for the login button menu.
            var item = new Ixdalin.Controls.EventItemBasedComboBox.EventItemEntry(ocAuthentifier.MainServerName, ocAuthentifier.MainServerName);
            ConnectionLoginData.OnsiteConnectionLoginData.SetConnection(item);
            // The current list is copied, the main-server entry appended, and the list written
            // back.
            var connectionList = System.Linq.Enumerable.ToList(ConnectionLoginData.OnsiteConnectionLoginData.GetConnectionList());
            connectionList.Add(item);
            ConnectionLoginData.OnsiteConnectionLoginData.SetConnectionList(connectionList, 5);

            //Remember the login user
            UserLoginData.SetUseWindowsSession(AuthenticationData.UseWindowsSessionCredentials);
            if (AuthenticationData.UseWindowsSessionCredentials)
            {
                UserLoginData.SetUser(string.Empty); // We need to reset the remembered user detail if we do the login with Windows session credentials
            }
            else
            {
                // In password mode the first entry's user name is remembered; a null entry leaves
                // the remembered user unchanged.
                System.Net.NetworkCredential networkCredential = AuthenticationData[0];
                if (networkCredential != null)
                {
                    UserLoginData.SetUser(networkCredential.UserName);
                }
            }

            return result;
        }

        public IOcAuthenticationDataProvider FourEyesAuthDataProvider
        {
            get
            {
                // With a single entry the second-user provider gets that same credential, so the
                // four-eyes check reuses the first user; otherwise it gets entry 1. Each read
                // builds a new instance.
                if (AuthenticationData.Count == 1)
                {
                    var authenticationData = new Ixdalin.HostApplication.ApiHost.AuthenticationData();
                    authenticationData.Add(AuthenticationData[0]);
                    return new OcSilentAuthDataProvider(authenticationData);
                }

                var authenticationData2 = new Ixdalin.HostApplication.ApiHost.AuthenticationData();
                authenticationData2.Add(AuthenticationData[1]);
                return new OcSilentAuthDataProvider(authenticationData2);
            }
        }

        /// <summary>
        /// Left empty: there is no UI to show status in.
        /// </summary>
        public void SetBottomStatus(string statusText, Image img)
        {
        }

        public void SetTopStatus(string statusText, Image img)
        {
        }

        public void SetTopStatus(string statusText, Image img, bool forceUpdate)
        {
        }
    }
}
