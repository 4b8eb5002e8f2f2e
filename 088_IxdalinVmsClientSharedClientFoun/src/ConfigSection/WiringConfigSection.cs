/*
 * Reads the WiringDef configuration section as raw XML and turns it into absolute file URIs of
 * object-definition files for a given phase and condition. DeserializeSection stores the section's
 * root element through SetSection, which rejects a root not named WiringDef. ObjectDefinitions can
 * only work after that step. ObjectDefinitionsImp walks the Wiring children whose Phase matches
 * and picks ObjectDef Value attributes. CreateConfigUri then resolves each value against the
 * executing assembly's directory and throws when the file is absent.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Xml;
using log4net;

namespace Ixdalin.Vms.Client.Shared.ClientFoundation.ConfigSection
{
    public class WiringConfigSection : ConfigurationSection
    {
        public const string Name = "WiringDef";

        private XmlNode section;

        /// <summary>
        /// The sequence is lazy, so files are checked one at a time during enumeration. A missing
        /// file throws only after earlier URIs have already been yielded.
        /// </summary>
        public IEnumerable<string> ObjectDefinitions(string phase, string condition)
        {
            foreach (var specifiedObjectDefinition in ObjectDefinitionsImp(phase, condition))
            {
                var createConfigUri = CreateConfigUri(specifiedObjectDefinition);
                if (!string.IsNullOrEmpty(createConfigUri))
                {
                    yield return createConfigUri;
                }
            }
        }

        private static string CreateConfigUri(string relPathToConfigFile)
        {
            // Relative paths are resolved against the assembly's folder, not the working
            // directory. For example, folder C:\App\bin and "..\cfg\a.xml" give C:\App\cfg\a.xml,
            // because GetFullPath collapses the "..".
            var abspath = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), relPathToConfigFile));

            if (!File.Exists(abspath))
            {
                LogManager.GetLogger(typeof(WiringConfigSection)).ErrorFormat("The file {0} does not exist!", abspath);
                throw new FileNotFoundException("Required spring definition file is missing", abspath);
            }

            return string.Format("file:///{0}", abspath);
        }

        private IEnumerable<string> ObjectDefinitionsImp(string phase, string condition)
        {
            foreach (XmlNode wiringNode in section.ChildNodes)
            {
                // Each Wiring node must carry a Phase attribute, or reading its Value throws.
                // Non-Wiring nodes such as comments are skipped before the attribute is touched.
                if (wiringNode.Name == XmlTags.Wiring && wiringNode.Attributes[XmlTags.Phase].Value == phase)
                {
                    // With a condition, only ObjectDefs nested under a Condition whose Name equals
                    // it are returned. Every Condition node needs a Name attribute.
                    if (!string.IsNullOrEmpty(condition))
                    {
                        foreach (var conditionNode in SubNodesByName(wiringNode, XmlTags.Condition))
                        {
                            if (conditionNode.Attributes[XmlTags.Name].Value != condition)
                            {
                                continue;
                            }

                            foreach (var objNode in SubNodesByName(conditionNode, XmlTags.ObjectDef))
                            {
                                yield return objNode.Attributes[XmlTags.Value].Value;
                            }
                        }
                    }
                    else
                    {
                        // SubNodesByName searches at any depth, so this branch also returns
                        // ObjectDefs that sit inside Condition nodes.
                        foreach (var objNode in SubNodesByName(wiringNode, XmlTags.ObjectDef))
                        {
                            yield return objNode.Attributes[XmlTags.Value].Value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Searches recursively: it tests children and grandchildren, then recurses into
        /// grandchildren to test their descendants.
        /// </summary>
        private static IEnumerable<XmlNode> SubNodesByName(XmlNode node, string name)
        {
            // Every descendant is tested exactly once, so nothing is yielded twice. A match does
            // not stop descent, so matching nodes nested inside matches are yielded too.
            foreach (XmlNode n in node.ChildNodes)
            {
                if (n.Name == name)
                    yield return n;

                foreach (XmlNode i in n.ChildNodes)
                {
                    if (i.Name == name)
                        yield return i;

                    foreach (var nn in SubNodesByName(i, name))
                    {
                        yield return nn;
                    }
                }
            }
        }

        protected override void DeserializeSection(XmlReader reader)
        {
            // MoveToContent skips the declaration and whitespace so ReadOuterXml returns the
            // section element itself.
            reader.MoveToContent();
            var config = reader.ReadOuterXml();

            if (string.IsNullOrEmpty(config))
            {
                // If the section is empty, the section field stays null.
                return;
            }

            var document = new XmlDocument();
            document.LoadXml(config);
            // The loaded markup is a single element, so FirstChild is that root element.
            SetSection(document.FirstChild);
        }

        private void SetSection(XmlNode section)
        {
            // The node is stored before the name check, so a rejected node still remains in the
            // field.
            this.section = section;

            if (section.Name != Name)
            {
                throw new ArgumentException("Invalid xml tag", "section");
            }
        }

        /// <summary>
        /// Element and attribute names compared case-sensitively against XmlNode.Name.
        /// </summary>
        private class XmlTags
        {
            internal const string Wiring = "Wiring";
            internal const string ObjectDef = "ObjectDef";
            internal const string Condition = "Condition";
            internal const string Phase = "Phase";
            internal const string Name = "Name";
            internal const string Value = "Value";
            internal const string WiringDef = "WiringDef";
        }
    }
}
