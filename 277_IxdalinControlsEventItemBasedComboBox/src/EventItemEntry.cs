using System;

namespace Ixdalin.Controls.EventItemBasedComboBox
{
    /// <summary>
    /// An entry of the combo box: the text shown and the value it stands for (the same when only
    /// one is given). Two entries are equal when their values are equal.
    /// </summary>
    [Serializable]
    public class EventItemEntry
    {
        /// <summary>
        /// The entry with no value; stands for "nothing chosen".
        /// </summary>
        public static readonly EventItemEntry Empty = new EventItemEntry(string.Empty);

        public EventItemEntry(string value)
            : this(value, value)
        {
        }

        public EventItemEntry(string displayText, string value)
        {
            DisplayText = displayText ?? string.Empty;
            Value = value ?? string.Empty;
        }

        public string DisplayText { get; }

        public string Value { get; }

        /// <summary>
        /// The value alone, without the text shown.
        /// </summary>
        public string GetSeparatedEntry()
        {
            return Value;
        }

        public override bool Equals(object obj)
        {
            return obj is EventItemEntry other && string.Equals(Value, other.Value, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(Value);
        }

        public override string ToString()
        {
            return DisplayText;
        }
    }
}
