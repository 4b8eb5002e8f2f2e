using System.Collections;
using ObjectRepository;
using ObjectRepository.Packages.Trees;

namespace Ixdalin.Vms.Frontend.Shared.StructuralTree
{
    /// <summary>
    /// The configuration's logical tree (wired as "LogicalTreeNodeAccessor"): its root node, the folders that hold nodes,
    /// each node's children, parent and siblings, and the device or object a node stands for.
    /// </summary>
    public class LogicalTreeNodeAccessor : ILogicalTreeNodeAccessor
    {
        private readonly IObjectBroker broker;

        public LogicalTreeNodeAccessor(IObjectBroker broker)
        {
            this.broker = broker;
        }

        public object Root => broker[typeof(LogicalTreeNodeRoot)].GetFirst<LogicalTreeNodeRoot>();

        public bool CanHaveChildren(object node) => node is LogicalTreeNodeRoot || ((LogicalTreeNode)node).LinkedObject is LogicalTreeStructureNodeDataObject;

        public int GetChildrenCount(object node) => ((LogicalTreeNode)node).Children.Count;

        public IEnumerable GetChildren(object node) => ((LogicalTreeNode)node).Children;

        public object GetParent(object node) => ((LogicalTreeNode)node).Parent;

        public IEnumerable GetSiblings(object node) => ((LogicalTreeNode)node).Parent?.Children ?? (IEnumerable)new[] { node };

        public object ResolveLinkedObject(object node) => ((LogicalTreeNode)node).LinkedObject;
    }
}
