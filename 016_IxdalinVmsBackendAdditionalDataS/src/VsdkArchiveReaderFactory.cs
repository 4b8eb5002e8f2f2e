/*
 * Gives the shared reader factory a VsdkRecordingReader, passing the recorder connection string,
 * camera number and camera network address straight to its constructor.
 */
extern alias SharedAdditionalData;
using SharedAdditionalData::Ixdalin.Vms.Shared.AdditionalData.Support.Reader;

namespace Ixdalin.Vms.Backend.AdditionalData.SearchAdapter
{
    public class VsdkArchiveReaderFactory : ArchiveDataReaderFactory
    {
        public override IAdditionalDataReader MountArchive(string recorderConnectionString, int cameraNumber, string cameraNetworkAddress)
        {
            return new VsdkRecordingReader(recorderConnectionString, cameraNumber, cameraNetworkAddress);
        }
    }
}
