/*
 * Marks a property or method with a display name read from the Resource table, using the
 * constructor argument as the lookup key.
 */
using System;
using System.ComponentModel;

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public sealed class LocalizedDisplayNameAttribute : DisplayNameAttribute
    {
        public LocalizedDisplayNameAttribute(string displayName)
            : base(displayName)
        {
        }

        public override string DisplayName
        {
            get
            {
                // Runs on every read, so the current UI culture picks the text; a missing key
                // gives null.
                return Resource.ResourceManager.GetString(this.DisplayNameValue);
            }
        }
    }
}
