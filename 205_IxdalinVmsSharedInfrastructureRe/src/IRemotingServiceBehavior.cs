using System;
using Belikov.GenuineChannels;

namespace Ixdalin.Vms.Shared.Infrastructure.Remoting
{
    /// <summary>
    /// Raised when the connection to the central server is lost.
    /// </summary>
    public delegate void ServerConnectionLostHandler();

    /// <summary>
    /// Raised for a channel event passed on by the remoting behavior.
    /// </summary>
    public delegate void RemotingGlobalEventHandler(object sender, RemotingGlobalEventArgs e);

    /// <summary>
    /// A channel event: its type, the URI of the host it concerns (null if unknown) and the
    /// channel's own event arguments.
    /// </summary>
    public class RemotingGlobalEventArgs : EventArgs
    {
        public RemotingGlobalEventArgs(GenuineEventType eventType, string hostUri, GenuineEventArgs genuineEventArgs)
        {
            EventType = eventType;
            HostUri = hostUri;
            GenuineEventArgs = genuineEventArgs;
        }

        public GenuineEventType EventType { get; private set; }

        public string HostUri { get; private set; }

        public GenuineEventArgs GenuineEventArgs { get; private set; }
    }

    /// <summary>
    /// How a process uses remoting: its client channel to the central server, its server channel,
    /// and getting remote objects. RemotingServiceBehaviorProviderService creates the configured
    /// behavior and calls Initialize before any other member.
    /// </summary>
    public interface IRemotingServiceBehavior
    {
        void Initialize();

        event ServerConnectionLostHandler CentralServerConnectionLost;

        void CreateClientChannel();

        bool CreateServerChannel(int serverPort);

        object GetObject(Type remotedType, string remotedName);

        object GetUnauthenticatedObject(Type remotedType, string HostUri, string remotedName);
    }

    /// <summary>
    /// Settings of the remoting calls made from the calling thread.
    /// </summary>
    public interface IRemotingSetting
    {
        /// <summary>
        /// Calls made on this thread use the given invocation timeout (ms) until the result is disposed.
        /// </summary>
        IDisposable SetInvocationTimeoutOverride(int timeout);
    }
}
