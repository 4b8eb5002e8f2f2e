/*
 * All attributes are read once in the constructor into get-only properties, so the object keeps
 * the values of the element at that moment.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

namespace Ixdalin.HostApplication.Gui
{
    /// <summary>
    /// Reads the standard attributes of the element the reader stands on: sizes are written
    /// "width, height", key lists are separated by ';'. The reader is not moved.
    /// </summary>
    internal class StandardAttributes : IStandardAttributes
    {
        private static readonly SizeConverter SizeConverter = new SizeConverter();

        public StandardAttributes(XmlReader xmlReader)
        {
            // A missing Name stays null, while a missing Text becomes empty.
            Name = xmlReader["Name"];
            Text = xmlReader["Text"] ?? string.Empty;
            // The invariant culture fixes the format. For example, "200, 150" gives a size of 200
            // by 150, and a missing attribute gives Size.Empty.
            Size = ReadSize(xmlReader["Size"]);
            MinSize = ReadSize(xmlReader["MinSize"]);
            // Only the exact lowercase "true" counts, so "True" reads as false.
            ContextRequired = xmlReader["ContextRequired"] == "true";
            Visible = ReadKeys(xmlReader["Visible"]);
            Selected = ReadKeys(xmlReader["Selected"]);
            SelectedAtStartup = ReadKeys(xmlReader["SelectedAtStartup"]);
        }

        public string Name { get; }
        public string Text { get; }
        public Size Size { get; }
        public Size MinSize { get; }
        public bool ContextRequired { get; }
        public IEnumerable<string> Visible { get; }
        public IEnumerable<string> Selected { get; }
        public IEnumerable<string> SelectedAtStartup { get; }

        private static Size ReadSize(string value)
        {
            return string.IsNullOrEmpty(value) ? Size.Empty : (Size)SizeConverter.ConvertFromInvariantString(value);
        }

        private static IEnumerable<string> ReadKeys(string value)
        {
            // A missing value gives an empty list. Split keeps empty entries, so "a;;b" gives "a",
            // "" and "b".
            return string.IsNullOrEmpty(value) ? new string[0] : value.Split(';');
        }
    }
}
