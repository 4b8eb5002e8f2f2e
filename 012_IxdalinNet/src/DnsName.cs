using System.Linq;
using System.Text.RegularExpressions;

namespace Ixdalin.Net
{
    /// <summary>
    /// Host names after RFC 1123: at most 253 characters (one trailing dot allowed), labels of 1 to
    /// 63 letters, digits and hyphens that neither start nor end with a hyphen, and a last label
    /// that is not all digits, so a dotted-quad address is no DNS name.
    /// </summary>
    public static class DnsName
    {
        private static readonly Regex LabelRegex = new Regex("^(?!-)[A-Za-z0-9-]{1,63}(?<!-)$");

        public static bool IsValid(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }

            if (name.EndsWith("."))
            {
                name = name.Substring(0, name.Length - 1);
            }

            if (name.Length == 0 || name.Length > 253)
            {
                return false;
            }

            string[] labels = name.Split('.');
            return labels.All(LabelRegex.IsMatch) && !labels[labels.Length - 1].All(char.IsDigit);
        }
    }
}
