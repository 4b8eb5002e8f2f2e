using System;
using System.Collections.Generic;

namespace Ixdalin.Controls.EventItemBasedComboBox
{
    /// <summary>
    /// A list of entries shown in a control, edited by position. Besides the entries that stand for
    /// values (net items) it may hold event entries: choosing one raises <see cref="RaiseEvent"/>
    /// (the command runs) and then <see cref="EventRaised"/>, after which the previous selection is
    /// restored unless a handler says otherwise.
    /// </summary>
    public interface IEventGuiList
    {
        /// <summary>
        /// A net item was selected by the user.
        /// </summary>
        event EventHandler<EventGuiListNetItemSelectedEventArgs> NetItemSelected;

        /// <summary>
        /// An event entry was chosen: run its command.
        /// </summary>
        event EventHandler<EventGuiListEventArgs> RaiseEvent;

        /// <summary>
        /// The command of an event entry ran.
        /// </summary>
        event EventHandler<EventGuiListEventArgs> EventRaised;

        /// <summary>
        /// All entries as they are now, in their order (event entries included).
        /// </summary>
        IList<EventItemEntry> GetEntries();

        void Append(EventItemEntry entry);

        void Insert(int position, EventItemEntry entry);

        void Remove(int position);

        /// <summary>
        /// Redraws the control.
        /// </summary>
        void Update();

        /// <summary>
        /// Selects the entry at position without raising NetItemSelected.
        /// </summary>
        void Select(int position);

        /// <summary>
        /// Selects the entry equal to entry, if there is one, without raising NetItemSelected.
        /// </summary>
        void Select(EventItemEntry entry);
    }

    public class EventGuiListEventArgs : EventArgs
    {
        public EventGuiListEventArgs(Guid commandId)
        {
            CommandId = commandId;
        }

        /// <summary>
        /// The id <see cref="EventItemBasedComboBox.InsertEventEntry"/> gave the event entry.
        /// </summary>
        public Guid CommandId { get; }

        public bool CommandSucceeded { get; set; }

        /// <summary>
        /// True (the default): the selection before the event entry is restored.
        /// </summary>
        public bool DoRestorePreviousSelection { get; set; } = true;
    }

    public class EventGuiListNetItemSelectedEventArgs : EventArgs
    {
        public EventGuiListNetItemSelectedEventArgs(EventItemEntry content)
        {
            Content = content;
        }

        public EventItemEntry Content { get; }
    }
}
