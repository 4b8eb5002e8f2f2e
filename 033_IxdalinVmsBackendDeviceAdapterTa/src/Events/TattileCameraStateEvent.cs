/*
 * A camera event reporting the connection state, with the proxy token and creation time inherited
 * from the base event.
 */
using Ixdalin.Vms.Backend.Shared.AdapterWebInterface;

namespace Ixdalin.Vms.Backend.DeviceAdapter.TattileAdapter.Events
{
    internal class TattileCameraStateEvent : TattileCameraEventBase
    {
        public ConnectionStateValue ConnectionState { get; set; }
    }
}
