using System;
using System.Reflection;
using System.Resources;

namespace ObjectRepository.Packages.UserEvents
{
    class Resources
    {

        static ResourceManager rm;
        static Assembly assembly;
        static string prefix;

        internal static string UserEventName
        {
            get { return GetString("UserEventName"); }            
        }
        internal static string GetString(string name)
        {
            return rm.GetString(name);
        }

        /// <summary>
        /// The looked-up string is the format pattern, and list fills its placeholders.
        /// </summary>
        internal static string GetString(string name, params object[] list)
        {
            return string.Format(rm.GetString(name), list);
        }

        /// <summary>
        /// Creates an object of the given type from the manifest resource stream with the specified name.
        /// </summary>
        /// <param name="name">The name of the resource.</param>
        /// <param name="type">The type of the object to create.</param>
        /// <returns>The created object.</returns>
        private static object GetObject(string name, Type type)
        {            
            var stream = assembly.GetManifestResourceStream(prefix + name);
            return Activator.CreateInstance(type, stream);
        }

        /// <summary>
        /// The prefix is taken from the last manifest resource whose name ends in
        /// "resources.resources", ignoring case. For example, "Foo.Resources.resources" gives the
        /// prefix "Foo.", so the base name is "Foo.Resources".
        /// </summary>
        static Resources()
        {
            assembly = typeof(Resources).Assembly;

            prefix = null;
            foreach (string resource in assembly.GetManifestResourceNames())
            {
                int id = resource.ToLower().LastIndexOf("resources.resources");
                if (id >= 0 && id == resource.Length - "resources.resources".Length)
                {
                    prefix = resource.Substring(0, id);
                }
            }
            // If no resource matched, the prefix stays null and the base name is just "Resources".
            rm = new ResourceManager(prefix + "Resources", assembly);
        }
    }
}
