/*
 * Marks a property or method with a category whose text comes from the Resource table, using the
 * constructor argument as the lookup key.
 */
using System;
using System.ComponentModel;

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public sealed class LocalizedCategoryAttribute : CategoryAttribute
    {
        public LocalizedCategoryAttribute(string category)
            : base(category)
        {
        }

        protected override string GetLocalizedString(string value)
        {
            // A missing key yields null here, so the base class shows the key itself.
            return Resource.ResourceManager.GetString(value);
        }
    }
}
