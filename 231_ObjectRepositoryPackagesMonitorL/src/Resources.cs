/*
 * Loads embedded resources from this assembly. The static constructor works out the namespace
 * prefix of the compiled Resources table once; strings then come from a ResourceManager built on
 * it, while bitmaps, XML and binary data are read as manifest streams named prefix plus resource
 * name plus extension. The named Bitmap properties are shortcuts into GetBitmap.
 */
namespace ObjectRepository.Packages.MonitorLayout
{
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Resources;

    internal class Resources
    {
        #region Fields

        private static ResourceManager rm;
        private static Assembly assembly;
        private static string prefix;

        #endregion Fields

        #region Internal Constructors

        static Resources()
        {
            assembly = typeof(Resources).Assembly;
            prefix = null;
            foreach (string name in assembly.GetManifestResourceNames())
            {
                // Checks, ignoring case, that the name ends in "resources.resources" (19
                // characters): for "Foo.Bar.Resources.resources" the index is 8 and the prefix
                // becomes "Foo.Bar."; if several names match, the last one wins.
                int index = name.ToLower().LastIndexOf("resources.resources");
                if (index >= 0 && index == name.Length - 19)
                    prefix = name.Substring(0, index);
            }

            // With no match the prefix stays null, and string concatenation treats null as empty,
            // so the base name is then just "Resources".
            rm = new ResourceManager(prefix + "Resources", assembly);
        }

        #endregion Internal Constructors

        #region Internal Properties

        internal static Bitmap Control
        {
            get { return GetBitmap("UI_ControlAndAlarm"); }
        }

        internal static Bitmap ControlLive
        {
            get { return GetBitmap("UI_Control"); }
        }

        internal static Bitmap CameospaceAlarm
        {
            get { return GetBitmap("ui_alarmonly"); }
        }

        internal static Bitmap CameospaceLiveAlarm
        {
            get { return GetBitmap("UI_LiveAndAlarm"); }
        }

        internal static Bitmap CameospaceLive
        {
            get { return GetBitmap("ui_liveonly"); }
        }

        internal static Bitmap Mapspace
        {
            get { return GetBitmap("ui_mapfullscreen"); }
        }

        internal static Bitmap TwoMapspaces
        {
            get { return GetBitmap("ui_2maps"); }
        }

        internal static Bitmap CameospaceFullscreen
        {
            get { return GetBitmap("ui_livefullscreen"); }
        }

        internal static Bitmap CameospaceQuad
        {
            get { return GetBitmap("UI_LiveQuad"); }
        }

        #endregion Internal Properties

        #region Internal Methods

        internal static string GetString(string name)
        {
            return rm.GetString(name);
        }

        /// <summary>
        /// The resource string is a format pattern whose placeholders are filled from list.
        /// </summary>
        internal static string GetString(string name, params object[] list)
        {
            return string.Format(rm.GetString(name), list);
        }

        internal static Bitmap GetBitmap(string name)
        {
            // Adds the .png extension and builds the Bitmap from the resource stream through
            // GetObject.
            return (Bitmap)GetObject(name + ".png", typeof(Bitmap));
        }

        internal static string GetXml(string name)
        {
            Stream s = assembly.GetManifestResourceStream(prefix + name + ".xml");
            StreamReader reader = new StreamReader(s);
            return reader.ReadToEnd();
        }

        internal static byte[] GetBytes(string name)
        {
            Stream s = assembly.GetManifestResourceStream(prefix + name + ".bin");
            // A missing .bin resource yields null rather than an array.
            if (s == null)
                return null;

            // The array is sized to the whole stream length and filled with a single Read call.
            byte[] bytes = new byte[s.Length];
            s.Read(bytes, 0, (int)s.Length);
            return bytes;
        }

        #endregion Internal Methods

        #region Private Methods

        private static object GetObject(string name, System.Type type)
        {
            Stream s = assembly.GetManifestResourceStream(prefix + name);
            // Calls the constructor of type that accepts the manifest stream as its single
            // argument; for Bitmap that is Bitmap(Stream).
            return System.Activator.CreateInstance(type, new object[] { s });
        }

        #endregion Private Methods
    }
}
