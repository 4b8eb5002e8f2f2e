using System;
using System.Collections;
using ObjectRepository.Types;

namespace ObjectRepository.Elements
{
    /// <summary>
    /// Base of loaded element data: the set key it was read for, the content version and
    /// transaction it belongs to, the version span it stays valid for, and whether it may be
    /// written. Changes of contained elements are reported through NotifyModification.
    /// </summary>
    public abstract class ElementData : IElementData
    {
        private ISetKey setKey;
        private int contentVersion;
        private ITransaction transaction;
        private object syncRoot;
        private bool readOnly;
        private bool modified;
        private bool disposed;
        private ElementVersion lowerVersionMargin;
        private ElementVersion upperVersionMargin;

        /// <summary>
        /// readModifyOnly creates the data read-only: its elements can then only be changed by the
        /// Set/Import/Append members that storages and simulations use, not through Add,
        /// AssignValues or Delete, until MakeWriteable.
        /// </summary>
        protected ElementData(ISetKey setKey, bool readModifyOnly, ElementVersion lowerVersionMargin, ElementVersion upperVersionMargin, object syncRoot)
        {
            this.setKey = setKey;
            this.readOnly = readModifyOnly;
            this.lowerVersionMargin = lowerVersionMargin;
            this.upperVersionMargin = upperVersionMargin;
            this.syncRoot = syncRoot ?? new object();
        }

        public ISetKey SetKey
        {
            get { return setKey; }
            set { setKey = value; }
        }

        public int ContentVersion
        {
            get { return contentVersion; }
            set { contentVersion = value; }
        }

        public ITransaction Transaction
        {
            get { return transaction; }
            set { transaction = value; }
        }

        public abstract object Data { get; }

        public abstract int Size { get; }

        public abstract int Count { get; }

        /// <summary>Read-only when so marked, or when its transaction works on an older version.</summary>
        public bool IsReadOnly
        {
            get { return readOnly || (transaction != null && !transaction.IsWriteable); }
        }

        public bool IsModified
        {
            get { return modified; }
        }

        public bool IsDisposed
        {
            get { return disposed; }
        }

        public void MakeReadOnly()
        {
            readOnly = true;
        }

        public void MakeWriteable()
        {
            readOnly = false;
        }

        public void SetModified()
        {
            modified = true;
        }

        public void AcceptChanges()
        {
            modified = false;
        }

        /// <summary>
        /// For data read from storage: the span from the version of the stored change it shows
        /// (lower) up to the last version it is known to be current at (upper).
        /// </summary>
        public ElementVersion LowerVersionMargin
        {
            get { return lowerVersionMargin; }
        }

        public ElementVersion UpperVersionMargin
        {
            get { return upperVersionMargin; }
        }

        /// <summary>The data was read at transactionVersion, so it is current up to there.</summary>
        public void UpgradeVersionMarginsAfterRead(ElementVersion transactionVersion)
        {
            if (upperVersionMargin == ElementVersion.Invalid || upperVersionMargin < transactionVersion)
                upperVersionMargin = transactionVersion;
            if (lowerVersionMargin == ElementVersion.Invalid)
                lowerVersionMargin = transactionVersion;
        }

        /// <summary>A change was written under transactionVersion: the data shows that version from now on.</summary>
        public void UpgradeVersionMarginsAfterWrite(ElementVersion transactionVersion)
        {
            lowerVersionMargin = transactionVersion;
            upperVersionMargin = transactionVersion;
        }

        protected void CopyStateTo(ElementData clone)
        {
            clone.readOnly = readOnly;
            clone.modified = modified;
            clone.lowerVersionMargin = lowerVersionMargin;
            clone.upperVersionMargin = upperVersionMargin;
        }

        protected void SetState(bool readOnly, bool modified, int contentVersion)
        {
            this.readOnly = readOnly;
            this.modified = modified;
            this.contentVersion = contentVersion;
        }

        internal void CheckWriteable()
        {
            if (disposed)
                throw new RepositoryException("element data is disposed!");
            if (IsReadOnly)
                throw new RepositoryException("element data is read only!");
        }

        /// <summary>
        /// Marks the data modified and hands the change to its transaction, which validates it
        /// (and may throw) before anything is changed.
        /// </summary>
        public void NotifyModification(Element element, byte[] newContent, ObjectId newRefId)
        {
            ObjectRepository.Transaction owner = transaction as ObjectRepository.Transaction;
            if (owner != null)
                owner.NotifyModification(element, newContent, newRefId);
            modified = true;
        }

        protected void MarkModified()
        {
            modified = true;
        }

        public abstract object Clone();

        public abstract IEnumerator GetEnumerator();

        public abstract void CopyTo(Array array, int index);

        public object SyncRoot
        {
            get { return syncRoot; }
            set { syncRoot = value; }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>Disposed data keeps its elements for readers that still hold it, but is no longer writeable.</summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                disposed = true;
                transaction = null;
            }
        }
    }
}
