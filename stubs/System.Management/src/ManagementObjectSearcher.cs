// Stand-in for System.Management.ManagementObjectSearcher of the .NET Framework under Mono, which does not
// implement WMI. It reads a WQL query of the form "SELECT p1, p2 FROM Class [WHERE Prop = 'literal']" (a literal
// escapes \ and ' with a backslash) and answers it for the classes the callers ask: Win32_Process and
// Win32_Service (see Win32Classes.cs). Any other class throws ManagementException, as WMI does for an invalid class.
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementObjectSearcher : IDisposable
    {
        private static readonly Regex Wql = new Regex(
            @"^\s*SELECT\s+(?<props>.+?)\s+FROM\s+(?<cls>\w+)(\s+WHERE\s+(?<prop>\w+)\s*=\s*'(?<lit>(\\.|[^'\\])*)')?\s*$",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);

        private readonly string queryString;

        public ManagementObjectSearcher(string queryString)
        {
            this.queryString = queryString;
        }

        public ManagementObjectCollection Get()
        {
            Match match = Wql.Match(queryString ?? string.Empty);
            if (!match.Success)
            {
                throw new ManagementException("Invalid query: " + queryString);
            }

            string className = match.Groups["cls"].Value;
            IEnumerable<IDictionary<string, object>> instances;
            if (string.Equals(className, "Win32_Process", StringComparison.OrdinalIgnoreCase))
            {
                instances = Win32Classes.Processes();
            }
            else if (string.Equals(className, "Win32_Service", StringComparison.OrdinalIgnoreCase))
            {
                instances = Win32Classes.Services();
            }
            else
            {
                throw new ManagementException("Invalid class: " + className);
            }

            var result = new List<ManagementObject>();
            string whereProperty = match.Groups["prop"].Success ? match.Groups["prop"].Value : null;
            string literal = whereProperty == null ? null : Unescape(match.Groups["lit"].Value);
            foreach (IDictionary<string, object> instance in instances)
            {
                object value;
                // WQL compares strings case-insensitively.
                if (whereProperty != null
                    && !(instance.TryGetValue(whereProperty, out value) && value != null
                         && string.Equals(Convert.ToString(value), literal, StringComparison.OrdinalIgnoreCase)))
                {
                    continue;
                }

                result.Add(new ManagementObject(instance));
            }

            return new ManagementObjectCollection(result);
        }

        public void Dispose()
        {
        }

        private static string Unescape(string literal)
        {
            var builder = new StringBuilder(literal.Length);
            for (int i = 0; i < literal.Length; i++)
            {
                if (literal[i] == '\\' && i + 1 < literal.Length)
                {
                    i++;
                }

                builder.Append(literal[i]);
            }

            return builder.ToString();
        }
    }
}
