namespace ObjectRepository.Packages.Trees
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.Serialization.Formatters.Soap;
    using System.Text;
    using System.Xml;
    using System.Xml.Serialization;

    using Ixdalin.Utilities;

    using log4net;

    using ObjectRepository;
    using ObjectRepository.Attributes;
    using ObjectRepository.Packages.Resources;
    using ObjectRepository.Packages.UserManagement;
    using ObjectRepository.TypeSystem;

    /// <summary>
    /// A package containing the logical tree nodes
    /// </summary>
    [DataPackage(MajorVersion = 6, MinorVersion = 6)]
    public sealed class TreePackage : IDataPackage, IAuthorizationCreator
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(TreePackage));
        private static XmlSerializer serializer;

        /// <summary>
        /// Prevents external instantiation of this class.
        /// </summary>
        private TreePackage()
        {
        }

        /// <summary>
        /// Gets the logical tree root.
        /// </summary>
        /// <param name="broker">The broker.</param>
        /// <returns>The root of the logical tree.</returns>
        public static LogicalTreeNode LogicalTreeRoot(IObjectBroker broker)
        {
            // Returns null when no LogicalTreeNodeRoot is stored, or when the first stored object
            // is not a LogicalTreeNode, because the "as" cast yields null.
            return broker[typeof(LogicalTreeNodeRoot)].GetFirst() as LogicalTreeNode;
        }

        /// <summary>
        /// Installs the package into the given object broker.
        /// </summary>
        /// <param name="broker">The object broker to operate on.</param>
        public void Install(ObjectBroker broker)
        {
            // The root is only created when none exists, so calling Install again never adds a
            // second logical tree root.
            if (!broker[typeof(LogicalTreeNodeRoot)].Exists())
            {
                // The root's Parent is null; the upgrade steps below rely on this to tell the root
                // apart from orphaned nodes.
                var root = new LogicalTreeNodeRoot
                {
                    DisplayName = Res.LogicalTreeRootName,
                    Parent = null
                };

                broker.Add(root);
            }
        }

        /// <summary>
        /// Upgrades the specified major version.
        /// </summary>
        /// <param name="helper">The migration helper.</param>
        /// <param name="majorVersion">The major version to be upgraded.</param>
        /// <returns>true if successful.</returns>
        public bool Upgrade(MigrationHelper helper, int majorVersion)
        {
            // Each major version step is handled by one branch. A version with no branch returns
            // false.
            if (majorVersion == 2)
            {
                // Every ordered node is treated as a possible parent. A child that is listed in
                // its Children but has a null Parent gets that node set as its Parent.
                foreach (IOrderedTreeNode root in helper.Broker[typeof(IOrderedTreeNode)])
                {
                    foreach (IOrderedTreeNode child in root.Children)
                    {
                        if (child.Parent == null)
                        {
                            // The child is cast to the root's own type, so this assumes favorites
                            // nodes only hang under favorites nodes and logical nodes only under
                            // logical nodes. A mixed pairing would throw InvalidCastException.
                            if (child is FavoritesTreeNode)
                            {
                                ((FavoritesTreeNode)child).Parent = (FavoritesTreeNode)root;
                            }
                            
                            if (child is LogicalTreeNode)
                            {
                                ((LogicalTreeNode)child).Parent = (LogicalTreeNode)root;
                            }
                        }
                    }
                }

                return true;
            }

            if (majorVersion == 3)
            {
                // Each Parent is set to null and then back to the value it had, which makes the
                // setter rebuild the parent/child relation for every node.
                foreach (var node in helper.Broker[typeof(LogicalTreeNode)])
                {
                    var logicalNode = (LogicalTreeNode)node;
                    var parentNode = logicalNode.Parent;
                    logicalNode.Parent = null; // necessary to trigger the parent/child relation
                    logicalNode.Parent = parentNode;
                }

                foreach (var node in helper.Broker[typeof(FavoritesTreeNode)])
                {
                    var favoritesNode = (FavoritesTreeNode)node;
                    var parentNode = favoritesNode.Parent;
                    favoritesNode.Parent = null; // necessary to trigger the parent/child relation
                    favoritesNode.Parent = parentNode;
                }

                return true;
            }

            if (majorVersion == 4)
            {
                // To do so, the tree has to be cleaned up. Isolated object trees are deleted.
                var root = helper.Broker[typeof(LogicalTreeNodeRoot)].GetFirst() as LogicalTreeNode;
                // The Hashtable is used as a set. Only the keys matter, and their values are
                // always null.
                var nodes = new Hashtable();

                // Every node reachable from the root is collected before any node is removed. A
                // node that is not in this set belongs to an isolated subtree and is deleted
                // below.
                CollectTreeNodes(root, ref nodes);

                // This throws NullReferenceException in CollectTreeNodes if no root exists,
                // because root is null there.
                foreach (LogicalTreeNode node in helper.Broker[typeof(LogicalTreeNode)].ToArray())
                {
                    if (!nodes.Contains(node))
                    {
                        helper.Broker.Remove(node);
                    }
                }

                return true;
            }

            /*
             *  Double conversion to hashtable is to make sure the time complexity of 
             *  collecting all nodes in tree is O(nodes in broker), because it will only 
             *  traverse each node once and only once.
            */
            if (majorVersion == 5)
            {
                LogicalTreeNode root = helper.Broker[typeof(LogicalTreeNodeRoot)].GetFirst() as LogicalTreeNode;
                // This does the same cleanup as version 4, so nodes that became unreachable since
                // then are removed again.
                var nodes = new Hashtable();

                CollectTreeNodes(root, ref nodes);

                foreach (LogicalTreeNode node in helper.Broker[typeof(LogicalTreeNode)].ToArray())
                {
                    if (!nodes.Contains(node))
                    {
                        helper.Broker.Remove(node);
                    }
                }

                return true;
            }

            if (majorVersion == 6)
            {
                // The child-to-parent map is built from the root's Children relations. It is the
                // only source used to repair a null Parent.
                var root = helper.Broker[typeof(LogicalTreeNodeRoot)].GetFirst() as LogicalTreeNode;
                IDictionary<LogicalTreeNode, LogicalTreeNode> child2Parent = new Dictionary<LogicalTreeNode, LogicalTreeNode>();

                CollectChild2ParentRelations(root, child2Parent);

                // The nodes are copied to an array first, because Remove inside the loop would
                // otherwise change the collection while it is being enumerated.
                var allLogicalTreeNodes = helper.Broker[typeof(LogicalTreeNode)].ToArray();

                foreach (var node in allLogicalTreeNodes)
                {
                    var logicalTreeNode = (LogicalTreeNode)node;
                    // A null Parent is expected only on the root. Any other node with a null
                    // Parent is either repaired or removed.
                    if (logicalTreeNode.Parent == null && !(logicalTreeNode is LogicalTreeNodeRoot))
                    {
                        LogicalTreeNode parent;
                        if (child2Parent.TryGetValue(logicalTreeNode, out parent))
                        {
                            logicalTreeNode.Parent = parent;
                        }
                        else
                        {
                            // A node that cannot be reached from the root has no known parent, so
                            // it is logged and dropped.
                            logger.ErrorFormat(
                                "Unable to repair parent relations for LogicalTreeNode {0}-{1}. The tree node will be discarded.",
                                logicalTreeNode.DisplayName, 
                                DataObject.GetObjectId(logicalTreeNode));

                            helper.Broker.Remove(logicalTreeNode);
                        }
                    }
                }
                
                return true;
            }

            return false;
        }

        /// <summary>
        /// Walks the tree depth-first. Dictionary.Add throws ArgumentException if a node appears
        /// under two parents, so a node is expected to have exactly one parent.
        /// </summary>
        private static void CollectChild2ParentRelations(
            LogicalTreeNode parent,
            IDictionary<LogicalTreeNode, LogicalTreeNode> child2Parent)
        {
            foreach (var child in parent.Children)
            {
                child2Parent.Add(child, parent);
                CollectChild2ParentRelations(child, child2Parent);
            }
        }


        /// <summary>
        /// Collection all nodes in the tree into a hashtable.
        /// </summary>
        /// <param name="node">The object to look at.</param>
        /// <param name="nodes">The table where the tree node shall be put in.</param>
        private void CollectTreeNodes(LogicalTreeNode node, ref Hashtable nodes)
        {
            // Setting by index rather than calling Add means a node reached twice does not throw.
            nodes[node] = null;

            foreach (var n in node.Children)
            {
                CollectTreeNodes(n, ref nodes);
            }
        }

        /// <summary>
        /// TreeNode doesn't support authorization so the implementation is a no-op.
        /// </summary>
        /// <param name="broker">The object broker.</param>
        /// <param name="newObject">The object to create the authorization for.</param>
        /// <param name="userGroup">The UserGroup to authorize.</param>
        public void CreateAuthorization(
                ObjectBroker broker,
                DataObject newObject,
                UserGroupBaseDataObject userGroup)
        {
            // tree nodes don't support authorization
        }

        /// <summary>
        /// TreeNode doesn't support reintegrate branch.
        /// </summary>
        /// <param name="helper">The migration helper.</param>
        /// <param name="newMajorVersion">The new major version.</param>
        /// <param name="sourceBranch">The source branch.</param>
        /// <param name="resultingVersion">The resulting version.</param>
        /// <returns>true if successful.</returns>
        public bool ReintegrateBranch(MigrationHelper helper, int newMajorVersion, string sourceBranch, out int resultingVersion)
        {
            // Branch reintegration is always refused. A resultingVersion of -1 marks that no
            // version was produced.
            resultingVersion = -1;
            return false;
        }

        /// <summary>
        /// Serializes the given <paramref name="favTreeRoot"/> into a string.
        /// </summary>
        /// <param name="favTreeRoot">The favorites tree root.</param>
        /// <returns>A string representing the serialized <paramref name="favTreeRoot"/>.</returns>
        public static string SerializeFavoritesTree(FavoritesTreeRoot favTreeRoot, IObjectBroker broker)
        {
            // The output has this shape: FavoritesTreeRoot, then NodeId, Parent, LinkedObject,
            // LinkedObjectId, LinkedServerId, InternalDisplayName, Criteria and Children, in that
            // order. DeserializeFavoritesTree reads the fields in exactly this order.
            var sb = new StringBuilder();

            XmlWriter writer = null;
            
            try
            {
                var setting = new XmlWriterSettings();
                setting.Indent = true;
                setting.IndentChars = "    ";
                writer = XmlWriter.Create(sb, setting);

                // Start root node
                writer.WriteStartElement("FavoritesTreeRoot");

                // Write root attributes
                writer.WriteElementString("NodeId", favTreeRoot.NodeId.ToString());
                // The root has no parent, so an empty Parent element is written to keep the same
                // layout as the child nodes.
                writer.WriteElementString("Parent", string.Empty);
                // GetObjectType throws ArgumentException for an unsupported linked type. The catch
                // below then returns an empty string instead of partial XML.
                writer.WriteElementString("LinkedObject", GetObjectType(favTreeRoot.LinkedObject));
                writer.WriteElementString("LinkedObjectId", favTreeRoot.LinkedInstanceId.ObjectId.ToString());
                writer.WriteElementString("LinkedServerId", favTreeRoot.LinkedInstanceId.ServerId.ToString());
                writer.WriteElementString("InternalDisplayName", favTreeRoot.InternalDisplayName ?? string.Empty);
                writer.WriteElementString("Criteria", favTreeRoot.Criteria.ToString());
                writer.WriteStartElement("Children");

                foreach (FavoritesTreeNode child in favTreeRoot.Children)
                {
                    WriteNode(writer, child, broker);
                }

                // Writes end of root node
                writer.WriteEndElement();
                // The first WriteEndElement closes Children and the second closes
                // FavoritesTreeRoot.
                writer.WriteEndElement();

                writer.Flush();
            }
            catch (Exception ex)
            {
                logger.ErrorFormat("Could not serialize FavoritesTree to XML: {0}, {1}", sb.ToString(), ex);
                // On failure the caller always gets an empty string. The partial XML is only
                // written to the log.
                sb = new StringBuilder(string.Empty);
            }
            finally
            { 
                // On exception still close the writer.
                if (writer != null)
                {
                    writer.Close();
                }
            }

            logger.DebugFormat("Serialized FavoritesTree: {0}", sb);
            return sb.ToString();
        }

        /// <summary>
        /// The more specific types are checked first. This matters if StructureRoot or a resource
        /// type also derives from DataObject, because a general DataObject check would match them
        /// first.
        /// </summary>
        private static string GetObjectType(object obj)
        {
            if (obj is StructureRoot)
            {
                return "StructureRoot";
            }
            
            if (obj is StructureNode)
            {
                return "StructureNode";
            }

            if (obj is CameoViewResourceDataObject)
            {
                return "CameoViewResourceDataObject";
            }

            if (obj is CameraStateResourceDataObject)
            {
                return "CameraStateResourceDataObject";
            }

            if (obj is DataObject || obj is TreeNodeLinkedObjectPlaceholder)
            {
                return "DataObject";
            }

            // A null obj also ends here and throws NullReferenceException from GetType.
            throw new ArgumentException(obj.GetType().ToString());
        }

        private static void WriteNode(XmlWriter writer, FavoritesTreeNode node, IObjectBroker broker)
        {
            // Start node child
            writer.WriteStartElement("FavoritesTreeNode");

            // Write node child attributes
            writer.WriteElementString("NodeId", node.NodeId.ToString());
            // Every node below the root must have a Parent, otherwise this line throws
            // NullReferenceException.
            writer.WriteElementString("Parent", node.Parent.NodeId.ToString());
            writer.WriteElementString("LinkedObject", GetObjectType(node.LinkedObject));
            // Resource payloads have no broker identity to look up later, so their Data is
            // embedded as SOAP text, and DeserializeFavoritesTree rebuilds the resource from that
            // text.
            if (node.LinkedObject is CameoViewResourceDataObject)
            {
                var viewResourceDataObject = node.LinkedObject as CameoViewResourceDataObject;
                using (var ms = new MemoryStream())
                {
                    var formatter = new SoapFormatter();
                    // Simple assembly format leaves the assembly version out of the type names, so
                    // the stored XML does not depend on one exact assembly version.
                    formatter.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;
                    formatter.Serialize(ms, viewResourceDataObject.Data);
                    ms.Position = 0;
                    using (var sr = new StreamReader(ms))
                    {
                        var data = sr.ReadToEnd();
                        writer.WriteElementString("CameoViewData", data);
                    }
                }
            }
            else if (node.LinkedObject is CameraStateResourceDataObject)
            {
                var viewResourceDataObject = node.LinkedObject as CameraStateResourceDataObject;

                using (var ms = new MemoryStream())
                {
                    var formatter = new SoapFormatter();
                    formatter.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;
                    formatter.Serialize(ms, viewResourceDataObject.Data);
                    ms.Position = 0;
                    using (var sr = new StreamReader(ms))
                    {
                        var data = sr.ReadToEnd();
                        writer.WriteElementString("CameraStateData", data);
                    }
                }
            }

            writer.WriteElementString("LinkedObjectId", node.LinkedInstanceId.ObjectId.ToString());
            writer.WriteElementString("LinkedServerId", node.LinkedInstanceId.ServerId.ToString());

            string displayName = node.GetDisplayName() ?? string.Empty;
            writer.WriteElementString("InternalDisplayName", displayName);
            writer.WriteElementString("Criteria", node.Criteria.ToString());

            writer.WriteStartElement("Children");

            // Recursive method to write node child element attributes and write end of node child element
            foreach (FavoritesTreeNode child in node.Children)
            {
                WriteNode(writer, child, broker);
            }

            // Write end of node child
            writer.WriteEndElement();
            // The first WriteEndElement closes Children and the second closes FavoritesTreeNode.
            writer.WriteEndElement();
        }

        /// <summary>
        /// Gets the <see cref="LogicalTreeNode"/>, <see cref="StructureRoot"/> or <see cref="StructureNode"/> 
        /// and sets the id. In case <see cref="LogicalTreeNode"/> is requested in cross-server handling, id and
        /// server id will be the same because of mapping table translation.
        /// </summary>
        /// <param name="objectType"> The requested type of the object. </param>
        /// <param name="id"> The id of the <see cref="LogicalTreeNode"/>, <see cref="StructureRoot"/> or <see cref="StructureNode"/>.</param>
        /// <param name="serverId"> Id of server. Normally the same as the id. </param>
        /// <param name="broker"> The object broker. </param>
        /// <returns> Returns a representation of collected object. </returns>
        private static object GetObjectForType(string objectType, Guid id, Guid serverId, IObjectBroker broker)
        {
            // Only "DataObject" is looked up in the broker, and that lookup may return null. The
            // structure types are rebuilt from their id alone. The resource types are handled by
            // the caller and would throw here.
            if (objectType.Equals("DataObject"))
            {
                return broker.GetObjectById(id, serverId);
            }
            else if (objectType.Equals("StructureRoot"))
            {
                return new StructureRoot(id);
            }
            else if (objectType.Equals("StructureNode"))
            {
                return new StructureNode(id);
            }
            else
            {
                throw new ArgumentException(objectType);
            }
        }

        /// <summary>
        /// Deserializes the given <paramref name="xmlString"/> a build a tree 
        /// message <paramref name="favTreeRoot"/>.<para>
        /// </para>
        /// </summary>
        /// <param name="xmlString">The xml string that was serialized.</param>
        /// <param name="favTreeRoot">The favorites tree root.</param>
        /// <param name="broker"> The object broker. </param>
        /// <param name="mainServerId">MainServer Id.</param>
        /// <returns>A <see cref="FavoritesTreeRoot"/> for the given <paramref name="xmlString"/>.</returns>
        public static FavoritesTreeRoot DeserializeFavoritesTree(string xmlString, FavoritesTreeRoot favTreeRoot, IObjectBroker broker, Guid mainServerId)
        {
            var sr = new StringReader(xmlString);
            XmlReader reader = null;

            try
            {
                // Whitespace is not ignored here. The single Read calls below step over the
                // indentation text nodes that SerializeFavoritesTree writes.
                reader = XmlReader.Create(sr);

                // Move to root node
                reader.Read();

                // Root node 
                reader.ReadStartElement("FavoritesTreeRoot");

                // Get root attributes
                string nodeId = reader.ReadElementString("NodeId");
                // The Parent and LinkedObject values of the root are read but not used.
                reader.ReadElementString("Parent");
                reader.ReadElementString("LinkedObject");

                string linkedObjectId;
                string linkedServerId;
                
                // This also accepts the older layout, which has a single LinkedId element. In that
                // case the server id defaults to mainServerId.
                GetLinkedObjectIdsString(reader, out linkedObjectId, out linkedServerId, mainServerId);

                string internalDisplayName = reader.ReadElementString("InternalDisplayName");
                reader.ReadElementString("Criteria");

                favTreeRoot.InternalDisplayName = internalDisplayName;
                favTreeRoot.NodeId = new Guid(nodeId);
                // new Guid throws FormatException on a malformed id. The general catch below logs
                // that and returns the root as it was partly filled.
                favTreeRoot.LinkedInstanceId = new InstanceId(new Guid(linkedObjectId), new Guid(linkedServerId));

                // Start node child
                reader.Read();

                // An empty Children element has no end tag, so one extra Read steps over it.
                if (!reader.IsEmptyElement)
                {
                    // Advance to child node
                    reader.Read();

                    ReadChildrenList(reader, favTreeRoot, broker, mainServerId);
                }
                else
                {
                    reader.Read();
                }

                // End of root node
                reader.ReadEndElement();
            }
            catch (System.Xml.XmlException exe)
            {
                // Malformed XML is rethrown with its position, while every other failure is only
                // logged. So a caller sees an exception only for syntax errors.
                throw new InvalidOperationException(
                    string.Format(
                    "There is an error in XML document ({0}, {1}).",
                    exe.LineNumber,
                    exe.LinePosition),
                    exe);
            }
            catch (Exception ex)
            {
                logger.ErrorFormat("Could not deserialize FavoritesTree from XML: {0}, {1}", xmlString, ex);
            }
            finally
            {
                // On exception still close the reader.
                if (reader != null)
                {
                    reader.Close();
                }
            }

            return favTreeRoot;
        }

        private static void GetLinkedObjectIdsString(XmlReader xmlReader, out string linkedObjectIdString, out string linkedServerIdString, Guid mainServerId)
        {
            // This skips the whitespace node before the next element so that Name shows which
            // layout is present.
            xmlReader.Read();

            string nodeName = xmlReader.Name;

            if (nodeName.Equals("LinkedId"))
            {
                linkedObjectIdString = xmlReader.ReadElementString("LinkedId");
                linkedServerIdString = mainServerId.ToString();
            }
            else
            {
                linkedObjectIdString = xmlReader.ReadElementString("LinkedObjectId");
                linkedServerIdString = xmlReader.ReadElementString("LinkedServerId");
            }
        }

        private static void ReadChildrenList(XmlReader xmlReader, FavoritesTreeNode parentNode, IObjectBroker broker, Guid mainServerId)
        {
            // The loop runs at least once. The caller only enters here when Children is not empty.
            do
            {
                // Start node child
                xmlReader.ReadStartElement("FavoritesTreeNode");

                // Get node attributes
                string nodeId = xmlReader.ReadElementString("NodeId");
                xmlReader.ReadElementString("Parent");
                var linkedObjectType = xmlReader.ReadElementString("LinkedObject");

                CameoViewResourceDataObject cameoViewResourceDataObject = null;
                CameraStateResourceDataObject cameraStateResourceDataObject = null;
                if (linkedObjectType.Equals("CameoViewResourceDataObject"))
                {
                    var cameoViewData = xmlReader.ReadElementString("CameoViewData");

                    byte[] objectData;
                    using (var ms = new MemoryStream())
                    {
                        using (var sw = new StreamWriter(ms))
                        {
                            sw.Write(cameoViewData);
                            sw.Flush();
                            ms.Position = 0;
                            var formatter = new SoapFormatter();
                            formatter.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;
                            // The binder allows only byte and byte[] types. Any other type in the
                            // SOAP payload throws SerializationException.
                            formatter.Binder = new ByteArrayOnlyBinder();
                            objectData = formatter.Deserialize(ms) as byte[];
                        }
                    }
                    // A payload of another shape gives null objectData, because the "as" cast
                    // returns null instead of throwing.
                    cameoViewResourceDataObject = new CameoViewResourceDataObject("x", objectData, DateTime.UtcNow, null);
                }
                else if (linkedObjectType.Equals("CameraStateResourceDataObject"))
                {
                    string resourceData;

                    resourceData = xmlReader.ReadElementString("CameraStateData");

                    byte[] objectData;
                    using (var ms = new MemoryStream())
                    {
                        using (var sw = new StreamWriter(ms))
                        {
                            sw.Write(resourceData);
                            sw.Flush();
                            ms.Position = 0;
                            var formatter = new SoapFormatter();
                            formatter.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;
                            formatter.Binder = new ByteArrayOnlyBinder();
                            objectData = formatter.Deserialize(ms) as byte[];
                        }
                    }
                    cameraStateResourceDataObject = new CameraStateResourceDataObject("x", objectData, DateTime.UtcNow, null);
                }

                string linkedObjectId;
                string linkedServerId;

                GetLinkedObjectIdsString(xmlReader, out linkedObjectId, out linkedServerId, mainServerId);

                string displayName = xmlReader.ReadElementString("InternalDisplayName");
                string criteria = xmlReader.ReadElementString("Criteria");


                object linkedObj;
                if (cameoViewResourceDataObject != null)
                {
                    cameoViewResourceDataObject.DisplayName = displayName;
                    linkedObj = cameoViewResourceDataObject;
                }
                else if (cameraStateResourceDataObject != null)
                {
                    cameraStateResourceDataObject.DisplayName = displayName;
                    linkedObj = cameraStateResourceDataObject;
                }
                else
                {
                    linkedObj = GetObjectForType(linkedObjectType, new Guid(linkedObjectId), new Guid(linkedServerId), broker);
                }

                // Rather keep favorites trees stable even if a referenced object is missing
                // Instead of null we insert a placeholder object that has the display name and ObjectId set so
                // the server keeps the favorites tree in database.
                // In case the object has arrived and now can be found we insert it.
                if (linkedObj == null)
                {
                    linkedObj = new TreeNodeLinkedObjectPlaceholder(displayName, new InstanceId(new Guid(linkedObjectId), new Guid(linkedServerId)));
                }

                // note: we need to create new node and set criteria because we want to work together with a broker
                var childNode = new FavoritesTreeNode(linkedObj, new Guid(nodeId));
                childNode.InternalDisplayName = displayName;
                // Convert.ToInt32 throws FormatException if the Criteria text is not an integer.
                childNode.Criteria = Convert.ToInt32(criteria);
                // The Parent is set and the node is also added to Children, so both sides of the
                // relation are filled.
                childNode.Parent = parentNode;
                parentNode.Children.Add(childNode);

                // Move to node child
                xmlReader.Read();

                if (!xmlReader.IsEmptyElement)
                {
                    // Move to child node
                    xmlReader.Read();

                    ReadChildrenList(xmlReader, childNode, broker, mainServerId);
                }
                else
                {
                    xmlReader.Read();
                }

                // End of node child
                xmlReader.ReadEndElement();

                // Move to new node or to end of children tag
                xmlReader.Read();
            }
            while (!((xmlReader.NodeType == XmlNodeType.EndElement) && (xmlReader.Name == "Children")));

            xmlReader.ReadEndElement();
        }

        /// <summary>
        /// Serializes the XML string from the treeRoot object given.
        /// </summary>
        /// <param name="rootNode">the rootnode of the cliptree</param>
        /// <returns>string that contains the XML </returns>
        public static string SerializeClipMarkTree(ClipMarkTreeRoot rootNode)
        {
            // The shared static serializer field is replaced on every call, so concurrent calls
            // may use one another's instance.
            serializer = new XmlSerializer(rootNode.GetType());
            using (var ms = new MemoryStream())
            {
                serializer.Serialize(ms, rootNode);
                ms.Flush();
                ms.Seek(0, SeekOrigin.Begin);
                using (var sr = new StreamReader(ms))
                {
                    return sr.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// Writes to the referenced clipMarkTreeRoot, to avoid copying a (potentially) large amount of Clip's
        /// </summary>
        /// <param name="xmlString">the string to be deserialized</param>
        /// <param name="clipMarkTreeRoot">the root node of the clipMarks, will contain the deserialized data</param>
        public static void DeserializeClipMarkTree(string xmlString, ref ClipMarkTreeRoot clipMarkTreeRoot)
        {
            serializer = new XmlSerializer(typeof(ClipMarkTreeRoot));
            using (var srIn = new StringReader(xmlString))
            {
                // ignore whitespaces once for the complete document, in order to not have to do it during deserialization
                var readerSettings = new XmlReaderSettings { IgnoreWhitespace = true };
                using (var xmlReader = XmlReader.Create(srIn, readerSettings))
                {
                    // The nodes are moved over into the caller's root object rather than replacing
                    // it, so existing references to that root stay valid.
                    var treeRoot = (ClipMarkTreeRoot)serializer.Deserialize(xmlReader);
                    clipMarkTreeRoot.DisplayName = treeRoot.DisplayName;
                    clipMarkTreeRoot.NodeId = treeRoot.NodeId;

                    foreach (ClipMarkTreeNode child in treeRoot.Children)
                    {
                        // The Parent is set to the caller's root, because the deserialized
                        // children point to the temporary treeRoot.
                        child.Parent = clipMarkTreeRoot;
                        clipMarkTreeRoot.AddChildNode(child);
                    }
                }
            }
        }

        /// <summary>
        /// Restricts SOAP deserialization to byte arrays.
        /// </summary>
        private sealed class ByteArrayOnlyBinder : System.Runtime.Serialization.SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName == typeof(byte[]).FullName || typeName == typeof(byte).FullName)
                {
                    // Returning null makes the formatter fall back to its default resolution for
                    // the two permitted types.
                    return null;
                }

                throw new System.Runtime.Serialization.SerializationException(
                    string.Format("Type {0} is not allowed in favorites tree data.", typeName));
            }
        }
    }
}
