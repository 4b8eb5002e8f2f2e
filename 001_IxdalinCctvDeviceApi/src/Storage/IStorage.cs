using System.Collections.Generic;

namespace Ixdalin.Cctv.DeviceApi.Storage
{
    /// <summary>
    /// A storage (iSCSI system, local storage) used by a recorder.
    /// </summary>
    public interface IStorage
    {
        /// <summary>Gets the recorder the storage belongs to.</summary>
        IRecorder Parent { get; }

        /// <summary>Gets the storage type.</summary>
        IStorageType Type { get; }

        /// <summary>Gets the targets of the storage.</summary>
        IEnumerable<ITarget> Targets { get; }
    }
}
