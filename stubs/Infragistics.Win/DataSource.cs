// Stand-in for the Infragistics control suite (Infragistics.Win.UltraWinDataSource): UltraDataSource holds its
// band's columns and rows in memory and serves them to data binding as an IBindingList with one property per
// column, so the stand-in grid (on DataGridView) and any Windows Forms binding show and edit them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Infragistics.Win.UltraWinDataSource
{
    public class UltraDataSource : Component, IListSource, ISupportInitialize
    {
        private readonly UltraDataBand band;

        public UltraDataSource()
        {
            band = new UltraDataBand(this);
        }

        public UltraDataSource(IContainer container) : this()
        {
            container?.Add(this);
        }

        public UltraDataBand Band { get { return band; } }

        public void BeginInit() { }

        public void EndInit() { }

        public UltraDataRowsCollection Rows { get { return band.Rows; } }

        /// <summary>Set by the designer; binding always goes through the rows list here.</summary>
        public bool UseBindingSource { get; set; }

        public void SuspendBindingNotifications() { band.Rows.Suspend(); }

        public void ResumeBindingNotifications() { band.Rows.Resume(); }

        /// <summary>
        /// The argument is ignored in this stub: a Reset is raised only if something changed while
        /// notifications were suspended. In Infragistics, the argument chooses whether a reset
        /// notification is fired.
        /// </summary>
        public void ResumeBindingNotifications(bool fireResetNotification) { band.Rows.Resume(); }

        bool IListSource.ContainsListCollection { get { return false; } }

        IList IListSource.GetList() { return band.Rows; }
    }

    public class UltraDataBand
    {
        internal UltraDataBand(UltraDataSource owner)
        {
            Owner = owner;
            Columns = new UltraDataColumnsCollection(this);
            Rows = new UltraDataRowsCollection(this);
        }

        internal UltraDataSource Owner { get; }
        public string Key { get; set; }
        public UltraDataColumnsCollection Columns { get; }
        internal UltraDataRowsCollection Rows { get; }
    }

    public class UltraDataColumn
    {
        public UltraDataColumn(string key)
        {
            Key = key;
            DataType = typeof(string);
        }

        public string Key { get; set; }
        public Type DataType { get; set; }
        public DefaultableBoolean ReadOnly { get; set; }
        public DefaultableBoolean AllowDBNull { get; set; }
        public object DefaultValue { get; set; }
        internal UltraDataBand Band { get; set; }
        public int Index { get { return Band == null ? -1 : Band.Columns.IndexOf(this); } }
    }

    public class UltraDataColumnsCollection : IEnumerable
    {
        private readonly List<UltraDataColumn> columns = new List<UltraDataColumn>();
        private readonly UltraDataBand band;

        internal UltraDataColumnsCollection(UltraDataBand band) { this.band = band; }

        public int Count { get { return columns.Count; } }

        public UltraDataColumn this[int index] { get { return columns[index]; } }

        public UltraDataColumn this[string key]
        {
            get
            {
                var column = Find(key);
                if (column == null) throw new ArgumentException("No column with key " + key);
                return column;
            }
        }

        internal UltraDataColumn Find(string key)
        {
            return columns.Find(c => string.Equals(c.Key, key, StringComparison.OrdinalIgnoreCase));
        }

        public bool Exists(string key) { return Find(key) != null; }

        public int IndexOf(UltraDataColumn column) { return columns.IndexOf(column); }

        public UltraDataColumn Add(string key) { return Add(key, typeof(string)); }

        public UltraDataColumn Add(string key, Type dataType)
        {
            var column = new UltraDataColumn(key) { DataType = dataType };
            Add(column);
            return column;
        }

        private void Add(UltraDataColumn column)
        {
            column.Band = band;
            columns.Add(column);
            band.Rows.ColumnsChanged();
        }

        public void AddRange(object[] newColumns)
        {
            foreach (UltraDataColumn column in newColumns) Add(column);
        }

        public IEnumerator GetEnumerator() { return columns.GetEnumerator(); }
    }

    public class UltraDataRow
    {
        private readonly Dictionary<UltraDataColumn, object> values = new Dictionary<UltraDataColumn, object>();

        internal UltraDataRow(UltraDataBand band) { Band = band; }

        public UltraDataBand Band { get; }
        public object Tag { get; set; }
        public int Index { get { return Band.Rows.IndexOf(this); } }

        public object this[string key] { get { return GetCellValue(key); } set { SetCellValue(key, value); } }
        public object this[int index] { get { return GetCellValue(Band.Columns[index]); } set { SetCellValue(Band.Columns[index], value); } }
        public object this[UltraDataColumn column] { get { return GetCellValue(column); } set { SetCellValue(column, value); } }

        public object GetCellValue(string key) { return GetCellValue(Band.Columns[key]); }

        public object GetCellValue(UltraDataColumn column)
        {
            object value;
            return values.TryGetValue(column, out value) ? value : column.DefaultValue;
        }

        public void SetCellValue(string key, object value) { SetCellValue(Band.Columns[key], value); }

        public void SetCellValue(UltraDataColumn column, object value)
        {
            values[column] = value;
            Band.Rows.RowChanged(this);
        }

        internal void SetCellValueSilently(UltraDataColumn column, object value) { values[column] = value; }
    }

    /// <summary>The band's rows, bound as a list whose item properties are the band's columns.</summary>
    public class UltraDataRowsCollection : IBindingList, ITypedList
    {
        private readonly List<UltraDataRow> rows = new List<UltraDataRow>();
        private readonly UltraDataBand band;
        private int suspended;
        private bool changedWhileSuspended;

        internal UltraDataRowsCollection(UltraDataBand band) { this.band = band; }

        public event ListChangedEventHandler ListChanged;

        public int Count { get { return rows.Count; } }

        public UltraDataRow this[int index] { get { return rows[index]; } }

        public UltraDataRow Add() { return Add(true); }

        /// <summary>Adds a row holding each column's default value.</summary>
        public UltraDataRow Add(bool raiseEvents)
        {
            var row = new UltraDataRow(band);
            rows.Add(row);
            Notify(new ListChangedEventArgs(ListChangedType.ItemAdded, rows.Count - 1));
            return row;
        }

        public UltraDataRow Add(object[] cellValues)
        {
            var row = new UltraDataRow(band);
            for (var i = 0; i < cellValues.Length && i < band.Columns.Count; i++)
            {
                row.SetCellValueSilently(band.Columns[i], cellValues[i]);
            }
            rows.Add(row);
            Notify(new ListChangedEventArgs(ListChangedType.ItemAdded, rows.Count - 1));
            return row;
        }

        public void Remove(UltraDataRow row)
        {
            var index = rows.IndexOf(row);
            if (index >= 0) RemoveAt(index);
        }

        public void RemoveAt(int index)
        {
            rows.RemoveAt(index);
            Notify(new ListChangedEventArgs(ListChangedType.ItemDeleted, index));
        }

        public void Clear()
        {
            rows.Clear();
            Notify(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        public int IndexOf(UltraDataRow row) { return rows.IndexOf(row); }

        public IEnumerator GetEnumerator() { return rows.GetEnumerator(); }

        internal void RowChanged(UltraDataRow row)
        {
            var index = rows.IndexOf(row);
            if (index >= 0) Notify(new ListChangedEventArgs(ListChangedType.ItemChanged, index));
        }

        internal void ColumnsChanged()
        {
            Notify(new ListChangedEventArgs(ListChangedType.PropertyDescriptorChanged, -1));
        }

        internal void Suspend() { suspended++; }

        internal void Resume()
        {
            if (suspended > 0 && --suspended == 0 && changedWhileSuspended)
            {
                changedWhileSuspended = false;
                Notify(new ListChangedEventArgs(ListChangedType.Reset, -1));
            }
        }

        private void Notify(ListChangedEventArgs e)
        {
            if (suspended > 0)
            {
                changedWhileSuspended = true;
                return;
            }
            ListChanged?.Invoke(this, e);
        }

        PropertyDescriptorCollection ITypedList.GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            var properties = new List<PropertyDescriptor>();
            foreach (UltraDataColumn column in band.Columns) properties.Add(new ColumnPropertyDescriptor(column));
            return new PropertyDescriptorCollection(properties.ToArray());
        }

        string ITypedList.GetListName(PropertyDescriptor[] listAccessors) { return band.Key ?? string.Empty; }

        object IList.this[int index] { get { return rows[index]; } set { throw new NotSupportedException(); } }
        bool IList.IsReadOnly { get { return false; } }
        bool IList.IsFixedSize { get { return false; } }
        int IList.Add(object value) { throw new NotSupportedException(); }
        bool IList.Contains(object value) { return rows.Contains(value as UltraDataRow); }
        int IList.IndexOf(object value) { return rows.IndexOf(value as UltraDataRow); }
        void IList.Insert(int index, object value) { throw new NotSupportedException(); }
        void IList.Remove(object value) { Remove(value as UltraDataRow); }
        void ICollection.CopyTo(Array array, int index) { ((ICollection)rows).CopyTo(array, index); }
        bool ICollection.IsSynchronized { get { return false; } }
        object ICollection.SyncRoot { get { return this; } }
        bool IBindingList.AllowNew { get { return true; } }
        bool IBindingList.AllowEdit { get { return true; } }
        bool IBindingList.AllowRemove { get { return true; } }
        bool IBindingList.SupportsChangeNotification { get { return true; } }
        bool IBindingList.SupportsSearching { get { return false; } }
        bool IBindingList.SupportsSorting { get { return false; } }
        bool IBindingList.IsSorted { get { return false; } }
        PropertyDescriptor IBindingList.SortProperty { get { return null; } }
        ListSortDirection IBindingList.SortDirection { get { return ListSortDirection.Ascending; } }
        object IBindingList.AddNew() { return Add(); }
        void IBindingList.AddIndex(PropertyDescriptor property) { }
        void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction) { throw new NotSupportedException(); }
        int IBindingList.Find(PropertyDescriptor property, object key) { throw new NotSupportedException(); }
        void IBindingList.RemoveIndex(PropertyDescriptor property) { }
        void IBindingList.RemoveSort() { }

        private sealed class ColumnPropertyDescriptor : PropertyDescriptor
        {
            private readonly UltraDataColumn column;

            public ColumnPropertyDescriptor(UltraDataColumn column) : base(column.Key, null) { this.column = column; }

            public override Type ComponentType { get { return typeof(UltraDataRow); } }
            public override bool IsReadOnly { get { return column.ReadOnly == DefaultableBoolean.True; } }
            public override Type PropertyType { get { return column.DataType ?? typeof(object); } }
            public override bool CanResetValue(object component) { return false; }
            public override object GetValue(object component) { return ((UltraDataRow)component).GetCellValue(column); }
            public override void ResetValue(object component) { }
            public override void SetValue(object component, object value) { ((UltraDataRow)component).SetCellValue(column, value); }
            public override bool ShouldSerializeValue(object component) { return false; }
        }
    }
}
