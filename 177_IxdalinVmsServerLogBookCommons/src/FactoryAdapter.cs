/*
 * Adapts a delegate to the factory interfaces. Each Create call runs the delegate and also stores
 * the result in LastCreated.
 */
using System;
using Ixdalin.Collections.Functionals.Lambda;

namespace Ixdalin.Vms.Server.LogBook.Commons
{
    public class FactoryAdapter<T> : IFactory<T>
    {
        private readonly Producer<T> create;
        private T lastCreated;

        public FactoryAdapter(Producer<T> create)
        {
            this.create = create;
        }

        /// <summary>
        /// Holds default(T) until the first Create call. Afterwards it returns the result of the
        /// most recent call.
        /// </summary>
        public T LastCreated
        {
            get { return lastCreated; }
        }

        #region IFactory<T> Members

        /// <summary>
        /// The delegate runs on every call, so nothing is cached between calls apart from
        /// LastCreated.
        /// </summary>
        T IFactory<T>.Create()
        {
            lastCreated = create();
            return lastCreated;
        }

        #endregion
    }    public class FactoryAdapter<T, P> : IFactory<T, P>
    {
        private readonly Converter<P, T> create;
        private T lastCreated;

        public FactoryAdapter(Converter<P, T> create)
        {
            this.create = create;
        }

        public T LastCreated
        {
            get { return lastCreated; }
        }

        #region IFactory<T,P> Members

        /// <summary>
        /// Passes the argument to the converter and remembers the result in LastCreated.
        /// </summary>
        T IFactory<T, P>.Create(P param)
        {
            lastCreated = create(param);
            return lastCreated;
        }

        #endregion
    }
}
