using System.Collections.Generic;

namespace Ixdalin.Controls.EventItemBasedComboBox
{
    /// <summary>
    /// A list of entries shown in a control, edited by position.
    /// </summary>
    public interface IEventGuiList
    {
        /// <summary>
        /// The entries as they are now, in their order.
        /// </summary>
        IList<EventItemEntry> GetEntries();

        void Append(EventItemEntry entry);

        void Insert(int position, EventItemEntry entry);

        void Remove(int position);
    }
}
