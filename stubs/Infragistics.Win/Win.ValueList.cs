// Stand-in for the Infragistics control suite (Infragistics.Win): ValueList holds its items (data value and display
// text); the stand-in grid and combo editor show them in Windows Forms combo boxes. Also the embeddable editors a
// grid column can name, with their display data filter.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Infragistics.Win
{
    public enum ValueListSortStyle { None, Ascending, Descending, AscendingByValue, DescendingByValue }

    public class ValueList : Component
    {
        private readonly ValueListItemsCollection items;

        public ValueList()
        {
            items = new ValueListItemsCollection(this);
        }

        public string Key { get; set; }
        public ValueListItemsCollection ValueListItems { get { return items; } }
        public int ItemCount { get { return items.Count; } }
        public object GetValue(int index) { return items[index].DataValue; }
        public int SelectedIndex { get; set; } = -1;

        public ValueListItem SelectedItem
        {
            get { return SelectedIndex >= 0 && SelectedIndex < items.Count ? items[SelectedIndex] : null; }
            set { SelectedIndex = value == null ? -1 : items.IndexOf(value); }
        }
        public Appearance Appearance { get; set; } = new Appearance();

        public ValueListSortStyle SortStyle
        {
            get { return items.SortStyle; }
            set { items.SortStyle = value; }
        }

        public ValueListItem FindByDataValue(object dataValue)
        {
            return items.Cast<ValueListItem>().FirstOrDefault(i => Equals(i.DataValue, dataValue));
        }

        public ValueList Clone()
        {
            var clone = new ValueList { Key = Key, SortStyle = SortStyle, Appearance = Appearance };
            foreach (ValueListItem item in items) clone.items.Add(new ValueListItem(item.DataValue, item.DisplayText) { Tag = item.Tag, Appearance = item.Appearance });
            return clone;
        }
    }

    public class ValueListItem
    {
        private string displayText;

        public ValueListItem() { }
        public ValueListItem(object dataValue) { DataValue = dataValue; }
        public ValueListItem(object dataValue, string displayText) { DataValue = dataValue; this.displayText = displayText; }

        public object DataValue { get; set; }

        public string DisplayText
        {
            get { return displayText ?? (DataValue == null ? string.Empty : DataValue.ToString()); }
            set { displayText = value; }
        }

        public object Tag { get; set; }
        public Appearance Appearance { get; set; } = new Appearance();
        public int Index { get; internal set; } = -1;
        public string ForceApplyResources { get; set; }

        public override string ToString() { return DisplayText; }
    }

    public class ValueListItemsCollection : IEnumerable<ValueListItem>
    {
        private readonly List<ValueListItem> items = new List<ValueListItem>();
        private readonly ValueList owner;
        private ValueListSortStyle sortStyle;

        internal ValueListItemsCollection(ValueList owner) { this.owner = owner; }

        internal event EventHandler Changed;

        public int Count { get { return items.Count; } }
        public ValueListItem this[int index] { get { return items[index]; } }

        internal ValueListSortStyle SortStyle
        {
            get { return sortStyle; }
            set { sortStyle = value; Sort(); }
        }

        public ValueListItem Add(object dataValue) { return Add(new ValueListItem(dataValue)); }

        public ValueListItem Add(object dataValue, string displayText) { return Add(new ValueListItem(dataValue, displayText)); }

        public ValueListItem Add(ValueListItem item)
        {
            items.Add(item);
            Sort();
            return item;
        }

        public void AddRange(ValueListItem[] newItems)
        {
            items.AddRange(newItems);
            Sort();
        }

        public ValueListItem Insert(int index, object dataValue, string displayText)
        {
            var item = new ValueListItem(dataValue, displayText);
            Insert(index, item);
            return item;
        }

        public void Insert(int index, ValueListItem item)
        {
            items.Insert(index, item);
            Sort();
        }

        public void Remove(ValueListItem item)
        {
            items.Remove(item);
            Renumber();
        }

        public void RemoveAt(int index)
        {
            items.RemoveAt(index);
            Renumber();
        }

        public void Clear()
        {
            items.Clear();
            Renumber();
        }

        public bool Contains(ValueListItem item) { return items.Contains(item); }

        public int IndexOf(ValueListItem item) { return items.IndexOf(item); }

        public ValueListItem[] All { get { return items.ToArray(); } }

        private void Sort()
        {
            switch (sortStyle)
            {
                case ValueListSortStyle.Ascending:
                    items.Sort((a, b) => string.Compare(a.DisplayText, b.DisplayText, StringComparison.CurrentCulture));
                    break;
                case ValueListSortStyle.Descending:
                    items.Sort((a, b) => string.Compare(b.DisplayText, a.DisplayText, StringComparison.CurrentCulture));
                    break;
                case ValueListSortStyle.AscendingByValue:
                    items.Sort((a, b) => Comparer.Default.Compare(a.DataValue, b.DataValue));
                    break;
                case ValueListSortStyle.DescendingByValue:
                    items.Sort((a, b) => Comparer.Default.Compare(b.DataValue, a.DataValue));
                    break;
            }
            Renumber();
        }

        private void Renumber()
        {
            for (var i = 0; i < items.Count; i++) items[i].Index = i;
            Changed?.Invoke(owner, EventArgs.Empty);
        }

        public IEnumerator<ValueListItem> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
    }

    public enum ConversionDirection { EditorToOwner, OwnerToEditor, DisplayToEditor, EditorToDisplay }

    public interface IEditorDataFilter
    {
        object Convert(EditorDataFilterConvertArgs args);
    }

    public class EditorDataFilterConvertArgs : EventArgs
    {
        public EditorDataFilterConvertArgs(object value, ConversionDirection direction)
        {
            Value = value;
            Direction = direction;
        }

        public object Value { get; }
        public ConversionDirection Direction { get; }
        public bool Handled { get; set; }
        public bool IsValid { get; set; } = true;
    }

    /// <summary>The editor of a grid cell or column: its data filter, and its value while editing.</summary>
    public abstract class EmbeddableEditorBase
    {
        public IEditorDataFilter DataFilter { get; set; }
        /// <summary>
        /// These members give fixed answers here: never in edit mode, no value, always valid, and
        /// an exit that always succeeds without applying anything. Infragistics reports and changes
        /// the editor's actual edit state.
        /// </summary>
        public virtual bool IsInEditMode { get { return false; } }
        public virtual object Value { get { return null; } }
        public virtual bool IsValid { get { return true; } }
        public virtual bool ExitEditMode(bool forceExit, bool applyChanges) { return true; }
        public string CurrentEditText => CurrentEditTextSource?.Invoke() ?? string.Empty;
        internal Func<string> CurrentEditTextSource { get; set; }
    }

    public class EditorWithText : EmbeddableEditorBase
    {
        /// <summary>The text box the editor edits with; its settings are kept with the editor.</summary>
        public System.Windows.Forms.TextBox TextBox { get; } = new System.Windows.Forms.TextBox();
    }

    public class EditorWithMask : EditorWithText
    {
        /// <summary>Deletes the selected text of the masked editor being edited.</summary>
        public bool Delete() { return false; }
    }

    public class EmbeddableImageRenderer : EmbeddableEditorBase
    {
        public bool DrawBorderShadow { get; set; }
    }
}
