/*
 * Describes one column of the server list: its number, whether it is visible and included, and its
 * header text, with a helper for the default header. MultisiteServerPackage creates ten of these
 * and uses the helper to label them.
 */
using System.Globalization;
using System.Reflection;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.MultisiteServer
{
    [DataClass(typeof(MultisiteServerPackage))]
    public class ServerListDataObject : DataObject
    {
        [DataMember]
        public int ColumnNumber
        {
            get
            {
                // The getter casts the stored object back to int, so the value kept under this
                // accessor must be an int.
                return (int)this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        [DataMember]
        public bool Visible
        {
            get
            {
                return (bool)this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        /// <summary>
        /// Upgrade step 4 of the package sets this to true for every visible column.
        /// </summary>
        [DataMember]
        public bool Included
        {
            get
            {
                return (bool)this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        [DataMember]
        public string HeaderText
        {
            get
            {
                return (string)this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        /// <summary>
        /// The header shows the column's own number, so column 1 shows 1 and column 10 shows 10.
        /// </summary>
        public static string DefaultHeaderText(int columnNumber)
        {
            // The resource string is used as a composite format with the column number as argument
            // 0, formatted under the current culture, so the result depends on the UI language.
            return string.Format(CultureInfo.CurrentCulture, Res.DefaultColumnHeader, columnNumber);
        }
    }
}
