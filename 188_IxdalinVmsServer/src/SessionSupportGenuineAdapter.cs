using Belikov.GenuineChannels.TransportContext;

namespace Ixdalin.Vms.Server
{
    /// <summary>
    /// The named values of a Genuine Channels session (the calling host's HostInformation) as an ISessionSupport.
    /// </summary>
    internal class SessionSupportGenuineAdapter : ISessionSupport
    {
        private readonly HostInformation session;

        public SessionSupportGenuineAdapter(HostInformation session)
        {
            this.session = session;
        }

        public object this[object key]
        {
            get => session[(string)key];
            set => session[(string)key] = value;
        }
    }
}
