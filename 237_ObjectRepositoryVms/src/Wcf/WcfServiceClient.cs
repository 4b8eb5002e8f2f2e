using Ixdalin.Vms.Core;

namespace ObjectRepository.Vms.Wcf
{
    /// <summary>
    /// Holds login data for service clients; the setters only store values and never reconnect.
    /// </summary>
    public abstract class WcfServiceClient
    {
        protected sealed class CredentialProvider : ICredentialProvider
        {
            public CredentialProvider(UserCredentials credentials, AuthApplicationType applicationType)
            {
                Credentials = credentials;
                ApplicationType = applicationType;
            }

            public UserCredentials Credentials { get; private set; }
            public bool HasInvalidUserCredentials { get; set; }
            public AuthApplicationType ApplicationType { get; private set; }
        }


        /// <summary>
        /// Sets the username and password.
        /// Clears the FourEyes login.
        /// </summary>
        /// <param name="username">The username.</param>
        /// <param name="password">The password.</param>
        /// <param name="remoteIp">The RemoteIp.</param>
        /// <param name="applicationType">The application type.</param>
        public void SetCredentials(string username, string password, string remoteIp, AuthApplicationType applicationType)
        {
            // Switching to a single login leaves the second user's values stored, but they are not
            // used while FourEyesLogin is false.
            FourEyesLogin = false;
            Username = username;
            Password = password;
            RemoteIp = remoteIp;
            ApplicationType = applicationType;
        }

        /// <summary>
        /// Sets the FourEyes login.
        /// </summary>
        /// <param name="username">The username.</param>
        /// <param name="password">The password.</param>
        /// <param name="secondUsername">The second username.</param>
        /// <param name="secondPassword">The second password.</param>
        /// <param name="remoteIp">The RemoteIp.</param>
        /// <param name="applicationType">The application type.</param>
        public void SetFourEyesCredentials(string username, string password, string secondUsername, string secondPassword, string remoteIp, AuthApplicationType applicationType)
        {
            FourEyesLogin = true;
            Username = username;
            Password = password;
            SecondUsername = secondUsername;
            SecondPassword = secondPassword;
            RemoteIp = remoteIp;
            ApplicationType = applicationType;
        }

        #region Properties

        /// <summary>
        /// <see cref="Username"/>.
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// <see cref="Password"/>.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// <see cref="FourEyesLogin"/>.
        /// </summary>
        public bool FourEyesLogin { get; set; }
        
        /// <summary>
        /// <see cref="SecondUsername"/>.
        /// </summary>
        public string SecondUsername { get; set; }

        /// <summary>
        /// <see cref="SecondPassword"/>.
        /// </summary>
        public string SecondPassword { get; set; }

        /// <summary>
        /// <see cref="RemoteIp"/>.
        /// </summary>
        public string RemoteIp { get; set; }

        /// <summary>
        /// <see cref="ApplicationType"/>.
        /// </summary>
        public AuthApplicationType ApplicationType { get; set; }

        #endregion
    }
}
