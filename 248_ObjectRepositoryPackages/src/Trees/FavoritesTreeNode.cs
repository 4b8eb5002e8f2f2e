/*
 * Models one node of the favourites tree as a plain in-memory object that points at some other
 * object. Setting LinkedObject also works out linkedInstanceId from the kind of object given, so
 * the node keeps an id even for objects that are not data objects. Children are held in a list of
 * FavoritesTreeNode, and Parent points back up the tree. The IOrderedTreeNode and ITreeNode
 * members hand the same parent and children to generic tree code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixdalin.Utilities;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using ObjectRepository.Attributes;
using ObjectRepository.Packages.Core;

namespace ObjectRepository.Packages.Trees
{
    public class FavoritesTreeNode : IOrderedTreeNode
    {
        private Guid nodeId;

        /// <summary>
        /// Name that takes priority over the linked object's own name in GetDisplayName.
        /// </summary>
        private string internalDisplayName;

        private FavoritesTreeNode parent;

        private object linkedObject;

        private InstanceId linkedInstanceId;

        private int criteria;

        /// <summary>
        /// The list is typed as the non-generic IList, but it is a List of FavoritesTreeNode, so
        /// adding any other type through it throws ArgumentException.
        /// </summary>
        private IList children = new List<FavoritesTreeNode>();

        /// <summary>
        /// Creates a new instance of the favorites tree node.
        /// </summary>
        /// <param name="anyObject">Instance of any object.</param>
        public FavoritesTreeNode(object anyObject)
        {
            LinkedObject = anyObject;
            nodeId = Guid.NewGuid();
        }

        public FavoritesTreeNode(object anyObject, Guid nodeId)
        {
            LinkedObject = anyObject;
            this.nodeId = nodeId;
        }

        /// <summary>
        /// With no argument the node links to a fresh StructureNode, so LinkedInstanceId becomes
        /// that node's new Id paired with Guid.Empty.
        /// </summary>
        public FavoritesTreeNode()
            : this(new StructureNode())
        {
            // empty
        }

        #region DataClass

        public string InternalDisplayName
        {
            get => internalDisplayName;
            set => internalDisplayName = value;
        }

        public FavoritesTreeNode Parent
        {
            get => parent;
            set => parent = value;
        }

        public object LinkedObject
        {
            get => linkedObject;
            set
            {
                // The id is chosen by type, checked in this order: a DataObject gives its object
                // id plus its ServerId, a placeholder gives its stored Id, a StructureNode gives
                // its Id with an empty server id, and anything else, null included, gives two
                // empty Guids.
                DataObject obj = value as DataObject;
                if (obj != null)
                {
                    linkedInstanceId = new InstanceId((Guid)DataObject.GetObjectId(obj), obj.ServerId);
                }
                else
                {
                    TreeNodeLinkedObjectPlaceholder linkedObjectPlaceholder =
                        value as TreeNodeLinkedObjectPlaceholder;
                    if (linkedObjectPlaceholder != null)
                    {
                        linkedInstanceId = linkedObjectPlaceholder.Id;
                    }
                    else
                    {
                        StructureNode node = value as StructureNode;
                        linkedInstanceId = node != null
                            ? new InstanceId(node.Id, Guid.Empty)
                            : new InstanceId(Guid.Empty, Guid.Empty);
                    }
                }

                linkedObject = value;
            }
        }

        public Guid NodeId
        {
            get => nodeId;
            set => nodeId = value;
        }

        public InstanceId LinkedInstanceId
        {
            get => linkedInstanceId;
            set => linkedInstanceId = value;
        }

        /// <summary>
        /// Returns the list itself, so callers that add or remove through it change the tree
        /// directly.
        /// </summary>
        [Child]
        public IList Children => children;

        public FavoritesTreeNode AddChild(object o)
        {
            FavoritesTreeNode node = new FavoritesTreeNode(o);
            // Parent is set before the node is added, so the new child points back to this node as
            // soon as it is in the list.
            node.Parent = this;
            children.Add(node);

            return node;
        }

        private DataObject GetLinkedObject()
        {
            return linkedObject as DataObject;
        }

        /// <summary>
        /// The name is looked up in order: a non-empty internal name, then the linked object if it
        /// is an INamedObject. If neither applies, a linked DataObject gives an empty string and
        /// any other object gives null. For example, a node that links to a StructureNode named
        /// "Cams" and has no internal name returns "Cams".
        /// </summary>
        public string GetDisplayName()
        {
            if (!string.IsNullOrEmpty(internalDisplayName))
            {
                return internalDisplayName;
            }

            if (LinkedObject is INamedObject)
            {
                return (LinkedObject as INamedObject).DisplayName;
            }

            DataObject dataObject = GetLinkedObject();
            if (dataObject == null)
            {
                return null;
            }

            INamedObject namedObject = dataObject as INamedObject;
            return namedObject != null ? namedObject.DisplayName : string.Empty;
        }
        #endregion
        #region Composite implementation

        public object Owner
        {
            get => Parent;
            // Casting with "as" means that any value that is not a FavoritesTreeNode sets Parent
            // to null.
            set => Parent = value as FavoritesTreeNode;
        }
        #endregion

        #region Structure Compatibility

        ITreeNode ITreeNode.Parent => Parent;

        ICollection ITreeNode.Children => Children;

        #endregion
        #region IOrderedTreeNode implementation
        /// <summary>
        /// Stored integer used by IOrderedTreeNode callers, with no range check here.
        /// </summary>
        public int Criteria
        {
            get => criteria;
            set => criteria = value;
        }

        ICollection IOrderedTreeNode.ChildrenNodes => Children;

        IOrderedTreeNode IOrderedTreeNode.ParentNode => Parent;

        bool IOrderedTreeNode.IsRootNode()
        {
            // Only nodes whose runtime type is FavoritesTreeRoot or derives from it count as
            // roots.
            return this is FavoritesTreeRoot;
        }

        /// <summary>
        /// The cast throws InvalidCastException for any other IOrderedTreeNode. The parent link is
        /// set before the child is added, as AddChild does.
        /// </summary>
        void IOrderedTreeNode.AddChildNode(IOrderedTreeNode child)
        {
            ((FavoritesTreeNode)child).Parent = this;
            Children.Add((FavoritesTreeNode)child);
        }

        void IOrderedTreeNode.RemoveChildNode(IOrderedTreeNode child)
        {
            // Only removes the child from this node's list.
            Children.Remove((FavoritesTreeNode)child);
        }

        #endregion
    }
}
