/*
 * Base type for camera events, carrying the token of the owning proxy and the UTC creation time.
 */
using System;

namespace Ixdalin.Vms.Backend.DeviceAdapter.TattileAdapter.Events
{
    public abstract class TattileCameraEventBase
    {
        public Guid ProxyToken { get; set; }
        public DateTime CreationTimeUtc { get; set; }
    }
}
