using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Ixdalin.Controls.EventItemBasedComboBox
{
    /// <summary>
    /// A drop-down list of <see cref="EventItemEntry"/> items (e.g. the servers last connected to).
    /// </summary>
    public class EventItemBasedComboBox : ComboBox, IEventGuiList
    {
        public EventItemBasedComboBox()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
        }

        public IList<EventItemEntry> GetEntries()
        {
            return GetNetEntries().ToList();
        }

        /// <summary>
        /// The entries that stand for values.
        /// </summary>
        public IEnumerable<EventItemEntry> GetNetEntries()
        {
            return Items.OfType<EventItemEntry>();
        }

        public void Append(EventItemEntry entry)
        {
            Items.Add(entry);
        }

        public void Insert(int position, EventItemEntry entry)
        {
            Items.Insert(position, entry);
        }

        public void Remove(int position)
        {
            Items.RemoveAt(position);
        }
    }
}
