using System.Drawing;

namespace Ixdalin.Vms.Client.OpClient.ImageService
{
    /// <summary>
    /// A pane's content that gives the image the image service saves or prints: the picture, its resolution and an id.
    /// </summary>
    public interface ICameoContentImageProvider
    {
        Image Image();

        Size Resolution();

        string ImageId();
    }
}
