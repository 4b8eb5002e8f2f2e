using System;
using System.IO;
using System.Xml;

namespace Ixdalin.HostApplication.Gui.Layout
{
    /// <summary>
    /// The layouts shipped with the program (the wiring's "LayoutProvider"): the layout of a name is the file
    /// &lt;name&gt;.xml of the folder given (relative to the program's folder). Its root element (Layout) says by its
    /// attributes IsControlCapable and IsAlarmCapable whether it can serve as the control or the alarm monitor.
    /// </summary>
    public class LayoutProvider : ILayoutProvider
    {
        private readonly string folder;

        public LayoutProvider(string folder)
        {
            this.folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folder);
        }

        public ILayout this[string layoutName]
        {
            get
            {
                if (!Contains(layoutName))
                {
                    throw new LayoutException($"No layout '{layoutName}' in {folder}.");
                }

                return new FileLayout(FileOf(layoutName));
            }
        }

        public bool Contains(string layoutName)
        {
            return File.Exists(FileOf(layoutName));
        }

        private string FileOf(string layoutName)
        {
            return Path.Combine(folder, layoutName + ".xml");
        }

        private sealed class FileLayout : ILayout
        {
            private readonly string file;

            public FileLayout(string file)
            {
                this.file = file;
                using (XmlReader reader = CreateReader())
                {
                    reader.MoveToContent();
                    IsControlCapable = reader["IsControlCapable"] == "true";
                    IsAlarmCapable = reader["IsAlarmCapable"] == "true";
                }
            }

            public bool IsControlCapable { get; }

            public bool IsAlarmCapable { get; }

            public XmlReader CreateReader()
            {
                return XmlReader.Create(file, new XmlReaderSettings { IgnoreComments = true, IgnoreWhitespace = true });
            }
        }
    }
}
