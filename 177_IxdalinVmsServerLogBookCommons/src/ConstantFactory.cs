/*
 * Factories that return the single item given to their constructor on every Create call. The
 * two-parameter variant ignores its argument.
 */
using Ixdalin.Collections.Functionals.Lambda;

namespace Ixdalin.Vms.Server.LogBook.Commons
{
    public class ConstantFactory<T> : IFactory<T>
    {
        private readonly T item;

        public ConstantFactory(T item)
        {
            this.item = item;
        }


        #region IFactory<T> Members

        /// <summary>
        /// Implemented explicitly, so Create is reachable only through IFactory&lt;T&gt;. Every
        /// call returns the same instance.
        /// </summary>
        T IFactory<T>.Create()
        {
            return item;
        }

        #endregion
    }    public class ConstantFactory<T, P> : 
        IFactory<T, P>
    {
        private readonly T item;

        public ConstantFactory(T item)
        {
            this.item = item;
        }


        #region IFactory<T,P> Members

        /// <summary>
        /// The parameter is ignored.
        /// </summary>
        T IFactory<T, P>.Create(P param)
        {
            return item;
        }

        #endregion
    }
}
