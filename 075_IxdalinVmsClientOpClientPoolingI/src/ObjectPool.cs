/*
 * Hands out objects of T, creating them through a factory only as needed until capacity have been
 * made, then reusing released ones. Acquire and TryAcquire both lease through TryLeaseObject, and
 * Release moves an object from the leased list back to the free list. CanAcquire, TryLeaseObject
 * and Release share the two lists and the created count under one lock. An object must be released
 * before it can be leased again.
 */
using System;
using System.Collections.Generic;
using Ixdalin.Infrastructure.ArgumentGuard;

namespace Ixdalin.Vms.Client.OpClient.Pooling.Imp
{
    /// <summary>
    /// Represents a thread safe object pool.
    /// </summary>
    /// <typeparam name="T">The type of the object to pool</typeparam>
    internal class ObjectPool<T> : IObjectPool<T> where T : new()
    {
        /// <summary>
        /// Reused objects are taken from index 0 of the free list, and Release appends, so the
        /// longest-free object is handed out first.
        /// </summary>
        private const int Position = 0;
        private readonly int capacity;
        private readonly IPoolableObjectFactory<T> factory;
        private readonly List<T> freeObjects;
        private readonly List<T> leasedObjects;
        private readonly object synchObject = new object();
        /// <summary>
        /// Counts objects made by the factory; it is never decremented, so it caps how many objects
        /// the pool ever creates.
        /// </summary>
        private int initializedResources;

        /// <summary>
        /// Initializes a new instance of the ObjectPool class.
        /// </summary>
        /// <param name="capacity">The maximum number of objects to pool</param>
        /// <param name="factory">The factory used to create new objects</param>
        public ObjectPool(int capacity, IPoolableObjectFactory<T> factory)
        {
            this.capacity = capacity;
            this.factory = factory;
            leasedObjects = new List<T>(capacity);
            freeObjects = new List<T>(capacity);
        }

        /// <summary>
        /// Initializes a new instance of the ObjectPool class.
        /// </summary>
        /// <param name="capacity">The maximum number of objects to pool</param>
        public ObjectPool(int capacity)
            : this(capacity, new DefaultObjectFactory())
        {
        }

        bool IObjectPool<T>.CanAcquire
        {
            get
            {
                lock (this.synchObject)
                {
                    // With capacity 3 and 2 objects leased, 3 - 2 = 1 > 0, so another lease is
                    // possible.
                    return (capacity - leasedObjects.Count) > 0;
                }
            }
        }

        T IObjectPool<T>.Acquire()
        {
            T leasedObject;

            if (!TryLeaseObject(out leasedObject))
            {
                throw new InvalidOperationException("No objects are available, because the capacity limit of the ObjectPool is reached.");
            }

            return leasedObject;
        }

        bool IObjectPool<T>.TryAcquire(out T objectToLease)
        {
            return TryLeaseObject(out objectToLease);
        }

        bool IObjectPool<T>.Release(T objectToRelease)
        {
            ArgumentGuard.VerifyNullObject(objectToRelease, nameof(objectToRelease));

            lock (synchObject)
            {
                // Only an object currently leased from this pool is accepted, so releasing it
                // twice returns false the second time instead of adding a duplicate to the free
                // list.
                if (initializedResources > 0 && leasedObjects.Count > 0 && leasedObjects.Contains(objectToRelease))
                {
                    leasedObjects.Remove(objectToRelease);
                    freeObjects.Add(objectToRelease);

                    return true;
                }

                return false;
            }
        }

        protected bool TryLeaseObject(out T objectToLease)
        {
            objectToLease = default(T);

            lock (synchObject)
            {
                // With capacity 2 and no releases, the first two leases create objects and the
                // third falls through both branches and fails.
                if (freeObjects.Count == 0 && initializedResources < capacity)
                {
                    T leasedObject = factory.Create();

                    initializedResources++;

                    leasedObjects.Add(leasedObject);
                    objectToLease = leasedObject;

                    return true;
                }

                if (freeObjects.Count > 0)
                {
                    T leasedObject = freeObjects[Position];
                    freeObjects.RemoveAt(Position);

                    leasedObjects.Add(leasedObject);
                    objectToLease = leasedObject;

                    return true;
                }
            }

            // Reached when nothing is free and capacity objects already exist; objectToLease stays
            // default(T).
            return false;
        }

        private class DefaultObjectFactory : IPoolableObjectFactory<T>
        {
            public T Create()
            {
                return new T();
            }
        }
    }
}
