/*
 * Builds a tree of clip marks and structure folders in which each node wraps one linked object and
 * keeps a parent link and a list of child nodes. WriteXml writes a node's id, display name, a type
 * tag and the linked object, then all children recursively, then Criteria. ReadXml reads the same
 * sequence, creating each child node and linking it to its parent. The type tag chosen by
 * GetLinkedObjectType decides which class ConvertToLinkedObject creates on reading, so the two
 * methods must stay in step. DisplayName is not stored on the node but forwarded to the linked
 * object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using ObjectRepository.Attributes;
using ObjectRepository.Packages.Core;

namespace ObjectRepository.Packages.Trees
{
    public class ClipMarkTreeNode : IOrderedTreeNode, ITreeNode, Composite, OrderBy, INamedObject, IXmlSerializable
    {
        private ClipMarkTreeNode parent;

        /// <summary>
        /// Typed as IList over a List&lt;ClipMarkTreeNode&gt;, so adding anything other than a
        /// ClipMarkTreeNode through this reference throws ArgumentException.
        /// </summary>
        protected readonly IList ChildrenList = new List<ClipMarkTreeNode>();

        /// <summary>
        /// Gives the node a fresh random NodeId. The second constructor keeps a given id, so a node
        /// can be rebuilt with its identity.
        /// </summary>
        public ClipMarkTreeNode(object anyObject)
        {
            this.LinkedObject = anyObject;
            this.NodeId = Guid.NewGuid();
        }

        public ClipMarkTreeNode(object anyObject, Guid nodeId)
        {
            this.LinkedObject = anyObject;
            this.NodeId = nodeId;
        }

        /// <summary>
        /// A default node links a new StructureNode; ReadXml replaces that object with the one read
        /// from XML.
        /// </summary>
        public ClipMarkTreeNode()
            : this(new StructureNode())
        {
        }

        public void ClearChildren()
        {
            ChildrenList.Clear();
        }

        #region IOrderedTreeNode implementation

        /// <summary>
        /// Owner and Parent share the same field. Any value that is not a ClipMarkTreeNode is
        /// stored as null.
        /// </summary>
        public object Owner
        {
            get { return Parent; }
            set { parent = value as ClipMarkTreeNode; }
        }

        public ITreeNode Parent
        {
            get { return parent; }
            set { parent = value as ClipMarkTreeNode; }
        }

        [Child]
        public ICollection Children
        {
            // Returns the live list, not a copy, so changes made by callers alter the tree
            // directly.
            get { return ChildrenList; }
        }

        public object LinkedObject { get; set; }

        public Guid NodeId { get; set; }
        public int Criteria { get; set; }

        public ICollection ChildrenNodes
        {
            get { return Children; }
        }

        public IOrderedTreeNode ParentNode
        {
            get { return parent; }
        }

        #endregion

        public bool IsRootNode()
        {
            return this is ClipMarkTreeRoot;
        }

        /// <summary>
        /// Children of other node types are ignored without error. The child's parent link is set
        /// before the child is added.
        /// </summary>
        public void AddChildNode(IOrderedTreeNode child)
        {
            if (child is ClipMarkTreeNode)
            {
                (child as ClipMarkTreeNode).Parent = this;
                ChildrenList.Add(child);
            }
        }

        public void RemoveChildNode(IOrderedTreeNode child)
        {
            ChildrenList.Remove(child);
        }

        public string DisplayName
        {
            get
            {
                // A node whose linked object is not an INamedObject reports an empty name and
                // ignores assignments.
                if (LinkedObject is INamedObject)
                {
                    return (LinkedObject as INamedObject).DisplayName;
                }
                return string.Empty;
            }
            set
            {
                if (LinkedObject is INamedObject)
                {
                    (LinkedObject as INamedObject).DisplayName = value;
                }
            }
        }

        private const string IdTag = "Id";
        private const string LinkedObjectTypeTag = "LinkedObjectType";
        private const string LinkedObjectTag = "LinkedObject";
        private const string CriteriaTag = "Criteria";
        private const string ClipMarkTreeRootTag = "ClipMarkTreeRoot";
        private const string ClipMarkTreeNodeTag = "ClipMarkTreeNode";
        private const string DisplayNameTag = "DisplayName";
        private const string ClipMarkValue = "ClipMark";
        private const string StructureRootValue = "StructureRoot";
        private const string StructureNodeValue = "StructureNode";

        public virtual XmlSchema GetSchema()
        {
            return null;
        }

        public virtual void ReadXml(XmlReader reader)
        {
            // An optional ClipMarkTreeRoot wrapper element is consumed first, so both a bare node
            // and a root-wrapped node can be read.
            if (reader.IsStartElement(ClipMarkTreeRootTag))
            {
                reader.ReadStartElement(ClipMarkTreeRootTag);
            }

            reader.ReadStartElement(ClipMarkTreeNodeTag);

            NodeId = new Guid(reader.ReadElementString(IdTag));
            DisplayName = reader.ReadElementString(DisplayNameTag);
            var linkedObjectTypeName = reader.ReadElementString(LinkedObjectTypeTag);
            reader.ReadStartElement(LinkedObjectTag);
            LinkedObject = ConvertToLinkedObject(reader, linkedObjectTypeName);
            reader.ReadEndElement();
            ChildrenList.Clear();

            // Child nodes sit between LinkedObject and Criteria, matching WriteXml. Each child
            // reads its whole subtree recursively before the loop looks at the next element.
            while (reader.IsStartElement(ClipMarkTreeNodeTag))
            {
                var node = new ClipMarkTreeNode();
                node.ReadXml(reader);
                node.Parent = this;
                ChildrenList.Add(node);
            }

            // Convert.ToInt32 throws FormatException if the Criteria text is not an integer.
            Criteria = Convert.ToInt32(reader.ReadElementString(CriteriaTag));

            reader.ReadEndElement();
        }

        public virtual void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(ClipMarkTreeNodeTag);
            writer.WriteStartElement(IdTag);
            writer.WriteValue(NodeId.ToString());
            writer.WriteEndElement();
            writer.WriteStartElement(DisplayNameTag);
            writer.WriteValue(DisplayName);
            writer.WriteEndElement();
            writer.WriteStartElement(LinkedObjectTypeTag);
            // For linked objects other than ClipMark, StructureRoot or StructureNode, such as
            // TreeNodeLinkedObjectPlaceholder, this throws ArgumentException before the linked
            // object itself is written.
            writer.WriteValue(GetLinkedObjectType(LinkedObject));
            writer.WriteEndElement();
            writer.WriteStartElement(LinkedObjectTag);
            WriteLinkedObject(writer, LinkedObject);
            writer.WriteEndElement();
            // Using ClipMarkTreeNode as the loop type casts each child; ChildrenList accepts only
            // that type, so the cast holds.
            foreach (ClipMarkTreeNode node in Children)
            {
                node.WriteXml(writer);
            }
            writer.WriteStartElement(CriteriaTag);
            writer.WriteValue(Criteria);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// The linked object writes its own XML inside the LinkedObject element. Objects that are
        /// not IXmlSerializable are rejected with ArgumentException.
        /// </summary>
        private static void WriteLinkedObject(XmlWriter writer, object linkedObject)
        {
            if (!(linkedObject is IXmlSerializable))
            {
                throw new ArgumentException("Not supported linked object type: " +
                                            linkedObject.GetType());
            }

            (linkedObject as IXmlSerializable).WriteXml(writer);
        }

        /// <summary>
        /// The checks run in order and the first match wins. The returned tag is what
        /// ConvertToLinkedObject switches on when reading.
        /// </summary>
        private static string GetLinkedObjectType(object linkedObject)
        {
            if (linkedObject is ClipMark)
            {
                return ClipMarkValue;
            }
            if (linkedObject is StructureRoot)
            {
                return StructureRootValue;
            }
            if (linkedObject is StructureNode)
            {
                return StructureNodeValue;
            }
            throw new ArgumentException("Not supported linked object type: " +
                                        linkedObject.GetType());
        }

        /// <summary>
        /// Creates an empty object of the tagged type and lets it read itself from the current
        /// position. An unknown tag throws ArgumentException, which aborts the whole tree read.
        /// </summary>
        private static object ConvertToLinkedObject(XmlReader reader,
            string linkedObjectType)
        {
            switch (linkedObjectType)
            {
                case ClipMarkValue:
                    var theClipMark = new ClipMark();
                    theClipMark.ReadXml(reader);
                    return theClipMark;

                case StructureRootValue:
                    var theStructureRoot = new StructureRoot();
                    theStructureRoot.ReadXml(reader);
                    return theStructureRoot;

                case StructureNodeValue:
                    var theStructureNode = new StructureNode();
                    theStructureNode.ReadXml(reader);
                    return theStructureNode;

                default:
                    throw new ArgumentException("Not supported linked object type: " + linkedObjectType);
            }
        }
    }
}
