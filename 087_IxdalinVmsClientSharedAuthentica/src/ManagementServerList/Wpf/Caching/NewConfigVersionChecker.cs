using System;
using System.ServiceModel;
using System.Threading;
using Ixdalin.Vms.Client.Shared.Authentication.ServerLookup;
using Ixdalin.Vms.Shared.Communication.WcfClient;
using log4net;

namespace Ixdalin.Vms.Client.Shared.Authentication.ManagementServerList.Wpf.Caching
{
    /// <summary>
    /// The version of the local server list and the one the server offers.
    /// </summary>
    public class VersionsComparer
    {
        public VersionsComparer(string localVersion, string serverVersion)
        {
            LocalVersion = localVersion;
            ServerVersion = serverVersion;
        }

        public string LocalVersion { get; }

        public string ServerVersion { get; }

        public bool HasLocalVersion
        {
            get { return !string.IsNullOrEmpty(LocalVersion); }
        }

        public bool IsNewVersionAvailable
        {
            get { return !string.Equals(LocalVersion, ServerVersion, StringComparison.Ordinal); }
        }
    }

    public class DownloadNewVersionRequiredEventArgs : EventArgs
    {
        public DownloadNewVersionRequiredEventArgs(VersionsComparer versionsComparer, bool isDownloadNewVersionRequired)
        {
            VersionsComparer = versionsComparer;
            IsDownloadNewVersionRequired = isDownloadNewVersionRequired;
        }

        public VersionsComparer VersionsComparer { get; }

        /// <summary>
        /// False: the local list is to be used.
        /// </summary>
        public bool IsDownloadNewVersionRequired { get; }
    }

    public class InvalidFileFormatEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Asks the enterprise management server for the version of its server list and decides on a
    /// worker thread whether the list is downloaded: always without a local list, never when the
    /// versions match, otherwise when the newVersionAvailableHandler (the user) agrees. A server
    /// that offers no version while a local list exists means the local list cannot be trusted
    /// (InvalidFileFormat).
    /// </summary>
    public class NewConfigVersionChecker
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(NewConfigVersionChecker));
        private readonly string serverAddress;
        private readonly Func<bool> newVersionAvailableHandler;
        private readonly string localVersion;

        public NewConfigVersionChecker(string serverAddress, Func<bool> newVersionAvailableHandler, string localVersion)
        {
            this.serverAddress = serverAddress;
            this.newVersionAvailableHandler = newVersionAvailableHandler;
            this.localVersion = localVersion;
        }

        public event EventHandler ConnectionBrocken;

        public event EventHandler<DownloadNewVersionRequiredEventArgs> DownloadNewVersionRequired;

        public event EventHandler<InvalidFileFormatEventArgs> InvalidFileFormat;

        public void RequestVersionAsynchronously()
        {
            ThreadPool.QueueUserWorkItem(state => RequestVersion());
        }

        private void RequestVersion()
        {
            string serverVersion;
            try
            {
                using (var client = WcfClientFactory.CreateWcfClient<IServerLookupService>(ServerListDataFetcher.ServerLookupServiceClientEndPoint, serverAddress))
                {
                    serverVersion = client.Session.CallOperation(service => service.GetServerListVersion());
                }
            }
            catch (Exception e) when (e is CommunicationException || e is TimeoutException)
            {
                Logger.Info($"The server list version of {serverAddress} could not be read.", e);
                ConnectionBrocken?.Invoke(this, EventArgs.Empty);
                return;
            }

            var versionsComparer = new VersionsComparer(localVersion, serverVersion);
            if (string.IsNullOrEmpty(serverVersion) && versionsComparer.HasLocalVersion)
            {
                InvalidFileFormat?.Invoke(this, new InvalidFileFormatEventArgs());
                return;
            }

            var isDownloadRequired = !versionsComparer.HasLocalVersion
                                     || (versionsComparer.IsNewVersionAvailable && newVersionAvailableHandler());
            DownloadNewVersionRequired?.Invoke(this, new DownloadNewVersionRequiredEventArgs(versionsComparer, isDownloadRequired));
        }
    }
}
