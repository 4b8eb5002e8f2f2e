/*
 * Pairs a content state with a playback video content item. Both are set once in the constructor
 * and cannot be reassigned.
 */
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video;

namespace Ixdalin.Vms.Frontend.OpClient.ForensicSearch.ViewModels
{
    internal class ContentSearchRequest
    {
        public ContentSearchRequest(
            ContentState contentState,
            IPlaybackVideoCameoContent content)
        {
            this.ContentState = contentState;
            this.Content = content;
        }

        public ContentState ContentState { get; }

        public IPlaybackVideoCameoContent Content { get; }
    }
}
