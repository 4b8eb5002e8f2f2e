using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;

using Ixdalin.Vms.Client.OpClient.InfoService;

namespace Ixdalin.Vms.Client.OpClient.ImageService
{
    /// <summary>
    /// Lays out a saved or printed still image page by page, top to bottom inside the page's clip: the image over the
    /// full width, then its information lines ("Name: Value") as far as they fit, then the copyright line. Each call
    /// takes the position to start at and returns the position below what it drew.
    /// </summary>
    public static class Drawer
    {
        private const string CopyrightText = "Copyright \u00a9 Ixdalin VMS";
        private const string PartialPictureText = "The picture shows only a part of the camera image.";

        public static PointF DrawImage(PrintPageEventArgs e, PointF offset, Image image)
        {
            RectangleF bounds = e.Graphics.VisibleClipBounds;
            float scale = bounds.Width / image.Width;
            float imageHeight = image.Height * scale;
            e.Graphics.DrawImage(image, bounds.Left + offset.X, bounds.Top + offset.Y, bounds.Width, imageHeight);
            return new PointF(offset.X, offset.Y + imageHeight);
        }

        /// <summary>
        /// Draws the title (if any, before the first item) and the items from itemOffset on while they fit; itemOffset
        /// is left at the first item not drawn. An empty page always takes at least one line.
        /// </summary>
        public static PointF DrawInformation(PrintPageEventArgs e, PointF offset, string title, IList<CameoInfoItem> items, ref int itemOffset)
        {
            using (Font font = new Font(FontFamily.GenericSansSerif, 10f))
            {
                if (title != null && itemOffset == 0 && Fits(e, offset, font))
                {
                    offset = DrawLine(e, offset, title, font);
                }
                while (itemOffset < items.Count && (offset.Y == 0 || Fits(e, offset, font)))
                {
                    offset = DrawLine(e, offset, items[itemOffset].Name + ": " + items[itemOffset].Value, font);
                    itemOffset++;
                }
            }
            return offset;
        }

        /// <summary>Draws the title (if any), the copyright line and, for a partial picture, its note, once they fit.</summary>
        public static PointF DrawCopyrightInfo(PrintPageEventArgs e, PointF offset, string title, bool includePartialPictureInfo, ref bool copyrightDrawn)
        {
            var lines = new List<string>();
            if (title != null)
            {
                lines.Add(title);
            }
            lines.Add(CopyrightText);
            if (includePartialPictureInfo)
            {
                lines.Add(PartialPictureText);
            }
            using (Font font = new Font(FontFamily.GenericSansSerif, 10f))
            {
                if (offset.Y != 0 && e.Graphics.VisibleClipBounds.Height - offset.Y < lines.Count * font.GetHeight(e.Graphics))
                {
                    return offset;
                }
                foreach (string line in lines)
                {
                    offset = DrawLine(e, offset, line, font);
                }
            }
            copyrightDrawn = true;
            return offset;
        }

        private static bool Fits(PrintPageEventArgs e, PointF offset, Font font)
        {
            return offset.Y + font.GetHeight(e.Graphics) <= e.Graphics.VisibleClipBounds.Height;
        }

        private static PointF DrawLine(PrintPageEventArgs e, PointF offset, string text, Font font)
        {
            RectangleF bounds = e.Graphics.VisibleClipBounds;
            e.Graphics.DrawString(text, font, Brushes.Black, bounds.Left + offset.X, bounds.Top + offset.Y);
            return new PointF(offset.X, offset.Y + font.GetHeight(e.Graphics));
        }
    }
}
