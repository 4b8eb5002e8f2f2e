using System.Collections.Generic;

namespace Ixdalin.Collections.Generic
{
    /// <summary>
    /// A set without duplicates and without order.
    /// </summary>
    public class Hashset<T> : HashSet<T>
    {
        public Hashset()
        {
        }

        public Hashset(IEnumerable<T> items) : base(items)
        {
        }
    }
}
