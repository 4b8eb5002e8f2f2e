/*
 * Search contract over archives that takes ArchiveSearchParameter and returns ArchiveSearchResult,
 * and also gives attribute descriptors per culture name; callers must dispose it.
 */
using System;
using Ixdalin.Vms.Shared.Nvr.RavenStorage;
using Ixdalin.Vms.Shared.WebServices.Contracts.AdditionalDataSearch;

namespace Ixdalin.Vms.Frontend.Shared.AdditionalData.ArchiveSearch
{
    public interface IAdditionalDataImportArchiveSearch :
        IAdditionalDataSearch<ArchiveSearchParameter, ArchiveSearchResult>, IDisposable
    {
        AttributeDescriptor[] GetAdditionalDataInfo(IArchive[] archives, string cultureName);
    }
}
