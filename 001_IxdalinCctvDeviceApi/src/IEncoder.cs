using System;
using Ixdalin.Utilities;

namespace Ixdalin.Cctv.DeviceApi
{
    using System.Collections.Generic;

    /// <summary>
    /// General encoder object.
    /// </summary>
    /// <example>
    /// Implementation of the interface may use mock, database or video easy sdk.
    /// <code>
    /// var enc = EncoderFactory.GetEncoder(encGlobalID);
    /// string account = enc.Credentials.User;
    /// string passwd  = enc.Credentials.Password;
    /// RemoteDevice dev.ConnectV2("http://" + enc.NetworkAddress, account, passwd, "X509", "/LVC");
    /// </code></example>
    public interface IEncoder : INetworkDevice
    {
        /// <summary>
        /// Gets the id of the encoder that legacy CMLib can read / modify.
        /// </summary>
        Guid ID { get; }

        /// <summary>
        /// Unique instance identifier
        /// </summary>
        InstanceId InstanceId { get;  }

        /// <summary>
        /// Gets the cameras connected to this encoder.
        /// </summary>
        IEnumerable<ICamera> Cameras { get; }

        /// <summary>
        /// Gets the encoder type.
        /// </summary>
        IEncoderType Type { get; }

        /// <summary>
        /// Gets the encoder protocol
        /// </summary>
        string Protocol { get; }

        /// <summary>
        /// True if stream can be encrypted by UDP.
        /// </summary>
        bool SupportsUDPEncryption { get; }
    }
}
