using System;
using System.Resources;

namespace Ixdalin.Vms.Core
{
    /// <summary>
    /// Reads the localized names of event types and states: the string of a key in the resource
    /// baseName of the assembly that holds resourceType.
    /// </summary>
    public static class AttributeProvider
    {
        /// <summary>
        /// The string, or the key itself where the assembly holds no such resource or key.
        /// </summary>
        public static string LocalizedString(string key, string baseName, Type resourceType)
        {
            try
            {
                return new ResourceManager(baseName, resourceType.Assembly).GetString(key) ?? key;
            }
            catch (MissingManifestResourceException)
            {
                return key;
            }
        }
    }
}
