using System;
using System.Collections.Generic;
using Ixdalin.Vms.Shared.Nvr.RavenStorage;
using Ixdalin.Vms.Shared.WebServices.Contracts.AdditionalDataSearch;

namespace Ixdalin.Vms.Frontend.Shared.AdditionalData.ArchiveSearch
{
    /// <summary>
    ///     describes additional data and additional data attributes that must be returned
    /// </summary>
    public class ArchiveSearchParameter
    {
        /// <summary>
        /// Caps the rows a single search call returns, so larger result sets arrive over several
        /// calls.
        /// </summary>
        public int MaxSearchResultRowsPerCall { get; set; }
        /// <summary>
        /// A null start or end leaves that side of the time range open.
        /// </summary>
        public DateTime? StartTimeUtc { get; set; }
        public DateTime? EndTimeUtc { get; set; }

        public IEnumerable<IArchive> Archives { get; set; }
        public IEnumerable<AttributeCondition> AttributeFilter { get; set; }
    }
}
