using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Ixdalin.Vms.Filter
{
    /// <summary>
    /// A filter the user typed: tells whether a row, given as its values, is shown.
    /// </summary>
    public interface IFilter
    {
        bool Match(params FilterValue[] values);

        bool Match(IEnumerable<FilterValue> values);
    }

    /// <summary>
    /// Makes the filter of a filter text; null for a text that filters nothing.
    /// </summary>
    public interface IFilterFactory
    {
        IFilter CreateFilter(string text);
    }

    /// <summary>
    /// Tells how a term of the filter text is compared with a value of a row.
    /// </summary>
    public sealed class ValueDescriptor
    {
        /// <summary>A text: holds the term, case ignored.</summary>
        public static readonly ValueDescriptor StringValue = new ValueDescriptor((v, t) => Contains(Convert.ToString(v, CultureInfo.CurrentCulture), t));

        /// <summary>A number: equals the term.</summary>
        public static readonly ValueDescriptor IntegerValue = new ValueDescriptor((v, t) => long.TryParse(t, out var n) && long.TryParse(Convert.ToString(v, CultureInfo.InvariantCulture), out var m) && m == n);

        /// <summary>A time: its shown text holds the term.</summary>
        public static readonly ValueDescriptor DateTimeValue = new ValueDescriptor((v, t) => Contains(Convert.ToString(v, CultureInfo.CurrentCulture), t));

        /// <summary>An IP address: its text starts with the term (192.168. matches 192.168.0.1, not 10.192.168.1).</summary>
        public static readonly ValueDescriptor IPAddressValue = new ValueDescriptor((v, t) => v != null && v.ToString().StartsWith(t, StringComparison.OrdinalIgnoreCase));

        private readonly Func<object, string, bool> match;

        private ValueDescriptor(Func<object, string, bool> match)
        {
            this.match = match;
        }

        internal bool Match(object value, string term)
        {
            return match(value, term);
        }

        private static bool Contains(string value, string term)
        {
            return value != null && value.IndexOf(term, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }
    }

    /// <summary>
    /// One value of a row, with the way terms are compared with it.
    /// </summary>
    public class FilterValue
    {
        public FilterValue(object value, ValueDescriptor descriptor)
        {
            Value = value;
            Descriptor = descriptor;
        }

        public object Value { get; private set; }

        public ValueDescriptor Descriptor { get; private set; }
    }

    /// <summary>
    /// Tells the listeners of a filter box that its filter changed; no filter when the box was cleared.
    /// </summary>
    public class FilterChangedEventArgs : EventArgs
    {
        private readonly IFilter filter;

        public FilterChangedEventArgs(IFilter filter)
        {
            this.filter = filter;
        }

        public bool TryGetFilter(out IFilter filter)
        {
            filter = this.filter;
            return filter != null;
        }
    }

    /// <summary>
    /// The filter of a text: its terms are split at blanks ("..." keeps blanks in a term); a row matches
    /// when each term matches one of its values.
    /// </summary>
    public class FilterFactory : IFilterFactory
    {
        private static readonly Regex Terms = new Regex("\"([^\"]*)\"?|(\\S+)");

        public IFilter CreateFilter(string text)
        {
            var terms = Terms.Matches(text ?? string.Empty).Cast<Match>()
                .Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value)
                .Where(t => t.Length > 0).ToArray();
            return terms.Length == 0 ? null : new TermFilter(terms);
        }

        private class TermFilter : IFilter
        {
            private readonly string[] terms;

            public TermFilter(string[] terms)
            {
                this.terms = terms;
            }

            public bool Match(params FilterValue[] values)
            {
                return Match((IEnumerable<FilterValue>)values);
            }

            public bool Match(IEnumerable<FilterValue> values)
            {
                var presentValues = values.Where(v => v != null && v.Value != null).ToList();
                return terms.All(t => presentValues.Any(v => v.Descriptor.Match(v.Value, t)));
            }
        }
    }
}
