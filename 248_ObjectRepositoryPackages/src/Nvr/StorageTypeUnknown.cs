/*
 * A storage type that always reports itself as unknown, with the text "other".
 */
using Ixdalin.Cctv.DeviceApi.Storage;

namespace ObjectRepository.Packages.Nvr
{
    public class StorageTypeUnknown : IStorageType
    {
        #region IStorageType Members

        public bool IsUnknown => true;

        public string Text => "other";

        #endregion
    }
}
