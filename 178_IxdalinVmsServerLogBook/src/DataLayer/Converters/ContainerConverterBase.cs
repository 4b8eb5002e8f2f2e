/*
 * Gives the logbook converters one helper that fits text into fixed-width columns by cutting it
 * from the right.
 */
namespace Ixdalin.Vms.Server.LogBook.DataLayer.Converters
{
    using Ixdalin.Vms.Core;
    using Ixdalin.Vms.Server.LogBook.DataSets;

    using log4net;

    internal class ContainerConverterBase
    {
        /// <summary>
        /// Null gives an empty string; "abcdef" with length 4 gives "abcd", while "abc" comes back
        /// unchanged.
        /// </summary>
        protected static string TrimStringRight(string strToTrim, int length)
        {
            if (strToTrim == null)
            {
                return string.Empty;
            }

            if (strToTrim.Length <= length)
            {
                return strToTrim;
            }
            else
            {
                return strToTrim.Substring(0, length);
            }
        }
    }
}
