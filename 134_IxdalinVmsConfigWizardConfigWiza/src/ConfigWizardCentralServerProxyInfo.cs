/*
 * Supplies server and credential details for a Config Wizard connection to one server, and acts as
 * both ICentralServerProxyInfo and its own ICredentialProvider. Only the name-derived properties,
 * the fixed flags and the credential slots carry data. Most other members throw
 * NotSupportedException, so code that receives this object must not read them.
 * ConfigWizardAuthenticationTask fills ServerName and Credentials, and ConfigWizardActivationTask
 * reads Credentials and NewPassword.
 */
using System;
using System.Collections.Generic;

using Ixdalin.Vms.Core;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Shared.Communication.Client;
using Ixdalin.Configuration;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
{
    public class ConfigWizardCentralServerProxyInfo : ICentralServerProxyInfo, ICredentialProvider
    {
        #region ICentralServerProxyInfo Members

        /// <see cref="Ixdalin.Vms.Frontend.OpClient.Communication.ICentralServerProxyInfo.ServerName"/>
        public string ServerName { get; set; }

        /// <see cref="Ixdalin.Vms.Frontend.OpClient.Communication.ICentralServerProxyInfo.ServerDisplayName"/>
        public string ServerDisplayName
        {
            // Same value as ServerName, and null until ServerName is set.
            get { return this.ServerName; }
        }

        /// <see cref="Ixdalin.Vms.Frontend.OpClient.Communication.ICentralServerProxyInfo.ServerNameForConnection"/>
        public string ServerNameForConnection
        {
            // The connection uses the raw ServerName, for example ConfigurationMode.RemoteIp as
            // set by the authentication task.
            get { return this.ServerName; }
        }

        /// <see cref="Ixdalin.Vms.Frontend.OpClient.Communication.ICentralServerProxyInfo.ServerDirectoryName"/>
        public string ServerDirectoryName
        {
            // Recomputed from ServerName through ServerDirectoryHelper on every read, so it
            // follows later changes to ServerName.
            get { return ServerDirectoryHelper.MakeValidDirectoryName(this.ServerName); }
        }

        /// <see cref="Ixdalin.Vms.Frontend.OpClient.Communication.ICentralServerProxyInfo.UserGroupId"/>
        public Guid UserGroupId
        {
            // Throws rather than returning a default Guid, so a caller that needs a user group
            // fails at once.
            get { throw new NotSupportedException(); }
        }

        /// <see cref="Ixdalin.Vms.Frontend.OpClient.Communication.ICentralServerProxyInfo.ServerId"/>
        public Guid ServerId
        {
            get { throw new NotSupportedException(); }
        }

        /// <see cref="Ixdalin.Vms.Frontend.OpClient.Communication.ICentralServerProxyInfo.Parent"/>
        public ICentralServerManagerInfo Parent
        {
            get { throw new NotSupportedException(); }
        }

        /// <see cref="Ixdalin.Vms.Frontend.OpClient.Communication.ICentralServerProxyInfo.IsMainServer"/>
        public bool IsMainServer
        {
            // Fixed to false, so this connection is never treated as the main server.
            get { return false; }
        }

        /// <see cref="Ixdalin.Vms.Frontend.OpClient.Communication.ICentralServerProxyInfo.ServerNumber"/>
        public int? ServerNumber
        {
            get { throw new NotSupportedException(); }
        }

        /// <see cref="Ixdalin.Vms.Frontend.OpClient.Communication.ICentralServerProxyInfo.IsSshConnection"/>
        public bool IsSshConnection
        {
            // Fixed to false; IsSshClientConnected below follows the same rule.
            get { return false; }
        }

        /// <see cref="Ixdalin.Vms.Frontend.OpClient.Communication.ICentralServerProxyInfo.IsSshClientConnected"/>
        public bool IsSshClientConnected
        {
            get { return false; }
        }

        /// <see cref="Ixdalin.Vms.Frontend.OpClient.Communication.ICentralServerProxyInfo.ServerVersion"/>
        public Version ServerVersion
        {
            get { throw new NotSupportedException(); }
            // The setter throws as well, so even assigning a version fails.
            set { throw new NotSupportedException(); }
        }

        /// <see cref="ICentralServerProxyInfo.ServerConnectionState"/>
        public ServerConnectionState ServerConnectionState
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        /// <see cref="Ixdalin.Vms.Frontend.OpClient.Communication.ICentralServerProxyInfo.GetServiceVersions"/>
        public IEnumerable<Version> GetServiceVersions(string serviceName)
        {
            throw new NotSupportedException();
        }

        /// <see cref="Ixdalin.Vms.Frontend.OpClient.Communication.ICentralServerProxyInfo.TryGetServerVersion"/>
        public bool TryGetServerVersion(out Version version)
        {
            // Throws instead of following the Try pattern, so callers cannot rely on a false
            // return here.
            throw new NotSupportedException();
        }

        /// <see cref="Vms.Frontend.OpClient.Communication.ICentralServerProxyInfo.GetVmsServicePortMapping()"/>
        public IVmsServicePortMapping GetVmsServicePortMapping()
        {
            // not needed by ICentralServerProxyInfo implementations that work Local or via RemoteIp scenario
            return null;
        }

        /// see <see cref="Ixdalin.Vms.Frontend.OpClient.Communication.ICentralServerProxyInfo"/>
        public bool IsOnline
        {
            // The online-state properties here all throw, so callers must not poll connectivity
            // through this object.
            get { throw new NotSupportedException(); }
        }

        /// see <see cref="Ixdalin.Vms.Frontend.OpClient.Communication.ICentralServerProxyInfo"/>
        public bool IsAtLeastPartiallyOnline
        {
            get { throw new NotSupportedException(); }
        }

        /// see <see cref="Ixdalin.Vms.Frontend.OpClient.Communication.ICentralServerProxyInfo"/>
        public bool IsShuttingDown
        {
            get { throw new NotSupportedException(); }
        }

        /// <see cref="Ixdalin.Vms.Frontend.OpClient.Communication.ICentralServerProxyInfo.CredentialProvider"/>
        public ICredentialProvider CredentialProvider
        {
            // Returns this object, so the Credentials set on it are exactly what
            // CredentialProvider consumers see.
            get { return this; }
        }

        #endregion

        #region ICredentialProvider Members

        /// see <see cref="Ixdalin.Vms.Core.ICredentialProvider"/>
        public UserCredentials Credentials { get; set; }

        /// see <see cref="Ixdalin.Vms.Core.ICredentialProvider"/>
        public bool HasInvalidUserCredentials { get; set; }

        /// see <see cref="Ixdalin.Vms.Core.ICredentialProvider"/>
        public AuthApplicationType ApplicationType
        {
            // A constant ConfigWizard value. It matches the application type passed to
            // SetCredentials in the authentication and activation tasks.
            get { return AuthApplicationType.ConfigWizard; }
        }

        /// <see cref="Ixdalin.Vms.Core.ICredentialProvider.NewPassword"/>
        public string NewPassword { get; set; }

        #endregion
    }
}
