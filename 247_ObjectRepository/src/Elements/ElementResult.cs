using System;
using ObjectRepository.Types;

namespace ObjectRepository.Elements
{
    /// <summary>
    /// Answer to a multi-key read: one element data (or null) per requested key, in key order,
    /// with the transaction version the read saw and, per key, whether the data was prefetched.
    /// </summary>
    public class ElementResult
    {
        public IElementData[] ElementData { get; }
        public ElementVersion TransactionVersion { get; }
        public bool[] Prefetched { get; }
        public object SyncRoot { get; }

        public ElementResult(IElementData[] elementData, ElementVersion transactionVersion, object syncRoot)
            : this(elementData, transactionVersion, new bool[elementData == null ? 0 : elementData.Length], syncRoot)
        {
        }

        public ElementResult(IElementData[] elementData, ElementVersion transactionVersion, bool[] prefetched, object syncRoot)
        {
            ElementData = elementData;
            TransactionVersion = transactionVersion;
            Prefetched = prefetched;
            SyncRoot = syncRoot;
        }
    }
}
