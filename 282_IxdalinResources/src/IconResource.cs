using System.ComponentModel;
using System.Drawing;

namespace Ixdalin.Resources
{
    /// <summary>
    /// An icon named by "BaseName.Key[, Assembly]" (see <see cref="ResourceLocator"/>).
    /// </summary>
    [TypeConverter(typeof(ResourceConverter))]
    public class IconResource
    {
        private readonly string name;

        public IconResource(string name)
        {
            this.name = name;
        }

        public Icon Value => (Icon)ResourceLocator.GetObject(name);
    }
}
