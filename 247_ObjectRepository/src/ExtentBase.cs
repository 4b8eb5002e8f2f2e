/*
 * Provides chainable query views over a set of data objects. Every view keeps the extent it was
 * built from as its master, and Prefetch, Filter and Sort each return a new view that wraps the
 * current one. Enumeration is delegated to the master's enumerator with this view's prefetch count
 * applied. The collection helpers (ToArray, Count, CopyTo, GetFirst, Exists) all work by walking
 * that enumerator.
 */
using System;
using System.Collections;
using ObjectRepository.TypeSystem;
using ObjectRepository.Elements;
using ObjectRepository.Types;

namespace ObjectRepository
{
    /// <summary>
    /// Base for implementing the IExtent interface. It features list, filter and sort capabilities.
    /// </summary>
    public class ExtentBase:IExtent
    {
        protected ObjectBroker broker;
        protected IExtent masterExtent;
        protected Type extentType;
        protected int prefetch = 0;

        public ExtentBase(ObjectBroker broker,Type extentType,IExtent masterExtent)
        {
            this.broker = broker;
            this.extentType = extentType;
            this.masterExtent = masterExtent;
        }


        #region IExtent members
        /// <summary>
        /// Negative counts are clamped to 0. The extent itself is not changed; a new view wrapping
        /// it carries the value, so extent.Prefetch(10) yields a view whose enumerator gets
        /// Prefetch set to 10.
        /// </summary>
        public virtual IExtent Prefetch(int n)
        {
            if(n < 0) n = 0;
            ExtentBase newExtent = new ExtentBase(broker,extentType,this);
            newExtent.prefetch = n;
            return newExtent;
        }

        public object[] ToArray()
        {
            return ToArray(typeof(object));
        }

        public object[] ToArray(Type arrayType)
        {
          ArrayList extentList = new ArrayList();
          foreach(object dataObject in this)
            extentList.Add(dataObject);
          // ArrayList.ToArray builds an array of arrayType, so every item must be assignable to
          // it; the result is then viewed as object[].
          return extentList.ToArray(arrayType) as object[];
        }

        public T[] ToArray<T>()
          where T : DataObject
        {
          return (T[]) ToArray(typeof(T));
        }

        /// <summary>
        /// Sets Prefetch on the master's enumerator before handing it out. Without a master the
        /// result is null.
        /// </summary>
        public virtual IEnumerator GetEnumerator()
        {
			
            if(masterExtent != null)
            {
                IExtentEnumerator enumerator = masterExtent.GetEnumerator() as IExtentEnumerator;
                enumerator.Prefetch = prefetch;
                return enumerator;
            }
            else
                return null;
        }

        /// <summary>
        /// Exists and GetFirst advance a fresh enumerator only once, so they stop after the first
        /// object.
        /// </summary>
        public virtual bool Exists()
        {
            return GetEnumerator().MoveNext();
        }

        public DataObject GetFirst()
        {
            IEnumerator it = GetEnumerator();
            if(it.MoveNext())
                return it.Current as DataObject;
            return null;
        }

        public T GetFirst<T>() where T : DataObject
        {
            return (T) GetFirst();
        }

        public IExtent Filter(string filterExpression,params object[] filterValues)
        {
            if(filterValues == null)
                throw new RepositoryException("filter values are not allowed to be null!");
            return new FilterExtent(broker,this,extentType,filterExpression,filterValues);
        }

        public IExtent Sort(string sortExpression)
        {
            return new SortExtent(broker,this,extentType,sortExpression);
        }

        #endregion IExtent members

        
        #region IDisposable members
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
        #endregion IDisposable members

        #region collection members

        public bool IsSynchronized
        {
            get { return false; }
        }

        /// <summary>
        /// Count is not cached; each read enumerates the whole extent again, rerunning any filter
        /// or sort.
        /// </summary>
        public int Count
        {
            get
            {
                IEnumerator enumerator = GetEnumerator();
                int count = 0;
                while(enumerator.MoveNext())
                    count++;
                return count;
            }
        }
    
        /// <summary>
        /// Objects are written from index onward in enumeration order, so the array needs room for
        /// Count of them.
        /// </summary>
        public void CopyTo(Array array,int index)
        {
            foreach(DataObject dataObject in this)
                array.SetValue(dataObject,index++);
        }

        /// <summary>
        /// The broker serves as the lock object, so all extents of one broker share it.
        /// </summary>
        public object SyncRoot
        {
            get { return broker; }
        }
        #endregion collection members
    }
}
