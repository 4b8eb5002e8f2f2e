using System.Collections.Generic;

namespace Ixdalin.Cctv.DeviceApi.Storage
{
    /// <summary>
    /// A target of a storage.
    /// </summary>
    public interface ITarget
    {
        /// <summary>Gets the index of the target.</summary>
        int Index { get; }

        /// <summary>Gets the LUNs of the target.</summary>
        IEnumerable<ILun> Luns { get; }
    }
}
