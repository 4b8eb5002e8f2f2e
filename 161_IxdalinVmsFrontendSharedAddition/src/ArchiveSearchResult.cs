namespace Ixdalin.Vms.Frontend.Shared.AdditionalData.ArchiveSearch
{
    /// <summary>
    /// The result of a search of imported archives (IAdditionalDataImportArchiveSearch), the counterpart of
    /// <see cref="ArchiveSearchParameter"/>. No file reads a member of it.
    /// </summary>
    public class ArchiveSearchResult
    {
    }
}
