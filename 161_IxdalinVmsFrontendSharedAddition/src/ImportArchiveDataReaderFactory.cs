/*
 * Abstract factory that creates a data reader and a separate attribute reader for each archive,
 * with subclasses choosing the implementation.
 */
using Ixdalin.Vms.Shared.AdditionalData.Support.Reader;
using Ixdalin.Vms.Shared.Nvr.RavenStorage;

namespace Ixdalin.Vms.Frontend.Shared.AdditionalData.ArchiveSearch
{
    public abstract class ImportArchiveDataReaderFactory
    {
        public abstract IAdditionalDataReader CreateArchiveReader(IArchive archive);
        public abstract IAdditionalDataAttributeReader CreateAttributeReader(IArchive archive);
    }
}
