namespace Ixdalin.Vms.Frontend.OpClient.ServerManagement
{
    using System;
    using System.Threading;
    using Ixdalin.Vms.Frontend.OpClient.Communication;
    using Ixdalin.Vms.Frontend.OpClient.Wcf;

    /// <summary>
    /// Asks one server at a fixed interval for its software version and reports each change of what it learns.
    /// The configuration counts as in sync as long as the server reports the configuration the client opened
    /// (the reference id); the server's information service tells no configuration id, so it stays in sync.
    /// </summary>
    public sealed class ConfigChangePoller : IDisposable
    {
        private readonly IServerInformationClient serverInformationClient;
        private readonly Timer timer;

        public ConfigChangePoller(IServerInformationClient serverInformationClient, Guid referenceConfigurationId, TimeSpan interval)
        {
            this.serverInformationClient = serverInformationClient;
            ReferenceConfigurationId = referenceConfigurationId;
            timer = new Timer(Poll, null, TimeSpan.Zero, interval);
        }

        public event EventHandler SyncStateChanged;

        public Guid ReferenceConfigurationId { get; }

        public bool IsConfigurationInSync { get; private set; } = true;

        public Version ServerVersion { get; private set; }

        public void Dispose()
        {
            timer.Dispose();
        }

        private void Poll(object state)
        {
            Version version;
            if (serverInformationClient != null && serverInformationClient.TryGetSoftwareVersion(out version) && !Equals(version, ServerVersion))
            {
                ServerVersion = version;
                SyncStateChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
