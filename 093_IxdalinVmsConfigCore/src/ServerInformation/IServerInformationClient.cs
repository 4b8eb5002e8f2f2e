using System;
using System.Collections.Generic;

namespace Ixdalin.Vms.Config.Core.ServerInformation
{
    /// <summary>
    /// Information about the central server the configuration client is logged on to.
    /// </summary>
    public interface IServerInformationClient
    {
        TimeZoneInfo TimeZoneInfo { get; }

        /// <summary>
        /// A warning when the server's time zone differs from the client's; empty otherwise.
        /// </summary>
        string TimeZoneWarningMessage { get; }

        string GetHostName();

        IList<string> GetAddresses();
    }
}
