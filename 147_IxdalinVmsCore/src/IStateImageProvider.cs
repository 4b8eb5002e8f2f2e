using System.Drawing;

namespace Ixdalin.Vms.Core
{
    /// <summary>
    /// The kinds of control an image is drawn for; each kind has its own images.
    /// </summary>
    public enum ImageTypes
    {
        StructuralTree,
        Cameo,
        Map,
        Monitor,
        Small
    }

    /// <summary>
    /// Gives the image of an object (a data object type or a data object in a state) for a kind of control.
    /// </summary>
    public interface IStateImageProvider
    {
        /// <summary>
        /// The image for the tag in the given kind of control, or null if there is none.
        /// </summary>
        Image Image(object tag, ImageTypes controlType);
    }
}
