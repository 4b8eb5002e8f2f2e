/*
 * Defines a named node with a Guid id that XmlSerializer can read and write itself through
 * IXmlSerializable. The element holds a DisplayName child and then an Id child. StructureRoot
 * writes the same layout under a StructureRoot tag. Each constructor goes through Init, so a node
 * always gets an id, a new random one unless an id is given.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Ixdalin.Vms.Shared.Infrastructure.Services;

namespace ObjectRepository.Packages.Trees
{
    [Serializable]
    public class StructureNode : INamedObject, IXmlSerializable
    {
        #region XmlConstants

        protected const string StructurenodeTag = "StructureNode";
        protected const string DisplaynameTag = "DisplayName";
        protected const string IdTag = "Id";

        #endregion

        private string displayName;

        /// <summary>
        /// Protected so that StructureRoot can set it and ReadXml can replace it.
        /// </summary>
        protected Guid id;

        public StructureNode()
        {
            Init(string.Empty, Guid.NewGuid());
        }

        public StructureNode(Guid nodeId)
        {
            Init(string.Empty, nodeId);
        }

        public StructureNode(string displayName)
        {
            Init(displayName, Guid.NewGuid());
        }

        private void Init(string name, Guid nodeId)
        {
            displayName = name;
            id = nodeId;
        }

        #region Properties

        public string DisplayName
        {
            get => displayName;
            set => displayName = value;
        }

        public Guid Id
        {
            // Read-only from outside; after construction only ReadXml or StructureRoot changes it.
            get => id;
        }

        #endregion

        #region IXmlSerializable

        public virtual XmlSchema GetSchema()
        {
            // Null is the value IXmlSerializable allows here.
            return null;
        }

        public virtual void ReadXml(XmlReader reader)
        {
            // The children must appear in the order DisplayName then Id, or the ReadElementString
            // calls throw.
            reader.ReadStartElement(StructurenodeTag);

            DisplayName = reader.ReadElementString(DisplaynameTag);
            // A malformed Id string throws FormatException from the Guid constructor, and the node
            // is left half-read.
            id = new Guid(reader.ReadElementString(IdTag));

            reader.ReadEndElement();
        }

        public virtual void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(StructurenodeTag);

            writer.WriteStartElement(DisplaynameTag);
            writer.WriteValue(DisplayName);
            writer.WriteEndElement();

            writer.WriteStartElement(IdTag);
            // The Guid is written in its default hyphenated form, which the Guid constructor in
            // ReadXml parses back.
            writer.WriteValue(id.ToString());
            writer.WriteEndElement();

            writer.WriteEndElement();
        }
        #endregion
    }

    [Serializable]
    public class StructureRoot : StructureNode
    {
        #region XmlConstants

        protected const string StructurerootTag = "StructureRoot";

        #endregion

        #region IXmlSerializable

        public StructureRoot() : base()
        {
        }

        /// <summary>
        /// The base constructor first assigns a new random Guid, and this line then overwrites it
        /// with the given id.
        /// </summary>
        public StructureRoot(Guid nodeId) : base()
        {
            id = nodeId;
        }

        public override void ReadXml(XmlReader reader)
        {
            // Expects a StructureRoot element; a StructureNode element fails here.
            reader.ReadStartElement(StructurerootTag);

            DisplayName = reader.ReadElementString(DisplaynameTag);
            id = new Guid(reader.ReadElementString(IdTag));

            reader.ReadEndElement();
        }

        public override void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(StructurerootTag);

            writer.WriteStartElement(DisplaynameTag);
            writer.WriteValue(DisplayName);
            writer.WriteEndElement();

            writer.WriteStartElement(IdTag);
            writer.WriteValue(id.ToString());
            writer.WriteEndElement();

            writer.WriteEndElement();
        }
        #endregion

    }
}
