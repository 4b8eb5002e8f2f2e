/*
 * Owns a StorageManager and keeps a lock-guarded list of element providers, so that disposal tears
 * down the providers first and the storage manager after them. CreateElementProvider builds an
 * ElementProvider bound to this database and to the one shared storage manager.
 * AttachElementProvider and DetachElementProvider add and remove list entries under the same lock
 * that Dispose uses.
 */
using System;
using System.Collections.Generic;
using log4net;

namespace ObjectRepository.Storage
{
    public class Database : IElementProviderFactory, IDisposable
    {
        private readonly StorageManager storageManager;
        /// <summary>
        /// Wraps the storage in a new StorageManager, which this database then owns and disposes.
        /// </summary>
        public Database(IElementStorage storage) : this(new StorageManager(storage))
        {
        }

        private readonly ILog logger = LogManager.GetLogger(typeof(Database));
        private readonly List<IElementProvider> elementProviders = new List<IElementProvider>();
        private readonly object syncRoot = new object();
        private bool disposed = false;

        public Database(StorageManager storageManager)
        {
            if (storageManager == null) throw new ArgumentNullException("storageManager", "storageManager must not be null");
            this.storageManager = storageManager;
        }

        internal void AttachElementProvider(IElementProvider elementProvider)
        {
            lock (syncRoot)
            {
                elementProviders.Add(elementProvider);
                logger.Debug(String.Format("active elementProviders: {0}", elementProviders.Count));
            }
        }

        internal void DetachElementProvider(IElementProvider elementProvider)
        {
            lock (syncRoot)
            {
                elementProviders.Remove(elementProvider);
                logger.Debug(String.Format("active elementProviders: {0}", elementProviders.Count));
            }
        }

        public StorageManager StorageManager
        {
            get { return storageManager; }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                try
                {
                    if (disposing)
                    {
                        lock (syncRoot)
                        {
                            // A snapshot is enumerated so that a provider that calls
                            // DetachElementProvider while being disposed does not change the list
                            // under the enumerator. Monitor locks are re-entrant, so such a call
                            // on the same thread does not block.
                            foreach (IElementProvider elementProvider in elementProviders.ToArray()) elementProvider.Dispose();
                        }

                        storageManager.Dispose();
                    }
                }
                finally
                {
                    // Set in finally so that a throwing provider or manager still leaves the
                    // object marked disposed, and later Dispose calls do nothing.
                    disposed = true;
                }
            }
        }

        #region IElementProviderFactory Members

        public IElementProvider CreateElementProvider()
        {
            // Each call returns a new provider, but all of them share this database's single
            // storage manager.
            return new ElementProvider(this, storageManager);
        }

        #endregion
    }
}
