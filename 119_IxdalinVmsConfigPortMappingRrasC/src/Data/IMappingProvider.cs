using System.Collections.Generic;

namespace Ixdalin.Vms.Config.PortMapping.RrasConfiguration.Data
{
    /// <summary>
    /// Creates a list of <see cref="MappingEntry"/> objects.
    /// </summary>
    internal interface IMappingProvider
    {
        /// <summary>
        /// Creates a list of <see cref="MappingEntry"/> objects.
        /// </summary>
        /// <returns>The list of mapping entries.</returns>
        ICollection<MappingEntry> GetMappings();
    }
}
