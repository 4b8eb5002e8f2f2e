/*
 * Extends a Windows Forms drop-down list so that some entries act as commands. Choosing a command
 * entry raises RaiseEvent and then EventRaised with its command id. Unless a handler clears
 * DoRestorePreviousSelection, the selection then goes back to the index chosen before. Choosing
 * any other entry records its index and raises NetItemSelected. Selections made through Select,
 * SelectedItem or Entries go through one helper that sets a flag, so the change handler raises no
 * events for them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Ixdalin.Controls.EventItemBasedComboBox
{
    /// <summary>
    /// A drop-down list of <see cref="EventItemEntry"/> items (e.g. the servers last connected to)
    /// with event entries (e.g. "New address...") that run a command instead of being selected.
    /// </summary>
    public class EventItemBasedComboBox : ComboBox, IEventGuiList
    {
        /// <summary>
        /// The index the selection returns to after an event entry. It is kept as an index, not an
        /// entry, so it is checked against Items.Count before reuse.
        /// </summary>
        private int previousSelectedIndex = -1;
        private bool isSelectingInternally;

        public EventItemBasedComboBox()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
        }

        public event EventHandler<EventGuiListNetItemSelectedEventArgs> NetItemSelected;

        public event EventHandler<EventGuiListEventArgs> RaiseEvent;

        public event EventHandler<EventGuiListEventArgs> EventRaised;

        /// <summary>
        /// Widens the drop-down to its widest entry, so that no entry is cut off.
        /// </summary>
        [DefaultValue(false)]
        public bool ShowOverflowIndicator { get; set; }

        /// <summary>
        /// All entries, event entries included; setting them refills the list and keeps the
        /// selected entry.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEnumerable<EventItemEntry> Entries
        {
            get { return GetEntries(); }
            set
            {
                var selected = SelectedItem;
                // Copied before Items.Clear, so a sequence computed lazily from this list's own
                // items is read before they are removed.
                var entries = value.ToList();
                BeginUpdate();
                Items.Clear();
                entries.ForEach(entry => Items.Add(entry));
                EndUpdate();
                // Reselects the entry whose value equals the old one's, ignoring case. If the new
                // entries hold no such entry, Select changes nothing.
                Select(selected);
            }
        }

        /// <summary>
        /// The selected entry; null when none is selected.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new EventItemEntry SelectedItem
        {
            get { return base.SelectedItem as EventItemEntry; }
            set { Select(value); }
        }

        public IList<EventItemEntry> GetEntries()
        {
            return Items.OfType<EventItemEntry>().ToList();
        }

        /// <summary>
        /// The entries that stand for values.
        /// </summary>
        public IEnumerable<EventItemEntry> GetNetEntries()
        {
            return Items.OfType<EventItemEntry>().Where(entry => !(entry is EventEntry));
        }

        /// <summary>
        /// Inserts an event entry; its id comes with the events it raises.
        /// </summary>
        public Guid InsertEventEntry(int position, EventItemEntry entry)
        {
            // The given entry is wrapped in a copy with a fresh id, so inserting the same entry
            // twice yields two distinct command ids.
            var eventEntry = new EventEntry(entry);
            Items.Insert(position, eventEntry);
            return eventEntry.CommandId;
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

        public void Select(int position)
        {
            SelectInternally(position);
        }

        public void Select(EventItemEntry entry)
        {
            // IndexOf uses Equals, so the first entry with the same value (ignoring case) wins,
            // event entries included.
            var position = entry == null ? -1 : GetEntries().IndexOf(entry);
            if (position >= 0)
            {
                SelectInternally(position);
            }
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (isSelectingInternally)
            {
                return;
            }

            var eventEntry = base.SelectedItem as EventEntry;
            if (eventEntry != null)
            {
                var args = new EventGuiListEventArgs(eventEntry.CommandId);
                // Both events get the same args, so settings made by a RaiseEvent handler reach
                // EventRaised handlers. The restore flag is read only after both have run.
                RaiseEvent?.Invoke(this, args);
                EventRaised?.Invoke(this, args);
                if (args.DoRestorePreviousSelection)
                {
                    // For example, a previous index of 3 with only 2 entries left gives -1, which
                    // selects nothing. When the selection is not restored, the event entry stays
                    // selected.
                    SelectInternally(previousSelectedIndex < Items.Count ? previousSelectedIndex : -1);
                }

                return;
            }

            previousSelectedIndex = SelectedIndex;
            var entry = SelectedItem;
            if (entry != null)
            {
                NetItemSelected?.Invoke(this, new EventGuiListNetItemSelectedEventArgs(entry));
            }
        }

        protected override void OnDropDown(EventArgs e)
        {
            base.OnDropDown(e);
            if (ShowOverflowIndicator)
            {
                using (var graphics = CreateGraphics())
                {
                    var widest = Items.Cast<object>().Select(item => (int)graphics.MeasureString(GetItemText(item), Font).Width).DefaultIfEmpty(0).Max();
                    // Adds room for the vertical scroll bar and never makes the list narrower than
                    // the control. For example, Width 120, widest text 150 and a 17-pixel scroll
                    // bar give 167.
                    DropDownWidth = Math.Max(Width, widest + SystemInformation.VerticalScrollBarWidth);
                }
            }
        }

        private void SelectInternally(int position)
        {
            // The flag is cleared in finally, so an out-of-range position that throws from the
            // SelectedIndex setter does not silence later user choices.
            isSelectingInternally = true;
            try
            {
                SelectedIndex = position;
                previousSelectedIndex = position;
            }
            finally
            {
                isSelectingInternally = false;
            }
        }

        /// <summary>
        /// An entry that runs a command when chosen.
        /// </summary>
        private class EventEntry : EventItemEntry
        {
            public EventEntry(EventItemEntry entry)
                : base(entry.DisplayText, entry.AdditionalData)
            {
                CommandId = Guid.NewGuid();
            }

            public Guid CommandId { get; }
        }
    }
}
