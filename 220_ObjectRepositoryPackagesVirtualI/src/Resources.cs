namespace ObjectRepository.Packages.VirtualInputs
{
    using System;
    using System.Resources;
    using System.Reflection;

    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal class Resources
    {
        private static System.Resources.ResourceManager rm;
        private static System.Reflection.Assembly assembly;
        private static string prefix;

        #region Properties

        /// <summary>
		/// Looks up a localized string.
		/// </summary>
        internal static string VirtualInputsDeviceName {
            get {
                return Resources.GetString("VirtualInputsDeviceName");
            }
        }

        #endregion
        
        #region Static methods

        /// <summary>
        /// Looks up a localized string.
        /// </summary>
        internal static string GetString(string name)
        {
            return rm.GetString(name);
        }

        /// <summary>
		/// Looks up a localized string and formats it with arguments.
		/// </summary>
        internal static string GetString(string name, params Object[] list)
        {
            // The looked-up string is the format pattern, so its placeholders must match the
            // number of arguments given.
            return String.Format(rm.GetString(name), list);
        }

		private static object GetObject(string name, Type type)
		{
			// Builds the manifest name from the prefix found by the static constructor; the stream
			// is passed to the constructor of the requested type.
			System.IO.Stream resourceStream = Resources.assembly.GetManifestResourceStream(prefix + name);
			return Activator.CreateInstance(type, new object[] { resourceStream });
		}
        #endregion

        #region Lifetime Management

        // Use a static constructor so the locator is not created unless it is
        // needed.
        static Resources()
        {
            Resources.assembly = typeof(Resources).Assembly;
            
            // evaluate Prefix
            Resources.prefix = null;
            string[] names = Resources.assembly.GetManifestResourceNames();
            foreach (string name in names)
            {
                int index = name.ToLower().LastIndexOf("resources.resources");
                // "resources.resources" is 19 characters, so this matches only names that end with
                // it; with several matches the last one found wins, and with none the prefix stays
                // null.
                if (index >= 0 && index == name.Length - 19)
                {
                    Resources.prefix = name.Substring(0, index);
                }
            }

            // A null prefix concatenates as an empty string, giving the base name "Resources".
            Resources.rm = new ResourceManager(prefix + "Resources", Resources.assembly);
        }
        #endregion
    }
}
