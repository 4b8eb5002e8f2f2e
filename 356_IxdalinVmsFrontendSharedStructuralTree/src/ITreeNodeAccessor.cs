using System.Collections;

namespace Ixdalin.Vms.Frontend.Shared.StructuralTree
{
    /// <summary>Reads a tree of the configuration node by node.</summary>
    public interface ITreeNodeAccessor
    {
        /// <summary>Whether the node is a folder (may hold nodes) rather than a leaf (a device).</summary>
        bool CanHaveChildren(object node);
    }

    /// <summary>Reads the logical tree (the user's folders, maps and devices).</summary>
    public interface ILogicalTreeNodeAccessor : ITreeNodeAccessor
    {
        object Root { get; }

        int GetChildrenCount(object node);

        IEnumerable GetChildren(object node);

        object GetParent(object node);

        /// <summary>The node's parent's children, the node among them.</summary>
        IEnumerable GetSiblings(object node);

        /// <summary>The object the node stands for (e.g. the camera of a camera node).</summary>
        object ResolveLinkedObject(object node);
    }
}

namespace Ixdalin.Vms.Frontend.Shared.StructuralTree
{
    /// <summary>The kind of structure a tree shows.</summary>
    public enum StructuralTreeType
    {
        /// <summary>The logical tree (folders, maps, devices).</summary>
        Logical,
        /// <summary>The fire alarm structure.</summary>
        FAS
    }
}
