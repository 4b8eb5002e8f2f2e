/*
 * Defines a persisted tree node that stores its parent, linked object, display name, children and
 * criteria through the DataObject indexer. Each indexer key is the reflected accessor currently
 * running. A transient parent, when set, hides the stored parent and blocks writes to it. Children
 * are exposed as a ValueCollection built over the stored value each time. The IOrderedTreeNode and
 * ITreeNode members give generic ordering code the same parent and children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using ObjectRepository.Attributes;
using ObjectRepository.Packages.Core;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Trees
{
    [DataClass(typeof(TreePackage), SecurityCheck = Secured.Properties)]
    public class LogicalTreeNode : DataObject, IOrderedTreeNode, INamedObject, Composite
    {
        /// <summary>
        /// In-memory parent that is not stored; once set, it overrides the persisted Parent.
        /// </summary>
        private LogicalTreeNode transientParent;

        public LogicalTreeNode(object anyObject)
        {
            DataObject dataObject = anyObject as DataObject;
            // Anything that is not a DataObject, null included, is replaced by a new
            // structure-node data object, so LinkedObject is never null after construction.
            LinkedObject = dataObject ?? new LogicalTreeStructureNodeDataObject();
        }

        public LogicalTreeNode()
        {
            LinkedObject = new LogicalTreeStructureNodeDataObject();
        }

        [DataMember(Binding.Aggregate)]
        public virtual LogicalTreeNode Parent
        {
            // Returns the transient parent if there is one; otherwise reads the stored value keyed
            // by this getter's MethodInfo.
            get => transientParent ??
                   (LogicalTreeNode)(DataObject)this[MethodInfo.GetCurrentMethod()];
            set
            {
                // While a transient parent is set, assignments are silently ignored, so the stored
                // parent stays unchanged.
                if (transientParent == null)
                    this[MethodInfo.GetCurrentMethod()] = value;
            }
        }

        public void SetTransientParent(LogicalTreeNode transientParent)
        {
            this.transientParent = transientParent;
        }

        object Composite.Owner
        {
            get => Parent;
            set => Parent = (LogicalTreeNode)value;
        }

        /// <summary>
        /// Builds the node id from this object's repository id, not from the linked object.
        /// </summary>
        public Guid NodeId => new Guid(GetObjectId(this).Guid);

        [DataMember(typeof(DataObject), Binding.Dependency)]
        [NotNull]
        public object LinkedObject
        {
            get => (DataObject)this[MethodInfo.GetCurrentMethod()];
            // The value is cast with "as", so a non-DataObject is stored as null.
            set => this[MethodInfo.GetCurrentMethod()] = value as DataObject;
        }

        public override string ToString()
        {
            return $"{GetType().Name}, {DisplayName}, Id: {(Guid)GetObjectId(this)}, LinkedId: {(Guid)GetObjectId(LinkedObject as DataObject)}";
        }

        [DataMember(typeof(LogicalTreeNode), Binding.Composite)]
        [Child]
        public virtual ValueCollection<LogicalTreeNode> Children =>
            new ValueCollection<LogicalTreeNode>(this[MethodInfo.GetCurrentMethod()], this);

        [DataMember]
        public string DisplayName
        {
            // A named linked object supplies the name; otherwise the stored string is used, with
            // null read as an empty string.
            get => LinkedObject is INamedObject namedObject
                ? namedObject.DisplayName
                : (string)this[MethodInfo.GetCurrentMethod()] ?? string.Empty;
            set
            {
                // Writes go to the linked named object when there is one, so in that case nothing
                // is stored on the node itself.
                if (LinkedObject is INamedObject namedObject)
                {
                    namedObject.DisplayName = value;
                    return;
                }

                this[MethodInfo.GetCurrentMethod()] = value;
            }
        }

        public LogicalTreeNode AddChild(DataObject o)
        {
            // Parent is assigned before the child is added, so the stored link is in place when
            // the collection changes.
            LogicalTreeNode node = new LogicalTreeNode(o) { Parent = this };
            Children.Add(node);
            return node;
        }

        #region Structure Compatibility

        ITreeNode ITreeNode.Parent => Parent;

        ICollection ITreeNode.Children => Children;

        #endregion

        #region IOrderedTreeNode implementation

        [DataMember]
        public int Criteria
        {
            get => (int)this[MethodInfo.GetCurrentMethod()];
            set => this[MethodInfo.GetCurrentMethod()] = value;
        }

        ICollection IOrderedTreeNode.ChildrenNodes => Children;

        IOrderedTreeNode IOrderedTreeNode.ParentNode => Parent;

        bool IOrderedTreeNode.IsRootNode()
        {
            // True only for LogicalTreeNodeRoot and its subclasses; MultisiteLogicalTreeNodeRoot
            // derives from LogicalTreeNode directly, so it is not counted as a root.
            return this is LogicalTreeNodeRoot;
        }

        void IOrderedTreeNode.AddChildNode(IOrderedTreeNode child)
        {
            // Unlike AddChild, this does not set the child's Parent.
            Children.Add((LogicalTreeNode)child);
        }

        void IOrderedTreeNode.RemoveChildNode(IOrderedTreeNode child)
        {
            Children.Remove((LogicalTreeNode)child);
        }
        #endregion
    }
}
