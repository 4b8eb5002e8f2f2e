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

        public EventItemEntry(string displayText, string additionalData)
        {
            DisplayText = displayText ?? string.Empty;
            AdditionalData = additionalData ?? string.Empty;
        }

        public string DisplayText { get; }

        /// <summary>
        /// The value the entry stands for, e.g. the address of a connection.
        /// </summary>
        public string AdditionalData { get; }

        /// <summary>
        /// The value alone, without the text shown.
        /// </summary>
        public string GetSeparatedEntry()
        {
            return AdditionalData;
        }

        public override bool Equals(object obj)
        {
            return obj is EventItemEntry other && string.Equals(AdditionalData, other.AdditionalData, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(AdditionalData);
        }

        public override string ToString()
        {
            return DisplayText;
        }
    }
}
