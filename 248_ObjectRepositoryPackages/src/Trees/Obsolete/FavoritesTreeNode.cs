namespace ObjectRepository.Packages.Trees.Obsolete
{
    using System;
    using System.Reflection;

    using Ixdalin.Vms.Shared.Infrastructure.Services;

    using ObjectRepository.Attributes;
    using ObjectRepository.Packages.Core;
    using ObjectRepository.Packages.Resources;
    using ObjectRepository.TypeSystem;

    /// <summary>
    /// Tree node for FavoritesTree.
    /// </summary>
    [DataClass(typeof(TreePackage))]
    internal class FavoritesTreeNode : DataObject, IOrderedTreeNode, ITreeNode, Composite, OrderBy
    {
        /// <summary>
        /// Setting LinkedObject also sets LinkedId. A null object gives Guid.Empty.
        /// </summary>
        public FavoritesTreeNode(DataObject dataObject)
        {
            this.LinkedObject = dataObject;
        }

        public FavoritesTreeNode()
            : this(new FavoritesStructureNodeDataObject())
        {
        }


        /// <summary>
        /// Gets or sets the display name of this instance that is stored in the data base.
        /// </summary>
        [DataMember]
        public string InternalDisplayName
        {
            get
            {
                return (string) this[MethodBase.GetCurrentMethod()];
            }

            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        /// <summary>
        /// Gets or sets the parent.
        /// </summary>
        [DataMember(Binding.Aggregate)]
        public FavoritesTreeNode Parent
        {
            // The double cast first turns the stored value into DataObject and then into
            // FavoritesTreeNode. A node of the wrong type throws InvalidCastException.
            get { return (FavoritesTreeNode)(DataObject)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets or sets the linked object.
        /// </summary>
        [DataMember]
        public DataObject LinkedObject
        {
            get { return (DataObject)this[MethodBase.GetCurrentMethod()]; }
            set
            {
                if (value != null)
                {
                    // The setter assumes GetObjectId returns a boxed Guid, otherwise the unboxing
                    // throws.
                    LinkedId = (Guid)GetObjectId(value);
                }
                else
                {
                    LinkedId = Guid.Empty;
                }

                // LinkedId is written before LinkedObject, so both always change together.
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        /// <summary>
        /// Gets or sets the linked id.
        /// </summary>
        [DataMember]
        public Guid LinkedId
        {
            get { return (Guid)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets the children.
        /// </summary>
        /// <value>The children, referenced with relations.</value>
        [Child]
        [DataMember(typeof(FavoritesTreeNode), Binding.Composite)]
        public ValueCollection<FavoritesTreeNode> Children
        {
            get
            {
                // A new wrapper is returned on each call over the stored relation value. Changes
                // go to the relation and not to a copy.
                return new ValueCollection<FavoritesTreeNode>(
                    this[MethodBase.GetCurrentMethod()],
                    this);
            }
        }

        /// <summary>
        /// Adds the given <paramref name="o"/> as a child of this object.
        /// The child is added with a relation.
        /// </summary>
        /// <param name="o">The <see cref="CoreDataObject"/> to add.</param>
        /// <returns>The newly added FavoritesTreeNode.</returns>
        public FavoritesTreeNode AddChild(CoreDataObject o)
        {
            FavoritesTreeNode node = new FavoritesTreeNode(o);
            // Parent is set before the node is added to Children, so the relation holds from both
            // sides.
            node.Parent = this;
            this.Children.Add(node);

            return node;
        }

        /// <summary>
        /// Gets the linked object or fetches it from the server.
        /// </summary>
        /// <param name="broker">The object broker.</param>
        /// <returns>Return the linked object.</returns>
        public DataObject GetLinkedObject(ObjectBroker broker)
        {
            DataObject linkedObject = LinkedObject;
            // LinkedId is only used as a broker lookup when LinkedObject is null.
            if (null == LinkedObject)
            {
                linkedObject = broker.GetObjectById(LinkedId);
            }

            return linkedObject;
        }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        /// <param name="broker">The object broker.</param>
        /// <returns>Return the display name.</returns>
        public string GetDisplayName(ObjectBroker broker)
        {
            // A stored non-empty name takes priority over the linked object's name.
            if (InternalDisplayName != null && InternalDisplayName != string.Empty)
            {
                return InternalDisplayName;
            }
            else
            {
                DataObject obj = GetLinkedObject(broker);

                if (null == obj)
                {
                    // Null means no linked object was found. An empty string means an object was
                    // found but it has no name.
                    return null;
                }

                INamedObject namedObject = obj as INamedObject;

                if (null == namedObject)
                {
                    return string.Empty;
                }

                return namedObject.DisplayName;
            }
        }

        /// <summary>
        /// Gets or sets the owner.
        /// </summary>
        /// <value>The owner.</value>
        public object Owner
        {
            get { return this.Parent; }
            // An owner that is not a FavoritesTreeNode is stored as a null Parent.
            set { this.Parent = value as FavoritesTreeNode; }
        }

        /// <summary>
        /// Gets the parent
        /// </summary>
        ITreeNode ITreeNode.Parent
        {
            get { return this.Parent; }
        }

        /// <summary>
        /// Gets the children.
        /// </summary>
        System.Collections.ICollection ITreeNode.Children
        {
            get { return this.Children; }
        }

        object ITreeNode.LinkedObject => LinkedObject;

        /// <summary>
        /// Gets or sets the criteria.
        /// </summary>
        [DataMember]
        public int Criteria
        {
            get { return (int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets the child nodes.
        /// </summary>
        System.Collections.ICollection IOrderedTreeNode.ChildrenNodes
        {
            get { return this.Children; }
        }

        /// <summary>
        /// Gets the parent node.
        /// </summary>
        IOrderedTreeNode IOrderedTreeNode.ParentNode
        {
            get { return this.Parent; }
        }

        /// <summary>
        /// Determines whether this instance is the root node.
        /// </summary>
        /// <returns>
        /// true, if this instance is the root node; otherwise false.
        /// </returns>
        bool IOrderedTreeNode.IsRootNode()
        {
            // Only the root subclass counts as root. A plain node with a null Parent does not.
            return this is FavoritesTreeNodeRoot;
        }

        /// <summary>
        /// Adds the given child node.
        /// </summary>
        /// <param name="child">The child node.</param>
        void IOrderedTreeNode.AddChildNode(IOrderedTreeNode child)
        {
            // This adds the child without setting its Parent. Only AddChild sets both sides.
            this.Children.Add((FavoritesTreeNode)child);
        }

        /// <summary>
        /// Removes the given child node.
        /// </summary>
        /// <param name="child">The child node.</param>
        void IOrderedTreeNode.RemoveChildNode(IOrderedTreeNode child)
        {
            this.Children.Remove((FavoritesTreeNode)child);
        }
    }
}
