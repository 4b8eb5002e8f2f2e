using System.Reflection.Emit;
using System.Runtime.Serialization.Formatters.Binary;
using ObjectRepository.Elements;

namespace ObjectRepository
{
    /// <exclude />
    public interface ISortExtent : IExtent
    {
        /// <exclude />
        new ISortEnumerator GetEnumerator();

        /// <exclude />
        ISortEnumerator FindFirst(params object[] key);

    }

   
}
