/*
 * Static helpers for the connector: building login credentials whose user name and password pass
 * through a COM encryptor, forming default endpoint strings for the two supported transports, and
 * parsing addresses so only http and net.tcp URIs are accepted.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Ixdalin.VideoSDKs.DVR.DVRService.DataContracts;
using Ixdalin.VideoSDKs.DVR.DVRService.ServiceContracts;
using Ixdalin.Vms.Core;
using UserCredentials = Ixdalin.VideoSDKs.DVR.DVRService.DataContracts.UserCredentials;

using interop.LogOnServer;

namespace Ixdalin.Vms.Dvs.Dibos.WebServices
{
    public static class DibosWsHelper
    {
        #region Public Methods

        /// <summary>
        /// If creating or calling the COM encryptor throws a COMException, Name and Password stay
        /// unassigned and the credentials are still returned with host and client info.
        /// </summary>
        public static UserCredentials CreateUserCredentials(string userName, string password, string clientInfo)
        {
            var uc = new UserCredentials { ClientHost = Environment.MachineName, ClientInfo = clientInfo };
            try
            {
                IEncryptor encryptor = new EncryptorClass();
                uc.Name = encryptor.Encrypt(userName);
                uc.Password = encryptor.Encrypt(password);
            }
            catch (COMException)
            {
            }

            return uc;
        }

        public static string CreateNetTcpUriAsString(string host)
        {
            return string.Format("net.tcp://{0}:808", host);
        }

        public static string CreateHttpUriAsString(string host)
        {
            return string.Format("http://{0}:8080", host);
        }

        public static Uri CreateUri(string uriToParse)
        {
            Uri uri = null;
            if (!string.IsNullOrEmpty(uriToParse))
            {
                try
                {
                    var parsedUri = new Uri(uriToParse);
                    if (parsedUri.Scheme == "http" || parsedUri.Scheme == "net.tcp")
                        uri = parsedUri;
                }
                catch (UriFormatException)
                {
                }
            }

            return uri;
        }

        /// <summary>
        /// Applies the same rules as CreateUri, so a string is valid only when it parses to an http
        /// or net.tcp URI.
        /// </summary>
        public static bool IsValidUri(string uri)
        {
            return CreateUri(uri) != null;
        }

        #endregion
    }
}
