/*
 * Mutable holder for a chosen method id, that method's raw configuration bytes and a config search
 * result, all settable after construction.
 */
using System.Diagnostics.CodeAnalysis;

namespace Ixdalin.Vms.Frontend.OpClient.ForensicSearch.ViewModels
{
    [SuppressMessage(
        "Microsoft.Usage",
        "CA2227:CollectionPropertiesShouldBeReadOnly",
        Justification = "Not possible because it is used as NotationEditor data context, and it requires the property to be settable.")]
    internal class ContentState
    {
        public ConfigSearchResult ConfigSearchResult { get; set; }

        public uint MethodId { get; set; }

        public byte[] MethodConfiguration { get; set; }
    }
}
