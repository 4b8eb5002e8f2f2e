using System;
using System.Collections.Generic;
using System.Globalization;

namespace Ixdalin.Vms.Frontend.Shared.PortAllocation
{
    /// <summary>
    /// A span of ports [Min, Max], both ends included.
    /// </summary>
    public class PortRange
    {
        public PortRange(int min, int max)
        {
            Min = min;
            Max = max;
        }

        public int Min { get; set; }

        public int Max { get; set; }

        /// <summary>True when the two ranges share at least one port.</summary>
        public bool Overlaps(PortRange other)
        {
            return Min <= other.Max && other.Min <= Max;
        }

        /// <summary>
        /// Parses a list like "1000-1010,2000-2010" (a single port like "3000" is a range of one port) and gives the
        /// lowest and highest port of all ranges. Throws a <see cref="FormatException"/> for an entry that is not a
        /// port or a "min-max" pair with min not above max.
        /// </summary>
        public static IEnumerable<PortRange> FromString(string portRanges, out int min, out int max)
        {
            var result = new List<PortRange>();
            min = int.MaxValue;
            max = int.MinValue;

            foreach (var entry in portRanges.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var bounds = entry.Split('-');
                if (bounds.Length > 2)
                {
                    throw new FormatException(string.Format(CultureInfo.InvariantCulture, "Invalid port range '{0}'.", entry.Trim()));
                }

                var rangeMin = ParsePort(bounds[0], entry);
                var rangeMax = bounds.Length == 2 ? ParsePort(bounds[1], entry) : rangeMin;
                if (rangeMin > rangeMax)
                {
                    throw new FormatException(string.Format(CultureInfo.InvariantCulture, "Invalid port range '{0}'.", entry.Trim()));
                }

                result.Add(new PortRange(rangeMin, rangeMax));
                min = Math.Min(min, rangeMin);
                max = Math.Max(max, rangeMax);
            }

            if (result.Count == 0)
            {
                throw new FormatException(string.Format(CultureInfo.InvariantCulture, "No port range in '{0}'.", portRanges));
            }

            return result;
        }

        private static int ParsePort(string text, string entry)
        {
            int port;
            if (!int.TryParse(text.Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out port) || port < 1 || port > 65535)
            {
                throw new FormatException(string.Format(CultureInfo.InvariantCulture, "Invalid port range '{0}'.", entry.Trim()));
            }

            return port;
        }
    }
}
