// Stand-in for AxSCVIEWERLib.AxScviewer, the ActiveX map viewer. A plain Windows Forms control with no document
// renderer: the world is the file extent (the control's client size until a size is set), origin top-left, y down.
// The view shows a world rectangle (SetViewRect) fitted into the control with its aspect ratio kept and centred;
// ZoomFactor is screen pixels per world unit. Markup elements (pictures from a stream, texts from XML) keep their
// world rectangle, background, state and text, and are drawn in that view. ZoomChanged is raised whenever the
// scale changes.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Linq;
using IStream = System.Runtime.InteropServices.ComTypes.IStream;

namespace AxSCVIEWERLib
{
    public class AxScviewer : Control
    {
        private const string TextFontName = "ms shell dlg";

        private readonly Dictionary<int, Markup> markups = new Dictionary<int, Markup>();
        private int nextHandle = 1;
        private Size? fileExtent;
        private RectangleF? viewRect;
        private double lastZoomFactor;

        public event EventHandler ZoomChanged;

        public AxScviewer()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
        }

        /// <summary>The page of the document shown; a document without pages is on page 1.</summary>
        public int CurrentPage { get; set; } = 1;

        /// <summary>Screen pixels per world unit.</summary>
        public double ZoomFactor
        {
            get
            {
                var view = View;
                if (view.Width <= 0 || view.Height <= 0 || ClientSize.Width <= 0 || ClientSize.Height <= 0)
                {
                    return 1;
                }
                return Math.Min(ClientSize.Width / view.Width, ClientSize.Height / view.Height);
            }
        }

        /// <summary>The world size of the document; the control's client size while none was set.</summary>
        public Size FileExtent
        {
            get { return fileExtent ?? ClientSize; }
            set
            {
                fileExtent = value;
                OnViewChanged();
            }
        }

        private RectangleF View
        {
            get
            {
                var extent = FileExtent;
                return viewRect ?? new RectangleF(0, 0, extent.Width, extent.Height);
            }
        }

        public void GetFileExtent(ref int width, ref int height)
        {
            var extent = FileExtent;
            width = extent.Width;
            height = extent.Height;
        }

        /// <summary>Shows the world rectangle between the two corners (in either order).</summary>
        public void SetViewRect(int x1, int y1, int x2, int y2)
        {
            viewRect = RectangleF.FromLTRB(Math.Min(x1, x2), Math.Min(y1, y2), Math.Max(x1, x2), Math.Max(y1, y2));
            OnViewChanged();
        }

        public void ScreenToWorld(int screenX, int screenY, ref int worldX, ref int worldY)
        {
            var origin = ScreenOrigin(out double scale);
            var view = View;
            worldX = (int)Math.Round(view.X + (screenX - origin.X) / scale);
            worldY = (int)Math.Round(view.Y + (screenY - origin.Y) / scale);
        }

        public void WorldToScreen(int worldX, int worldY, ref int screenX, ref int screenY)
        {
            var point = ToScreen(worldX, worldY);
            screenX = (int)Math.Round(point.X);
            screenY = (int)Math.Round(point.Y);
        }

        /// <summary>Adds a picture markup from the image in the stream; returns 0 when the stream holds no image.</summary>
        public int MarkupCreatePictureFromStream(IStream stream, double x1, double y1, double x2, double y2, string id, ref int handle)
        {
            if (stream == null)
            {
                return 0;
            }
            Image image;
            try
            {
                image = Image.FromStream(new MemoryStream(ReadAll(stream)));
            }
            catch (ArgumentException)
            {
                return 0;
            }
            handle = Add(new Markup { X1 = x1, Y1 = y1, X2 = x2, Y2 = y2, Id = id, Picture = image });
            return 1;
        }

        /// <summary>
        /// Adds a text markup described by XML: the corners from the x1, y1, x2, y2 attributes or elements and the
        /// text from a text attribute or element (names in any case, anywhere in the document). Returns 0 when the XML
        /// cannot be read or has no corners.
        /// </summary>
        public int MarkupCreateFromXMLEx(string xml, ref int handle)
        {
            XDocument document;
            try
            {
                document = XDocument.Parse(xml ?? string.Empty);
            }
            catch (System.Xml.XmlException)
            {
                return 0;
            }
            double? x1 = Number(document, "x1"), y1 = Number(document, "y1"), x2 = Number(document, "x2"), y2 = Number(document, "y2");
            if (x1 == null || y1 == null || x2 == null || y2 == null)
            {
                return 0;
            }
            handle = Add(new Markup { X1 = x1.Value, Y1 = y1.Value, X2 = x2.Value, Y2 = y2.Value, Text = Value(document, "text") ?? string.Empty });
            return 1;
        }

        public int MarkupDeleteElement(int handle)
        {
            return markups.Remove(handle) ? 1 : 0;
        }

        public void MarkupSetPosition(int handle, double x1, double y1, double x2, double y2)
        {
            var markup = Find(handle);
            markup.X1 = x1;
            markup.Y1 = y1;
            markup.X2 = x2;
            markup.Y2 = y2;
        }

