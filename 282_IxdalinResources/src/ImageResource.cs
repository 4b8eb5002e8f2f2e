using System.ComponentModel;
using System.Drawing;

namespace Ixdalin.Resources
{
    /// <summary>
    /// An image named by "BaseName.Key[, Assembly]" (see <see cref="ResourceLocator"/>).
    /// </summary>
    [TypeConverter(typeof(ResourceConverter))]
    public class ImageResource
    {
        private readonly string name;

        public ImageResource(string name)
        {
            this.name = name;
        }

        public Image Value => (Image)ResourceLocator.GetObject(name);
    }
}
