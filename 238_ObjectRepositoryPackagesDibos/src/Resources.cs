/*
 * Looks up localized strings for the package. The static constructor finds the embedded resource
 * whose name ends in resources.resources, takes its prefix and builds one ResourceManager that
 * every getter then uses.
 */
using System.Resources;
using System.Reflection;
using System.IO;


namespace ObjectRepository.Packages.Dibos
{
    class Resources
    {
        static ResourceManager rm;
        static Assembly assembly = typeof(Resources).Assembly;
        static string prefix = null;

        static Resources()
        {
            foreach (string name in assembly.GetManifestResourceNames())
            {
                // The match ignores case and must sit at the very end of the name. If several
                // names match, the last one sets the prefix. If none matches, prefix stays null
                // and the base name becomes just Resources.
                int index = name.ToLower().LastIndexOf("resources.resources");
                if (index >= 0 && index == name.Length - "resources.resources".Length)
                {
                    prefix = name.Substring(0, index);
                }
            }
            rm = new ResourceManager(prefix + "Resources", assembly);
        }

        internal static string DibosCamera => GetString("DibosCamera");

        internal static string ExportCamera => GetString("ExportCamera");

        internal static string DibosDeviceType => GetString("DibosDeviceType");

        internal static string GetString(string name)
        {
            return rm.GetString(name);
        }
        internal static string GetString(string name, params object[] list)
        {
            return string.Format(rm.GetString(name), list);
        }

        static object GetObject(string name, System.Type type)
        {
            Stream stream = assembly.GetManifestResourceStream(prefix + name);
            return System.Activator.CreateInstance(type, stream);
        }
    }
}
