/*
 * Declares how layout granularities are looked up per monitor number: one granularity by level,
 * every granularity for that monitor, or the smallest and largest it can take.
 */
using System.Collections.Generic;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;

namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoSpace.Granularity
{
    public interface ILayoutGranularityFactory
    {
        LayoutGranularity GetLayoutGranularity(int monitorNumber, int granularityLevel);
        IEnumerable<LayoutGranularity> GetLayoutGranularityList(int monitorNumber);
        LayoutGranularity GetPossibleMinLayoutGranularity(int monitorNumber);
        LayoutGranularity GetPossibleMaxLayoutGranularity(int monitorNumber);
    }
}
