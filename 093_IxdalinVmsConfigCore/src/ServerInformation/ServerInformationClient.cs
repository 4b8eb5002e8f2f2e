/*
 * Asks the logged-on server for its time zone and host name, opening a new WCF client for each
 * call. The server's addresses are found by resolving its host name through DNS on this machine.
 * The time zone is fetched on the first read and cached in the instance. The warning is worked out
 * again on each read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Ixdalin.Configuration;
using Ixdalin.Vms.Shared.Communication.WcfClient;
using Ixdalin.Vms.Shared.WebServices.Contracts.ServerInformation;

namespace Ixdalin.Vms.Config.Core.ServerInformation
{
    /// <summary>
    /// Asks P1's server information service (endpoint "ServerInformationService") of the server the configuration
    /// client is logged on at; the server's time zone is read once.
    /// </summary>
    public class ServerInformationClient : IServerInformationClient
    {
        private TimeZoneInfo timeZoneInfo;

        public TimeZoneInfo TimeZoneInfo
        {
            // If the call or the parsing throws, nothing is assigned, so the next read asks the
            // server again.
            get { return timeZoneInfo ?? (timeZoneInfo = TimeZoneInfo.FromSerializedString(Call(s => s.GetSerializedTimeZoneInfo()))); }
        }

        public string TimeZoneWarningMessage
        {
            // HasSameRules compares the base offset and adjustment rules, so two zones with
            // different names but the same rules give no warning.
            get { return TimeZoneInfo.HasSameRules(TimeZoneInfo.Local) ? string.Empty : string.Format(Resources.TimeZoneWarning, TimeZoneInfo.DisplayName); }
        }

        public string GetHostName()
        {
            return Call(s => s.GetHostName());
        }

        public IList<string> GetAddresses()
        {
            // The server's own DNS resolution plays no part here.
            return Dns.GetHostAddresses(GetHostName()).Select(a => a.ToString()).ToList();
        }

        private static T Call<T>(Func<IServerInformationService, T> operation)
        {
            // The client is disposed after each single operation, so no session is kept between
            // calls.
            using (var client = WcfClientFactory.CreateWcfClient<IServerInformationService>("ServerInformationService", ConfigurationMode.RemoteIp))
            {
                return client.Session.CallOperation(operation);
            }
        }
    }
}
