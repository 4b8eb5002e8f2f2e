/*
 * Hands out NativeArchiveReader from both factory methods, so one class serves as both data reader
 * and attribute reader.
 */
using Ixdalin.Vms.Shared.AdditionalData.Support.Reader;
using Ixdalin.Vms.Shared.Nvr.RavenStorage;

namespace Ixdalin.Vms.Frontend.Shared.AdditionalData.ArchiveSearch
{
    internal sealed class NativeArchiveReaderFactory : ImportArchiveDataReaderFactory
    {
        public override IAdditionalDataReader CreateArchiveReader(IArchive archive)
        {
            return new NativeArchiveReader(archive);
        }

        public override IAdditionalDataAttributeReader CreateAttributeReader(IArchive archive)
        {
            // Each call builds a new instance, separate from the one CreateArchiveReader returns,
            // and the caller must dispose it.
            return new NativeArchiveReader(archive);
        }
    }
}
