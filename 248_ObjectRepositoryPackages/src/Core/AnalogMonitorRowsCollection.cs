/*
 * Holds the rows of a group, each found by its RowIndex through a linear search. SetMonitorRow
 * replaces the row at an index and stamps that index on the new row. ColumnCount is taken from the
 * width of row 0, so all rows are expected to share one width, as Create in
 * AnalogMonitorGroupDataObject builds them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Core
{
    [DataClass(typeof(AnalogMonitorPackage))]
    internal class AnalogMonitorRowsCollection
        : DataObject, IEnumerable<AnalogMonitorRow>
    {
        #region DataMembers

        [DataMember(typeof(AnalogMonitorRow), Binding.Composite)]
        internal ValueCollection<AnalogMonitorRow> Rows
        {
            // Each read wraps the stored value in a new collection with this object as owner.
            get { return new ValueCollection<AnalogMonitorRow>(this[MethodInfo.GetCurrentMethod()], this); }
        }

        #endregion

        #region Private helpers
        private AnalogMonitorRow FindByIndex(int index)
        {
            foreach (AnalogMonitorRow dataObject in Rows)
            {
                if (dataObject.RowIndex == index)
                {
                    return dataObject;
                }
            }
            return null;
        }
        #endregion

        internal AnalogMonitorRow GetMonitorRow(int rowIndex)
        {
            return FindByIndex(rowIndex);
        }

        internal void SetMonitorRow(int rowIndex, AnalogMonitorRow value)
        {
            // Remove returns false for null, so setting a row at an index that holds none simply
            // adds the new row.
            Remove(FindByIndex(rowIndex));
            if (value != null)
            {
                // Sets the index on the row itself, so callers need not pass a row already
                // numbered for this slot.
                value.RowIndex = rowIndex;
                Rows.Add(value);
            }
        }

        #region ICollection
        internal void Clear()
        {
            Rows.Clear();
        }

        internal bool Remove(int index)
        {
            return Remove(FindByIndex(index));
        }

        internal bool Remove(AnalogMonitorRow item)
        {
            if (item == null || !Rows.Contains(item))
            {
                return false;
            }
            else
            {
                Rows.Remove(item);
                return true;
            }
        }

        internal int Count
        {
            get
            {
                if (Rows != null)
                    return Rows.Count;
                else
                    return 0;
            }
        }

        internal int ColumnCount
        {
            get
            {
                // Returns 0 when no row 0 exists, for example after Clear.
                if (GetMonitorRow(0) != null)
                    return GetMonitorRow(0).Count;
                else
                    return 0;
            }
        }
        #endregion

        #region IEnumerable<AnalogmonitorRow> Members

        IEnumerator<AnalogMonitorRow> IEnumerable<AnalogMonitorRow>.GetEnumerator()
        {
            int count = Count;
            // Yields GetMonitorRow(i) for i from 0 to Count-1, so a gap in the row indices yields
            // null in its place.
            for (int i = 0; i < count; i++)
            {
                yield return GetMonitorRow(i);
            }
        }
        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<AnalogMonitorRow>)this).GetEnumerator();
        }

        #endregion
    }
}
