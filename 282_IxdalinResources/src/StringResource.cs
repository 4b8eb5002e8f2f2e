using System.ComponentModel;

namespace Ixdalin.Resources
{
    /// <summary>
    /// A text named by "BaseName.Key[, Assembly]" (see <see cref="ResourceLocator"/>), in the
    /// current UI culture.
    /// </summary>
    [TypeConverter(typeof(ResourceConverter))]
    public class StringResource
    {
        private readonly string name;

        public StringResource(string name)
        {
            this.name = name;
        }

        public string Value => ResourceLocator.GetString(name);
    }
}
