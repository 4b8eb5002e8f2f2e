/*
 * Abstract factory that opens a reader for one camera's additional data archived on one recorder.
 * The recording search controller holds one instance and hands it to every per-recorder search
 * task it creates.
 */
using Ixdalin.Vms.Shared.AdditionalData.Support.Reader;

namespace Ixdalin.Vms.Backend.AdditionalData.SearchAdapter
{
    public abstract class ArchiveDataReaderFactory
    {
        // --------------------------------------------------------------
        // Public:
        // --------------------------------------------------------------
        public abstract IAdditionalDataReader MountArchive(string recorderConnectionString, int cameraNumber, string cameraNetworkAddress);
    }
}
