using System;
using System.ComponentModel;
using System.Globalization;

namespace Ixdalin.Resources
{
    /// <summary>
    /// Lets wiring files give a resource as its name: the string goes to the resource type's
    /// constructor.
    /// </summary>
    public class ResourceConverter : TypeConverter
    {
        private readonly Type resourceType;

        public ResourceConverter(Type resourceType)
        {
            this.resourceType = resourceType;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return value is string name ? Activator.CreateInstance(resourceType, name) : base.ConvertFrom(context, culture, value);
        }
    }
}
