/*
 * Gives the id, time zone and software version of one server. The values come from the server
 * while it is reachable and from a file cache otherwise. RefreshCache fills the fields, and the
 * getters only return what the last refresh left. SetServerConnectionState decides whether the
 * next refresh asks the server at all. A successful read from the server rewrites the cache, and
 * any failure falls back to the cache file.
 */
using System;
using System.IO;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Shared.Communication.Client;
using Ixdalin.Vms.Shared.WebServices.Contracts.ServerInformation;
using log4net;

namespace Ixdalin.Vms.Frontend.OpClient.Wcf
{
    /// <summary>
    /// Client of the server's information service. Id, time zone and software version are read
    /// on RefreshCache while the server is reachable and kept in the server's folder
    /// (ServerInformation.cache beside its configuration), so an unreachable server is still
    /// known by what was read last. A server duplicated under another number gets the id its
    /// IServerIdProvider gives instead of the server's own.
    /// </summary>
    public sealed class ServerInformationClient : SingleSiteClient<IServerInformationService, IServerInformationClient>, IServerInformationClient
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ServerInformationClient));
        private readonly IServerIdProvider serverIdProvider;
        private readonly string cacheFile;
        /// <summary>
        /// Starts as true, so a refresh done before any connection state is reported still tries
        /// the server.
        /// </summary>
        private bool serverReachable = true;
        private Guid serverId;
        private string serializedTimeZoneInfo;
        private string softwareVersion;

        public ServerInformationClient(ICentralServerProxyInfo parent, IClient<IServerInformationService> communicationClient,
            IServerIdProvider serverIdProvider)
            : base(parent, communicationClient)
        {
            this.serverIdProvider = serverIdProvider;
            // For example, the file sits in the common application data folder under
            // Ixdalin\VMS\<directory name>\ServerInformation.cache. Path.Combine skips an empty
            // segment, so without a directory name the file lies directly in Ixdalin\VMS.
            cacheFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                @"Ixdalin\VMS", parent.ServerDirectoryName ?? string.Empty, "ServerInformation.cache");
        }

        public override void SetServerConnectionState(ServerConnectionState serverConnectionState)
        {
            // Every state except ServerNotReachable counts as reachable.
            serverReachable = serverConnectionState != ServerConnectionState.ServerNotReachable;
            base.SetServerConnectionState(serverConnectionState);
        }

        public bool RefreshCache(out bool cacheInvalidToGetTimeZone)
        {
            // The server is called only when reachable. Its values are written to the cache only
            // after a successful read.
            if (serverReachable && ReadFromServer())
            {
                WriteCache();
            }
            else
            {
                ReadCache();
            }

            // An empty time zone means neither the server nor the cache supplied one.
            cacheInvalidToGetTimeZone = string.IsNullOrEmpty(serializedTimeZoneInfo);
            return HasConsistentData();
        }

        public bool HasConsistentData()
        {
            return serverId != Guid.Empty && !string.IsNullOrEmpty(serializedTimeZoneInfo);
        }

        public Guid GetServerId()
        {
            // A non-empty id from the provider overrides the server's own id. Without a provider,
            // or with Guid.Empty from it, the server's id is returned.
            var duplicateId = serverIdProvider == null ? Guid.Empty : serverIdProvider.GetServerId(Parent);
            return duplicateId != Guid.Empty ? duplicateId : serverId;
        }

        public string GetSerializedTimeZoneInfo()
        {
            return serializedTimeZoneInfo;
        }

        public bool TryGetSoftwareVersion(out Version version)
        {
            // A null or unparsable version string yields false.
            return Version.TryParse(softwareVersion, out version);
        }

        private bool ReadFromServer()
        {
            try
            {
                // All three values are read in one session call. The fields are assigned one after
                // another as each answer arrives.
                Client.Session.CallOperation(service =>
                {
                    serverId = service.GetServerId();
                    serializedTimeZoneInfo = service.GetSerializedTimeZoneInfo();
                    softwareVersion = service.GetSoftwareVersion();
                });
                return true;
            }
            catch (Exception e) when (e is System.ServiceModel.CommunicationException || e is TimeoutException)
            {
                Logger.InfoFormat("{0}: server information not reachable, using the cache: {1}", Parent.ServerName, e.Message);
                return false;
            }
        }

        private void ReadCache()
        {
            if (!File.Exists(cacheFile))
            {
                return;
            }

            var lines = File.ReadAllLines(cacheFile);
            // A cache with fewer than three lines leaves all fields as they were.
            if (lines.Length >= 3)
            {
                // A line that is not a Guid sets serverId to Guid.Empty, so HasConsistentData
                // becomes false.
                Guid.TryParse(lines[0], out serverId);
                serializedTimeZoneInfo = lines[1];
                softwareVersion = lines[2];
            }
        }

        private void WriteCache()
        {
            try
            {
                // The server's folder is created first, because it may not exist yet. A failed
                // write is only logged, and the values read stay in memory.
                Directory.CreateDirectory(Path.GetDirectoryName(cacheFile));
                File.WriteAllLines(cacheFile, new[] { serverId.ToString(), serializedTimeZoneInfo, softwareVersion });
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                Logger.WarnFormat("{0}: server information cache not written: {1}", Parent.ServerName, e.Message);
            }
        }
    }
}
