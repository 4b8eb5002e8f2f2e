using System.Collections.Generic;
using System.Windows.Forms;

namespace Ixdalin.Vms.Frontend.OpClient.ForensicSearch.ResultDisplay
{
    /// <summary>Lists the hits of the last search, one line a span.</summary>
    public class SmartSearchResultDisplay : ListBox
    {
        public void ShowResult(IEnumerable<ForensicSearchResult> results)
        {
            this.Items.Clear();
            foreach (var result in results)
            {
                this.Items.Add(result.StartTimeUtc.ToString("u") + " - " + result.EndTimeUtc.ToString("u"));
            }
        }
    }
}
