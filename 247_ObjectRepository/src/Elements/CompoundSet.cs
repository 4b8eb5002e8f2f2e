using System.Collections;

namespace ObjectRepository.Elements
{
    /// <summary>
    /// Several element data joined for one walk: enumerates the elements of each added data in
    /// the order they were added. Null data (a key that gave no result) is left out.
    /// </summary>
    public class CompoundSet : IEnumerable
    {
        private readonly ArrayList sets = new ArrayList();

        public void Add(IElementData elementData)
        {
            if (elementData != null)
                sets.Add(elementData);
        }

        public IEnumerator GetEnumerator()
        {
            ArrayList elements = new ArrayList();
            foreach (IElementData elementData in sets)
                foreach (object element in elementData)
                    elements.Add(element);
            return elements.GetEnumerator();
        }
    }
}
