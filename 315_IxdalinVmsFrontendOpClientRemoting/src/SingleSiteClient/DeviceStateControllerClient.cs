namespace Ixdalin.Vms.Frontend.OpClient.Remoting.SingleSiteClient
{
    using System;
    using Ixdalin.Vms.Frontend.OpClient.Communication;

    /// <summary>
    /// The client that sets device states at one server; registered at the server proxy under its own type.
    /// </summary>
    public class DeviceStateControllerClient : ISingleSiteClient
    {
        public ServerConnectionState ServerConnectionState { get; private set; }

        public Type ClientType => typeof(DeviceStateControllerClient);

        public void SetServerConnectionState(ServerConnectionState serverConnectionState)
        {
            ServerConnectionState = serverConnectionState;
        }
    }
}
