using System.Collections;

namespace ObjectRepository.Packages.Trees
{
    /// <summary>
    /// A node of a configuration tree: the object it shows, its parent and its children.
    /// </summary>
    public interface ITreeNode
    {
        object LinkedObject { get; }

        ITreeNode Parent { get; }

        ICollection Children { get; }
    }
}
