using System.Collections;

namespace ObjectRepository.Packages.Trees
{
    /// <summary>
    /// A tree node whose children keep their order and can be added and removed through the node.
    /// </summary>
    public interface IOrderedTreeNode : ITreeNode
    {
        IOrderedTreeNode ParentNode { get; }

        ICollection ChildrenNodes { get; }

        bool IsRootNode();

        void AddChildNode(IOrderedTreeNode child);

        void RemoveChildNode(IOrderedTreeNode child);
    }
}
