namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Support
{
    using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables;

    /// <summary>
    /// A service that shows one kind of displayable in image panes: it says whether it works with a displayable,
    /// opens its stream, creates its content and connects the two.
    /// </summary>
    public abstract class CameoContentServiceBase
    {
        public abstract bool WorksWith(ICameoDisplayable displayable);

        /// <summary>A content without a stream of its own (a map) has none.</summary>
        public virtual ICameoContentStream CreateStream(ICameoDisplayable displayable)
        {
            return null;
        }

        public abstract ICameoContent CreateContent(ICameoDisplayable displayable);

        public abstract void ConnectStream(ICameoContent content, ICameoContentStream stream);
    }

    /// <summary>Decides whether a click into a content's pane is needed by the mouse handlers (e.g. PTZ).</summary>
    public interface ICameoContentMouseEventService
    {
        bool NeedsClick(ICameoContent content);
    }
}
