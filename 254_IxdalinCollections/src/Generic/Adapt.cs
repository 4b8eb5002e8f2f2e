using System;
using System.Collections;
using System.Collections.Generic;

namespace Ixdalin.Collections.Generic
{
    /// <summary>
    /// Adapters over sequences. Filter, Transform, Generic and Covariant are lazy views: they
    /// enumerate the source each time they are enumerated. ReadOnly wraps the source without
    /// copying it.
    /// </summary>
    public static class Adapt
    {
        public static IReadOnlyCollection<T> ReadOnly<T>(this IEnumerable<T> source)
        {
            return new ReadOnlyAdapter<T>(source);
        }

        /// <summary>
        /// Read-only view of an untyped sequence; its elements are cast to T when read.
        /// </summary>
        public static IReadOnlyCollection<T> ReadOnly<T>(IEnumerable source)
        {
            return new ReadOnlyAdapter<T>(Generic<T>(source));
        }

        /// <summary>
        /// The elements of an untyped sequence, each cast to T.
        /// </summary>
        public static IEnumerable<T> Generic<T>(this IEnumerable source)
        {
            foreach (object item in source)
            {
                yield return (T)item;
            }
        }

        public static IEnumerable<T> Filter<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            foreach (T item in source)
            {
                if (predicate(item))
                {
                    yield return item;
                }
            }
        }

        public static IEnumerable<TOut> Transform<TIn, TOut>(this IEnumerable<TIn> source, Func<TIn, TOut> transform)
        {
            foreach (TIn item in source)
            {
                yield return transform(item);
            }
        }

        /// <summary>
        /// Views a sequence of a derived type as a sequence of one of its base types.
        /// </summary>
        public static IEnumerable<TBase> Covariant<TDerived, TBase>(this IEnumerable<TDerived> source) where TDerived : TBase
        {
            foreach (TDerived item in source)
            {
                yield return item;
            }
        }

        private sealed class ReadOnlyAdapter<T> : IReadOnlyCollection<T>
        {
            private readonly IEnumerable<T> source;

            public ReadOnlyAdapter(IEnumerable<T> source)
            {
                this.source = source;
            }

            public bool IsEmpty
            {
                get
                {
                    using (IEnumerator<T> e = source.GetEnumerator())
                    {
                        return !e.MoveNext();
                    }
                }
            }

            public T First()
            {
                using (IEnumerator<T> e = source.GetEnumerator())
                {
                    if (!e.MoveNext())
                    {
                        throw new InvalidOperationException("The collection is empty.");
                    }
                    return e.Current;
                }
            }

            public bool Contains(T item)
            {
                // A collection (e.g. a Hashset) answers with its own lookup.
                ICollection<T> collection = source as ICollection<T>;
                if (collection != null)
                {
                    return collection.Contains(item);
                }
                EqualityComparer<T> comparer = EqualityComparer<T>.Default;
                foreach (T element in source)
                {
                    if (comparer.Equals(element, item))
                    {
                        return true;
                    }
                }
                return false;
            }

            public IEnumerator<T> GetEnumerator()
            {
                return source.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }
    }
}
