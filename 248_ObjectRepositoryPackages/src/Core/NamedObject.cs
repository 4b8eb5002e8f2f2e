/*
 * Sorts objects by DisplayName with an invariant-culture comparison, placing anything that is not
 * a NamedObject, null included, before named objects. The generic comparer passes each call to one
 * shared non-generic instance, so typed and untyped lists sort the same way.
 */
namespace ObjectRepository.Packages.Core
{
    using System.Collections;

    public class NamedObjectComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            if (ReferenceEquals(x, y))
            {
                return 0;
            }
            if (x as NamedObject == null)
            {
                // Two values that are both not NamedObject, such as null and a plain string, count
                // as equal; a non-named x against a named y sorts first.
                return y as NamedObject == null ? 0 : -1;
            }
            if (y as NamedObject == null)
            {
                return 1;
            }
            return Comparer.DefaultInvariant.Compare(((NamedObject) x).DisplayName, ((NamedObject) y).DisplayName);
        }
    }

    /// <summary>
    /// The same order as NamedObjectComparer, for typed lists.
    /// </summary>
    public class NamedObjectComparer<T> : System.Collections.Generic.IComparer<T>
    {
        private readonly NamedObjectComparer comparer = new NamedObjectComparer();

        public int Compare(T x, T y)
        {
            return comparer.Compare(x, y);
        }
    }

    public interface NamedObject
    {
        string DisplayName { get; set; }
    }
}
