namespace Ixdalin.Vms.Shared.WebServices.Contracts.AdditionalDataSearch
{
    using System.Runtime.Serialization;

    /// <summary>
    /// A search of additional data with its own parameter and result types (161's import archive search is one).
    /// No file calls a member of it.
    /// </summary>
    public interface IAdditionalDataSearch<TSearchParameter, TSearchResult>
    {
    }

    /// <summary>
    /// The description of an additional data attribute, as the import archive search (161) hands them out. No file
    /// reads a member of it.
    /// </summary>
    [DataContract]
    public class AttributeDescriptor
    {
    }
}
