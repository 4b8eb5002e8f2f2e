/*
 * Gives typed access to the strings and images embedded in this assembly. The static constructor
 * works out the resource name prefix once, and every getter relies on that prefix and on the
 * ResourceManager created with it.
 */
using System;
using System.Reflection;
using System.Resources;
using System.IO;
using System.Drawing;


namespace Ixdalin.Vms.Config.DeviceConfigExporter
{
    internal class Resources
    {
        /// <summary>
        /// Looks for a manifest resource name that ends in "resources.resources", ignoring case,
        /// and keeps the part before it; if several names match, the last one wins. For
        /// "A.B.Resources.resources" the prefix is "A.B." and the manager's base name becomes
        /// "A.B.Resources". With no match the prefix stays null, and the base name is just
        /// "Resources".
        /// </summary>
        static Resources() {
            Resources.assembly = typeof(Resources).Assembly;
            Resources.prefix = null;
            String[] names = assembly.GetManifestResourceNames();
            foreach(String name in names) {
                int pos;
                pos = name.ToLower().LastIndexOf("resources.resources");
                // The position check makes this a suffix match, not a match anywhere in the name.
                if (pos >= 0 && pos == name.Length - "resources.resources".Length) {
                    Resources.prefix = name.Substring(0, pos);
                }
            }
            Resources.rm = new ResourceManager(prefix + "Resources", assembly);
        }

        static internal String ExportBISConfiguration {
            get {
                return GetString("ExportBISConfiguration");
            }

        }

        static internal String ExportFailed {
            get {
                return GetString("ExportFailed");
            }

        }

        static internal String ExportBISConfigurationFile {
            get {
                return GetString("ExportBISConfigurationFile");
            }
        }

        static internal String FilterDescriptionXmlDocuments {
            get {
                return GetString("FilterDescriptionXmlDocuments");
            }
        }

        static internal String FilterDescriptionAllDocuments {
            get {
                return GetString("FilterDescriptionAllDocuments");
            }
        }

        static internal String GetString(String name) {
            return rm.GetString(name);
        }

        /// <summary>
        /// The stored string is used as a composite format string, so placeholders such as {0} and
        /// {1} are filled from list.
        /// </summary>
        static internal String GetString(String name, params Object[] list) {
            return String.Format(rm.GetString(name), list);
        }

        /// <summary>
        /// Names are given without an extension; ".png" here, or ".ico" for icons, plus the prefix
        /// form the embedded resource name.
        /// </summary>
        static internal Bitmap GetBitmap(String name) {
            return (Bitmap)GetObject(name + ".png", typeof(Bitmap));
        }

        static internal Icon GetIcon(String name) {
            return (Icon)GetObject(name + ".ico", typeof(Icon));
        }

        private static Object GetObject(String name, Type type) {
            Stream stream = assembly.GetManifestResourceStream(prefix + name);
            // The object is built by the type's constructor that takes a single Stream argument.
            return Activator.CreateInstance(type, new Object[] { stream });
        }
        private static ResourceManager rm;
        private static Assembly assembly;
        private static String prefix;
    }
}
