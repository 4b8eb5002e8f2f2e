/*
 * Read-only pair of a time range and a content state, both fixed by the constructor.
 */
namespace Ixdalin.Vms.Frontend.OpClient.ForensicSearch.ViewModels
{
    internal class ConfigSearchRequest
    {
        public ConfigSearchRequest(TimeRange timeRange, ContentState contentState)
        {
            this.TimeRange = timeRange;
            this.ContentState = contentState;
        }

        public TimeRange TimeRange { get; }

        public ContentState ContentState { get; }
    }
}
