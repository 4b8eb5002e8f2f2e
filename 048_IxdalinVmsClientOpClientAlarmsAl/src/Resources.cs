using System.Drawing;
using System.Reflection;
using System.Resources;

namespace Ixdalin.Vms.Client.OpClient.Alarms.AlarmList.Impl
{
    /// <summary>
    /// Looks up strings and bitmaps embedded in this assembly, with the resource prefix discovered
    /// at type initialization.
    /// </summary>
    internal class Resources
    {
        #region Private Fields

        private static readonly Assembly assembly;
        private static readonly string prefix;

        #endregion
        #region Private Methods

        private static object GetObject(string name, System.Type type)
        {
            var stream = assembly.GetManifestResourceStream(prefix + name);
            // The Type must have a constructor taking a Stream; a missing resource passes a null
            // stream to that constructor.
            return System.Activator.CreateInstance(type, stream);
        }

        private static readonly ResourceManager rm;
        #endregion

        #region Public Fields

        internal static string MenuItemLockCol
        {
            get
            {
                return GetString("IDS_MenuItemLockCol");
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns the string with the given name for the current Res. culture.
        /// </summary>
        /// <param name="name">Resource name</param>
        /// <returns>Resource string</returns>
        internal static string GetString(string name)
        {
            // Uses the current thread's UI culture, since no culture is passed.
            return rm.GetString(name);
        }

        /// <summary>
        /// Returns the formatted string with the given name for the current Res. culture.
        /// </summary>
        /// <param name="name">Resource name</param>
        /// <param name="list">Reference array for parametrised strings</param>
        /// <returns>Resource string</returns>
        internal static string GetString(string name, params object[] list)
        {
            // string.Format throws if the resource string has placeholders beyond the given
            // arguments.
            return string.Format(rm.GetString(name), list);
        }

        /// <summary>
        /// Returns the bitmap with the given name.
        /// </summary>
        /// <param name="name">Resource name</param>
        /// <returns>Resource bitmap</returns>
        internal static Bitmap GetBitmap(string name)
        {
            return (Bitmap)GetObject(name + ".png", typeof(Bitmap));
        }

        #endregion
        static Resources()
        {
            assembly = typeof(Resources).Assembly;

            prefix = null;
            foreach (string resource in assembly.GetManifestResourceNames())
            {
                // The match is case-insensitive on the name, but the prefix keeps its original
                // casing.
                int i = resource.ToLower().LastIndexOf("resources.resources");
                // Accepts only names ending in "resources.resources"; a name lacking it gives -1
                // and cannot match. If several names match, the last one wins.
                if (i >= 0 && i == resource.Length - "resources.resources".Length)
                {
                    prefix = resource.Substring(0, i);
                }
            }

            // With no match the prefix stays null and concatenates as empty, so the base name
            // becomes just "Resources".
            rm = new ResourceManager(prefix + "Resources", assembly);
        }
    }
}
