using System;
using System.ComponentModel;
using Ixdalin.HostApplication.ApiHost;

namespace Ixdalin.HostApplication.Api.Support
{
    /// <summary>
    /// Collects the credentials of a log-on, usually in a login dialog. AuthenticationDataAvailable
    /// is raised when the user confirms; a handler cancels it when the log-on failed, so the dialog
    /// stays open for another try.
    /// </summary>
    public interface IAuthenticationDataProvider
    {
        event EventHandler<CancelEventArgs> AuthenticationDataAvailable;

        AuthenticationData AuthenticationData { get; }

        Guid FirstUserGroupId { get; set; }

        Guid FourEyesPairGroupGuid { get; set; }

        /// <summary>
        /// Returns false when the user cancelled.
        /// </summary>
        bool CollectAuthenticationData();

        /// <summary>
        /// Remembers what is to be offered at the next log-on (e.g. the user name).
        /// </summary>
        bool StoreAuthenticationData();
    }
}
