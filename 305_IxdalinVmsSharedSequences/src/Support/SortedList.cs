using System.Collections;
using System.Collections.Generic;

namespace Ixdalin.Vms.Shared.Sequences.Support
{
    /// <summary>A list that keeps its items in the order of its comparer, whatever order they are added in.</summary>
    public interface ISortedList<T> : ICollection<T>
    {
        T this[int index] { get; }
        int IndexOf(T item);
        void RemoveAt(int index);
        void RemoveRange(int index, int count);
    }

    public class SortedList<T> : ISortedList<T>
    {
        private readonly List<T> items = new List<T>();
        private readonly IComparer<T> comparer;

        public SortedList(IComparer<T> comparer)
        {
            this.comparer = comparer;
        }

        /// <summary>Inserts after the items that compare equal, so equal items keep their adding order.</summary>
        public void Add(T item)
        {
            int i = items.Count;
            while (i > 0 && comparer.Compare(items[i - 1], item) > 0)
            {
                i--;
            }
            items.Insert(i, item);
        }

        public T this[int index] { get { return items[index]; } }
        public int Count { get { return items.Count; } }
        public bool IsReadOnly { get { return false; } }
        public int IndexOf(T item) { return items.IndexOf(item); }
        public void RemoveAt(int index) { items.RemoveAt(index); }
        public void RemoveRange(int index, int count) { items.RemoveRange(index, count); }
        public void Clear() { items.Clear(); }
        public bool Contains(T item) { return items.Contains(item); }
        public void CopyTo(T[] array, int arrayIndex) { items.CopyTo(array, arrayIndex); }
        public bool Remove(T item) { return items.Remove(item); }
        public IEnumerator<T> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
    }

    /// <summary>Orders steps by step number.</summary>
    public class SequenceStepComparer : IComparer<ISequenceStep>
    {
        public int Compare(ISequenceStep x, ISequenceStep y)
        {
            return x.StepNr.CompareTo(y.StepNr);
        }
    }

    /// <summary>Orders actions by action number.</summary>
    public class SequenceActionComparer : IComparer<ISequenceAction>
    {
        public int Compare(ISequenceAction x, ISequenceAction y)
        {
            return x.ActionNumber.CompareTo(y.ActionNumber);
        }
    }

    /// <summary>The PTZ function a sequence action runs on its camera (stored as a number in the sequence configuration).</summary>
    public enum CameraFunction
    {
        None,
        IptZoomIn,
        IptZoomOut,
        IptMoveUp,
        IptMoveRight,
        IptMoveDown,
        IptMoveLeft,
        IptFocusNear,
        IptFocusFar,
        Aux,
        Preposition,
        IptTrackMove,
        IptWipe,
        NumFunctions
    }
}
