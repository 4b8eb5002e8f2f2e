namespace Ixdalin.Vms.Client.OpClient.RefImage.Content
{
    /// <summary>How a presenter shows a VCA configuration: not at all, drawn, or for editing (the VCA display modes' values).</summary>
    public enum ContentPresenterMode
    {
        None = 0x0,
        ReadOnly = 0xff,
        Editable = 0xff00,
    }

    /// <summary>Shows a content (an image, a stream, a configuration) in a view.</summary>
    public interface IViewContentPresenter
    {
        void Show(object content, object clientData);

        /// <summary>The content shown (null if it cannot be read back).</summary>
        object GetContent();
    }

}
