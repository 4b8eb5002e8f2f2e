/*
 * Holds one persisted row of monitor cells in an unordered list, where each monitor is found by
 * its ColumnIndex through a linear search. SetMonitorAtColumn replaces the monitor with a given
 * index, and enumeration walks indices 0 to Count-1 in order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Core
{
    [DataClass(typeof (AnalogMonitorPackage))]
    public class AnalogMonitorRow : CoreDataObject, IEnumerable<AnalogMonitorDataObject>
    {
        // needed by persistence
        private AnalogMonitorRow()
        {
        }

        internal AnalogMonitorRow(int rowIndex)
        {
            // The row index is persisted; AnalogMonitorRowsCollection finds rows by it and resets
            // it in SetMonitorRow.
            RowIndex = rowIndex;
        }

        internal AnalogMonitorRow(int rowIndex, int columnCount)
        {
            RowIndex = rowIndex;
            for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
            {
                // Each new monitor receives its column index at construction, so FindByIndex finds
                // it under the same number.
                SetMonitorAtColumn(columnIndex, new AnalogMonitorDataObject(columnIndex));
            }
        }

        [DataMember]
        internal int RowIndex
        {
            get { return (int) this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember(typeof (AnalogMonitorDataObject), Binding.Composite)] 
        internal IValueList analogMonitorList
        {
            get { return (ValueList) this[MethodInfo.GetCurrentMethod()]; }
        }

        internal AnalogMonitorDataObject GetMonitorAtColumn(int index)
        {
            return FindByIndex(index);
        }

        internal void SetMonitorAtColumn(int index, AnalogMonitorDataObject value)
        {
            // The ColumnIndex of value is not changed here, so the caller must pass a monitor
            // whose ColumnIndex equals index, or later lookups by index will not find it. A null
            // value only removes the existing monitor.
            AnalogMonitorDataObject alreadyContained = FindByIndex(index);

            if (alreadyContained != null)
                analogMonitorList.Remove(alreadyContained);

            if (value != null)
                analogMonitorList.Add(value);
        }

        #region IEnumerable<AnalogMonitorDataObject> Members

        private AnalogMonitorDataObject FindByIndex(int columnIndex)
        {
            foreach (AnalogMonitorDataObject dataObject in analogMonitorList)
            {
                // The first match wins, so if two monitors share an index the second is never
                // returned.
                if (dataObject.ColumnIndex == columnIndex)
                {
                    return dataObject;
                }
            }
            return null;
        }

        public void Clear()
        {
            analogMonitorList.Clear();
        }

        public bool Contains(AnalogMonitorDataObject item)
        {
            foreach (AnalogMonitorDataObject dataObject in analogMonitorList)
            {
                // Compares monitor objects with Equals rather than by column index.
                if (dataObject.Equals(item))
                {
                    return true;
                }
            }
            return false;
        }

        public bool Remove(AnalogMonitorDataObject item)
        {
            if (Contains(item))
            {
                analogMonitorList.Remove(item);
                return true;
            }
            return false;
        }

        #endregion

        #region ICollection<AnalogMonitorDataObject> Members

        public int Count
        {
            get { return analogMonitorList.Count; }
        }

        IEnumerator<AnalogMonitorDataObject> IEnumerable<AnalogMonitorDataObject>.GetEnumerator()
        {
            int count = Count;
            // Assumes column indices run from 0 to Count-1. With monitors at indices 0 and 2,
            // Count is 2, so the enumerator yields monitor 0 and then null and never reaches 2.
            for (int i = 0; i < count; i++)
            {
                AnalogMonitorDataObject amgDataObject = GetMonitorAtColumn(i);

                yield return amgDataObject;
            }
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<AnalogMonitorDataObject>) this).GetEnumerator();
        }

        #endregion
    }
}
