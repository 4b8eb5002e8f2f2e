namespace Ixdalin.Cctv.DeviceApi.Storage
{
    /// <summary>
    /// Information about the type of a storage.
    /// </summary>
    public interface IStorageType
    {
        /// <summary>Gets a value indicating whether the storage type is unknown.</summary>
        bool IsUnknown { get; }

        /// <summary>Gets the display text of the storage type.</summary>
        string Text { get; }
    }
}
