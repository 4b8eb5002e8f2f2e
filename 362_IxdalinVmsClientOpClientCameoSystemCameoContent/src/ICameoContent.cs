namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent
{
    using System.Drawing;
    using System.Windows.Forms;

    using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables;

    /// <summary>Raised when a content has its picture (or its view) ready to be shown.</summary>
    public delegate void ContentAvailableHandler(ICameoContent sender);

    /// <summary>
    /// The content shown in one image pane (cameo): it takes over (or replaces) the pane's view, is set up in it,
    /// and torn down when another content comes into the pane.
    /// </summary>
    public interface ICameoContent
    {
        string DisplayName { get; }

        ICameoDisplayable CameoDisplayable { get; }

        Control Control { get; }

        event ContentAvailableHandler ContentAvailable;

        Control ReplaceView(ICameoContent oldContent);

        void SetUp(Control control);

        void TearDown(ICameoContent newContent);

        bool NeedsClick(Point p);
    }

    /// <summary>A stream a content service opened for a displayable and connects to the content.</summary>
    public interface ICameoContentStream
    {
    }

    /// <summary>Creates the content for a displayable.</summary>
    public interface ICameoContentFactory
    {
        ICameoContent CreateCameoContent(ICameoDisplayable displayable);
    }
}
