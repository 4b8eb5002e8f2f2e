/*
 * Gives internal code localized strings from the resource set whose base name is this class's
 * namespace plus ".Resources", looked up in the same assembly. The static constructor creates the
 * ResourceManager once before first use, and each property asks GetString for a key spelled
 * exactly like the property name.
 */
namespace ObjectRepository.Packages.Resources.Events
{
    class Resources
    {
        private static readonly System.Resources.ResourceManager ResourceMan;

        static Resources()
        {
            ResourceMan = new System.Resources.ResourceManager(typeof(Resources).Namespace + ".Resources",
                                                               typeof(Resources).Assembly);
        }

        /// <summary>
        /// Looks the name up for the current UI culture with the usual ResourceManager fallback; a
        /// name missing from the resource set yields null.
        /// </summary>
        internal static string GetString(string name)
        {
            return ResourceMan.GetString(name);
        }

        internal static string IdVrmLicenseState
        {
            get { return GetString("IdVrmLicenseState"); }
        }

        internal static string IdVrmLicenseInvalid
        {
            get { return GetString("IdVrmLicenseInvalid"); }
        }

        internal static string IdVrmLicenseUnknown
        {
            get { return GetString("IdVrmLicenseUnknown"); }
        }

        internal static string IdVrmTypeState
        {
            get { return GetString("IdVrmTypeState"); }
        }

        internal static string IdVrmTypeWrong
        {
            get { return GetString("IdVrmTypeWrong"); }
        }

        internal static string IdLunFormattingState
        {
            get { return GetString("IdLunFormattingState"); }
        }

        internal static string IdLunNotFormatted
        {
            get { return GetString("IdLunNotFormatted"); }
        }
    }
}
