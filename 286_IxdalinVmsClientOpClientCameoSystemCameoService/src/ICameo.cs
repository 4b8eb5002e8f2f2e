namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService
{
    using System;
    using System.Drawing;

    using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
    using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables;
    using Ixdalin.Vms.Client.Shared.StreamVisualization;
    using Ixdalin.Vms.Client.Shared.StreamVisualization.Panoramic;

    /// <summary>
    /// One image pane of a cameo space: it shows the content made for its displayable, carries the pane's tools
    /// (close, maximize, playback, audio, recording, sequence, additional data) and the state image of its content.
    /// </summary>
    public interface ICameo : IVisualContainer
    {
        Guid ID { get; }

        /// <summary>The content the pane shows (made for <see cref="Displayable"/>).</summary>
        ICameoContent Content { get; }

        /// <summary>What the pane shows; assigning it (also the same one again) makes and shows its content anew.</summary>
        ICameoDisplayable Displayable { get; set; }

        CameoViewState ViewState { get; set; }

        PanoramicCameraViewState PanoramicCameraViewState { get; set; }

        Bitmap StatusImage { get; set; }

        string InfoText { get; set; }

        bool Maximized { get; set; }

        /// <summary>The pane is shown (its control is visible).</summary>
        bool Visible { get; }

        /// <summary>The pane can be seen by the operator (visible and not covered, e.g. by a maximized pane).</summary>
        bool Viewable { get; }

        ICameoTool CloseTool { get; }

        ICameoTool MaximizeTool { get; }

        ICameoTool PlaybackTool { get; }

        ICameoTool AudioTool { get; }

        ICameoTool RecordingTool { get; }

        ICameoTool SequenceTool { get; }

        ICameoTool AdditionalDataTool { get; }

        /// <summary>Closes the content: the pane becomes empty.</summary>
        void Close();
    }

    /// <summary>Raised when a pane's tool is clicked.</summary>
    public delegate void CameoToolClickHandler(ICameo cameo);

    /// <summary>A button of a pane's tool bar.</summary>
    public interface ICameoTool
    {
        CameoToolState State { get; set; }

        bool IsVisible { get; }

        event CameoToolClickHandler Click;

        /// <summary>Acts as a click on the tool.</summary>
        void OnClick();
    }

    /// <summary>The state a pane's tool shows.</summary>
    public enum CameoToolState
    {
        /// <summary>The tool does not apply to the pane's content.</summary>
        Invalid,
        Disabled,
        Stopped,
        Started,
        /// <summary>A toggle tool that is switched on (e.g. instant playback shown).</summary>
        Latched
    }
}
