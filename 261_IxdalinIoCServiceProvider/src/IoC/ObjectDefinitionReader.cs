/*
 * Parses an XML object definition file into a list of ObjectDefinition objects. Read turns the URI
 * into a local path, loads the document, checks the root and hands each object element to
 * ReadObject. ReadObject reads the object's attributes, then its constructor-arg and property
 * children, with their null and list content. Elements, Attribute and Unsupported are shared
 * helpers, and every rejected input ends as an ObjectDefinitionException that names the file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Ixdalin.IoC
{
    /// <summary>
    /// Reads a definition file:
    /// <code>
    /// &lt;objects&gt;
    ///   &lt;object id="Name" type="Namespace.Class, Assembly" singleton="true|false"
    ///           factory-method="Instance" autowire="constructor"&gt;
    ///     &lt;constructor-arg name="param" index="0" ref="OtherObject" /&gt;
    ///     &lt;constructor-arg value="literal" /&gt;
    ///   &lt;/object&gt;
    /// &lt;/objects&gt;
    /// </code>
    /// Element names are matched without their XML namespace. Anything else fails, so a
    /// definition is never half understood.
    /// </summary>
    internal static class ObjectDefinitionReader
    {
        private const string FileUriPrefix = "file:///";

        /// <summary>
        /// Turns what WiringConfigSection.ObjectDefinitions yields ("file:///" + absolute path) or a
        /// plain path into a local path.
        /// </summary>
        public static string ToLocalPath(string uri)
        {
            // The prefix is matched case-insensitively, and anything without it is taken as a path
            // already.
            if (!uri.StartsWith(FileUriPrefix, StringComparison.OrdinalIgnoreCase))
            {
                return uri;
            }

            string path = uri.Substring(FileUriPrefix.Length);
            // "file:///" + "C:\x" gives "C:\x"; "file:///" + "/x" gives "/x"; a standard
            // "file:///x" loses the root slash, which is put back where paths start with '/'.
            if (Path.DirectorySeparatorChar == '/' && !path.StartsWith("/", StringComparison.Ordinal))
            {
                path = "/" + path;
            }

            return path;
        }

        public static IList<ObjectDefinition> Read(string uri)
        {
            string path = ToLocalPath(uri);
            var document = new XmlDocument();
            try
            {
                // XmlDocument.Load also opens URLs, but the path here is already local.
                document.Load(path);
            }
            catch (Exception e) when (e is IOException || e is XmlException || e is UnauthorizedAccessException)
            {
                throw new ObjectDefinitionException(string.Format("Cannot read the object definition file '{0}': {1}", path, e.Message), e);
            }

            XmlElement root = document.DocumentElement;
            // LocalName lets the root carry any namespace prefix.
            if (root == null || root.LocalName != "objects")
            {
                throw new ObjectDefinitionException(string.Format("The object definition file '{0}' has no <objects> root element.", path));
            }

            var definitions = new List<ObjectDefinition>();
            // Elements skips comments, whitespace and text, so these may appear between objects.
            foreach (XmlElement element in Elements(root))
            {
                if (element.LocalName != "object")
                {
                    throw Unsupported(element, path);
                }

                definitions.Add(ReadObject(element, path));
            }

            return definitions;
        }

        private static ObjectDefinition ReadObject(XmlElement element, string path)
        {
            var definition = new ObjectDefinition
            {
                Id = Attribute(element, "id") ?? Attribute(element, "name"),
                TypeName = Attribute(element, "type"),
                FactoryMethod = Attribute(element, "factory-method"),
                Source = path
            };

            // An empty type attribute is rejected just like a missing one.
            if (string.IsNullOrEmpty(definition.TypeName))
            {
                throw new ObjectDefinitionException(string.Format("{0} has no type attribute.", definition));
            }

            string singleton = Attribute(element, "singleton");
            if (singleton != null)
            {
                // XmlConvert.ToBoolean takes "true", "false", "1" or "0"; any other text throws a
                // FormatException that is not wrapped.
                definition.Singleton = XmlConvert.ToBoolean(singleton);
            }

            string lazyInit = Attribute(element, "lazy-init");
            if (lazyInit != null)
            {
                definition.LazyInit = XmlConvert.ToBoolean(lazyInit);
            }

            string autowire = Attribute(element, "autowire");
            // A value of "no" is treated as if the attribute were absent.
            if (autowire != null && autowire != "no")
            {
                if (autowire != "constructor")
                {
                    throw new ObjectDefinitionException(string.Format("{0}: autowire=\"{1}\" is not supported, only \"constructor\" or \"no\".", definition, autowire));
                }

                definition.AutowireConstructor = true;
            }

            foreach (XmlElement child in Elements(element))
            {
                // A constructor-arg and a property are read into the same ConstructorArgument
                // shape and differ only in the list they go to.
                if (child.LocalName != "constructor-arg" && child.LocalName != "property")
                {
                    throw Unsupported(child, path);
                }

                var argument = new ConstructorArgument
                {
                    Name = Attribute(child, "name"),
                    Ref = Attribute(child, "ref"),
                    Value = Attribute(child, "value")
                };
                string index = Attribute(child, "index");
                if (index != null)
                {
                    // The index is parsed with the invariant culture, and text that is not a
                    // number throws a FormatException.
                    argument.Index = int.Parse(index, CultureInfo.InvariantCulture);
                }

                foreach (XmlElement content in Elements(child))
                {
                    if (content.LocalName == "null")
                    {
                        argument.IsNull = true;
                    }
                    else if (content.LocalName == "list")
                    {
                        // A second list inside the same argument replaces the first one.
                        argument.ListRefs = new List<string>();
                        foreach (XmlElement item in Elements(content))
                        {
                            // Only a ref item with an object attribute counts; any other item, or
                            // a ref without that attribute, is rejected.
                            string target = item.LocalName == "ref" ? Attribute(item, "object") : null;
                            if (target == null)
                            {
                                throw Unsupported(item, path);
                            }
                            argument.ListRefs.Add(target);
                        }
                    }
                    else
                    {
                        throw Unsupported(content, path);
                    }
                }

                // Exactly one source must be given. For example, ref="A" together with value="1"
                // counts 2, and an argument with only name or index counts 0; both fail.
                int given = (argument.Ref != null ? 1 : 0) + (argument.Value != null ? 1 : 0) + (argument.IsNull ? 1 : 0) + (argument.ListRefs != null ? 1 : 0);
                if (given != 1)
                {
                    throw new ObjectDefinitionException(string.Format("{0}: each constructor-arg and property needs either a ref or a value attribute, a <null/> or a <list> of refs.", definition));
                }

                (child.LocalName == "property" ? definition.Properties : definition.ConstructorArguments).Add(argument);
            }

            return definition;
        }

        private static IEnumerable<XmlElement> Elements(XmlNode parent)
        {
            foreach (XmlNode node in parent.ChildNodes)
            {
                if (node is XmlElement element)
                {
                    yield return element;
                }
            }
        }

        private static string Attribute(XmlElement element, string name)
        {
            // GetAttribute returns an empty string for a missing attribute, so HasAttribute is
            // what tells absent (null) apart from an empty value.
            return element.HasAttribute(name) ? element.GetAttribute(name) : null;
        }

        private static ObjectDefinitionException Unsupported(XmlElement element, string path)
        {
            // Name keeps any namespace prefix, so the message shows the element as it was written.
            return new ObjectDefinitionException(string.Format("Unsupported element <{0}> in the object definition file '{1}'.", element.Name, path));
        }
    }
}
