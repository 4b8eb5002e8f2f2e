using System;
using Ixdalin.Utilities;

namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// A recorder (NVR, VRM, DVR, DiBos, local storage) that holds recordings of cameras.
    /// </summary>
    public interface IRecorder : INetworkDevice
    {
        /// <summary>Gets the ID of the recorder.</summary>
        Guid ID { get; }

        /// <summary>Gets the instance identifier.</summary>
        InstanceId InstanceId { get; }

        /// <summary>Gets the recorder type.</summary>
        IRecorderType Type { get; }

        /// <summary>Gets the failover recorder, or null if there is none.</summary>
        IRecorder GetFailover();
    }
}
