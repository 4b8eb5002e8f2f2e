using System.Collections.Generic;
using Ixdalin.Cctv.DeviceApi.Storage;

namespace Ixdalin.Cctv.DeviceApi.Config
{
    /// <summary>
    /// A recorder in the configuration, with its encoders and storages.
    /// </summary>
    public interface IConfigurableRecorder : IRecorder
    {
        /// <summary>Gets the encoders recorded by the recorder.</summary>
        IEnumerable<IConfigurableEncoder> Encoders { get; }

        /// <summary>Gets the storages of the recorder.</summary>
        IEnumerable<IStorage> Storages { get; }
    }
}