        public void MarkupGetPosition(int handle, ref double x1, ref double y1, ref double x2, ref double y2)
        {
            var markup = Find(handle);
            x1 = markup.X1;
            y1 = markup.Y1;
            x2 = markup.X2;
            y2 = markup.Y2;
        }

        /// <summary>Background of the element: opaque or not, colour as 0x00BBGGRR.</summary>
        public void MarkupSetElementBg(int handle, bool isOpaque, uint color)
        {
            var markup = Find(handle);
            markup.Opaque = isOpaque;
            markup.Background = color;
        }

        /// <summary>The element's state: 0 hidden, otherwise shown.</summary>
        public void set_MarkupElementState(int handle, int state)
        {
            Find(handle).State = state;
        }

        /// <summary>Sets the text of a text element; the box keeps its top-left corner and height and takes the text's
        /// width.</summary>
        public void set_MarkupElementText(int handle, string text)
        {
            var markup = Find(handle);
            markup.Text = text ?? string.Empty;
            double height = markup.Y2 - markup.Y1;
            if (height != 0)
            {
                using (var graphics = CreateGraphics())
                using (var font = new Font(TextFontName, (float)Math.Abs(height)))
                {
                    var size = graphics.MeasureString(markup.Text, font);
                    markup.X2 = markup.X1 + Math.Abs(height) * size.Width / (size.Height == 0 ? 1 : size.Height);
                }
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            OnViewChanged();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            foreach (var markup in markups.Values.Where(m => m.State != 0))
            {
                var a = ToScreen(markup.X1, markup.Y1);
                var b = ToScreen(markup.X2, markup.Y2);
                var rect = RectangleF.FromLTRB(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Max(a.X, b.X), Math.Max(a.Y, b.Y));
                if (markup.Opaque)
                {
                    var c = markup.Background;
                    using (var brush = new SolidBrush(Color.FromArgb((int)(c & 0xFF), (int)((c >> 8) & 0xFF), (int)((c >> 16) & 0xFF))))
                    {
                        e.Graphics.FillRectangle(brush, rect);
                    }
                }
                if (markup.Picture != null)
                {
                    e.Graphics.DrawImage(markup.Picture, rect);
                }
                else if (rect.Height >= 1)
                {
                    using (var font = new Font(TextFontName, rect.Height, GraphicsUnit.Pixel))
                    {
                        e.Graphics.DrawString(markup.Text, font, SystemBrushes.WindowText, rect);
                    }
                }
            }
        }

        private int Add(Markup markup)
        {
            int handle = nextHandle++;
            markups[handle] = markup;
            Invalidate();
            return handle;
        }

        private Markup Find(int handle)
        {
            Markup markup;
            if (!markups.TryGetValue(handle, out markup))
            {
                throw new COMException("No markup element " + handle + ".", unchecked((int)0x80070057));
            }
            return markup;
        }

        /// <summary>Where the view's top-left corner lies on the screen, and the scale.</summary>
        private PointF ScreenOrigin(out double scale)
        {
            scale = ZoomFactor;
            var view = View;
            return new PointF(
                (float)((ClientSize.Width - view.Width * scale) / 2),
                (float)((ClientSize.Height - view.Height * scale) / 2));
        }

        private PointF ToScreen(double worldX, double worldY)
        {
            var origin = ScreenOrigin(out double scale);
            var view = View;
            return new PointF((float)(origin.X + (worldX - view.X) * scale), (float)(origin.Y + (worldY - view.Y) * scale));
        }

        private void OnViewChanged()
        {
            double zoom = ZoomFactor;
            Invalidate();
            if (zoom != lastZoomFactor)
            {
                lastZoomFactor = zoom;
                ZoomChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private static byte[] ReadAll(IStream stream)
        {
            var result = new MemoryStream();
            var buffer = new byte[32767];
            IntPtr read = Marshal.AllocCoTaskMem(sizeof(int));
            try
            {
                stream.Seek(0, 0, IntPtr.Zero);
                while (true)
                {
                    Marshal.WriteInt32(read, 0);
                    stream.Read(buffer, buffer.Length, read);
                    int n = Marshal.ReadInt32(read);
                    if (n <= 0)
                    {
                        break;
                    }
                    result.Write(buffer, 0, n);
                }
            }
            finally
            {
                Marshal.FreeCoTaskMem(read);
            }
            return result.ToArray();
        }

        private static string Value(XDocument document, string name)
        {
            var attribute = document.Descendants().Attributes().FirstOrDefault(a => string.Equals(a.Name.LocalName, name, StringComparison.OrdinalIgnoreCase));
            if (attribute != null)
            {
                return attribute.Value;
            }
            var element = document.Descendants().FirstOrDefault(x => string.Equals(x.Name.LocalName, name, StringComparison.OrdinalIgnoreCase));
            return element?.Value;
        }

        private static double? Number(XDocument document, string name)
        {
            double value;
            return double.TryParse(Value(document, name), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value)
                ? value
                : null;
        }

        private class Markup
        {
            public double X1, Y1, X2, Y2;
            public string Id;
            public string Text;
            public Image Picture;
            public bool Opaque;
            public uint Background;
            public int State = 1;
        }
    }
}
