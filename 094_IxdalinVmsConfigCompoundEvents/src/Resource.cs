/*
 * Gives static access to localized strings and embedded PNG bitmaps from this assembly. The static
 * constructor finds the compiled resources name to derive the namespace prefix. It builds a
 * ResourceManager for strings from that prefix, then extends the prefix with "Resources." for
 * bitmap lookups. Each bitmap property loads a new Bitmap from the manifest stream on every
 * access.
 */
using System.Reflection;
using System.Resources;

using Infragistics.Win.UltraWinTree;

namespace Ixdalin.Vms.Config.CompoundEvents
{
    class Resource
    {
        /// <summary>
        /// String source, built once in the static constructor.
        /// </summary>
        static ResourceManager rm;
        static Assembly assembly;
        /// <summary>
        /// After the static constructor, holds the namespace prefix plus "Resources.", prepended to
        /// every bitmap resource name.
        /// </summary>
        static string prefix;

        #region fields

        internal static System.Drawing.Bitmap CreateCompoundEvent_24
        {
            get { return GetBitmap("CreateCompoundEvent_24"); }
        }
        internal static System.Drawing.Bitmap Delete_24
        {
            get { return GetBitmap("Delete_24"); }
        }
        internal static System.Drawing.Bitmap Add_24
        {
            get { return GetBitmap("Add_24"); }
        }
        internal static System.Drawing.Bitmap CombineEvents_24
        {
            // Loads the resource named with an "_old" suffix, not the property's own name.
            get { return GetBitmap("CombineEvents_24_old"); }
        }
        internal static System.Drawing.Bitmap State_24
        {
            get { return GetBitmap("State_24"); }
        }
        internal static System.Drawing.Bitmap EncoderAssigned_24
        {
            get { return GetBitmap("EncoderAssigned_24"); }
        }
        internal static System.Drawing.Bitmap SelectAll_24
        {
            get { return GetBitmap("SelectAll_24"); }
        }
        internal static System.Drawing.Bitmap ClearAll_24
        {
            get { return GetBitmap("ClearAll_24"); }
        }
        internal static System.Drawing.Bitmap SwitchConditions_24
        {
            get { return GetBitmap("SwitchConditions_24"); }
        }
        internal static string ANDGating
        {
            get { return GetString("ANDGating"); }
        }
        internal static string ORGating
        {
            get { return GetString("ORGating"); }
        }
        internal static string IDS_OBJECT_TREE_HEADING
        {
            get { return GetString("IDS_OBJECT_TREE_HEADING"); }
        }
        internal static string DefaultName
        {
            get { return GetString("DefaultName"); }
        }
        internal static string DialogCaptionCreate
        {
            get { return GetString("DialogCaptionCreate"); }
        }
        internal static string DialogCaptionEdit
        {
            get { return GetString("DialogCaptionEdit"); }
        }
        internal static string NoBlankNamesAllowed
        {
            get { return GetString("NoBlankNamesAllowed"); }
        }
        internal static string DuplicateName
        {
            get { return GetString("DuplicateName"); }
        }
        internal static string ToolTipRemove
        {
            get { return GetString("ToolTipRemove"); }
        }
        internal static string ToolTipSelectAll
        {
            get { return GetString("ToolTipSelectAll"); }
        }
        internal static string ToolTipClearAll
        {
            get { return GetString("ToolTipClearAll"); }
        }
        internal static string MenuChangeToAnd
        {
            get { return GetString("MenuChangeToAnd"); }
        }
        internal static string MenuChangeToOr
        {
            get { return GetString("MenuChangeToOr"); }
        }
        internal static string ToolTipSwitchConditions
        {
            get { return GetString("ToolTipSwitchConditions"); }
        }
        internal static string DefaultFilterText
        {
            get { return GetString("DefaultFilterText"); }
        }
        #endregion

        #region methods

        /// <summary>
        /// ResourceManager.GetString uses the current UI culture and returns null for an unknown
        /// name.
        /// </summary>
        internal static string GetString(string name)
        {
            return rm.GetString(name);
        }

        /// <summary>
        /// The resource text is the format string and list fills its placeholders; a null text
        /// makes string.Format throw.
        /// </summary>
        internal static string GetString(string name, params object[] list)
        {
            return string.Format(rm.GetString(name), list);
        }

        /// <summary>
        /// Appends ".png", so "Add_24" is looked up as prefix + "Add_24.png", and each call creates
        /// a new Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap GetBitmap(string name)
        {
            return (System.Drawing.Bitmap)GetObject(name + ".png", typeof(System.Drawing.Bitmap));
        }

        /// <summary>
        /// The type must have a constructor taking a Stream. If the resource is missing, stream is null
        /// and construction fails inside that constructor.
        /// </summary>
        static object GetObject(string name, System.Type type)
        {
            System.IO.Stream stream = assembly.GetManifestResourceStream(prefix + name);
            return System.Activator.CreateInstance(type, new object[] { stream });
        }
        #endregion

        [System.ComponentModel.Localizable(false)]
        internal static string Remove
        {
            get { return GetString("Remove"); }
        }

        /// <summary>
        /// Example: a resource named "A.B.Properties.Resources.resources" gives the prefix "A.B.",
        /// the string base name "A.B.Properties.Resources" and the bitmap prefix "A.B.Resources.".
        /// If several names match, the last one wins. If none match, the null prefix concatenates
        /// as empty, giving "Properties.Resources" and "Resources.".
        /// </summary>
        static Resource()
        {
            assembly = typeof(Resource).Assembly;

            prefix = null;
            foreach (string rName in assembly.GetManifestResourceNames())
            {
                // Lower-casing makes the match case-insensitive, and the next line accepts it only
                // as a suffix. Substring keeps the original casing of the prefix.
                int pos = rName.ToLower().LastIndexOf("properties.resources.resources");
                if (pos >= 0 && pos == rName.Length - "properties.resources.resources".Length)
                {
                    prefix = rName.Substring(0, pos);
                }
            }
            rm = new ResourceManager(prefix + "Properties.Resources", assembly);
            prefix += "Resources.";
        }
    }
}
