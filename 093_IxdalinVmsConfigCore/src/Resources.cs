/*
 * Holds fixed English texts for the configuration pages and builds the tab button images as
 * single-colour bitmaps. The size of each bitmap comes from ConfigTabUltraButton's button
 * dimensions. Each image property paints a new bitmap on every read, and the caller owns it.
 * TimeZoneWarning is a format string; the server information client fills its {0} with the server
 * time zone's display name.
 */
using System.Drawing;

namespace Ixdalin.Vms.Config.Core
{
    /// <summary>
    /// The part's texts and tab button images. The tab background images are blank placeholders
    /// of the button's size.
    /// </summary>
    internal static class Resources
    {
        internal const string Accept = "Save";
        internal const string Cancel = "Undo";
        internal const string Activate = "Activate";
        internal const string Tools = "Tools";
        internal const string SaveChanges = "Save the changes of this page?";
        internal const string TimeZoneWarning = "The server's time zone ({0}) differs from this computer's: times are shown in the server's time zone.";

        internal static Bitmap ImageNormal { get { return Blank(Color.Gainsboro); } }
        internal static Bitmap ImageNormalHover { get { return Blank(Color.WhiteSmoke); } }
        internal static Bitmap ImageNormalPressed { get { return Blank(Color.Silver); } }
        internal static Bitmap ImagePressed { get { return Blank(Color.LightSteelBlue); } }
        /// <summary>
        /// Uses the same colour as ImagePressed, so hovering a pressed tab shows no change.
        /// </summary>
        internal static Bitmap ImagePressedHover { get { return Blank(Color.LightSteelBlue); } }

        private static Bitmap Blank(Color color)
        {
            // Sizing by the button constants makes the image cover the whole button face.
            Bitmap bmp = new Bitmap(ConfigTabUltraButton.ButtonsWidth, ConfigTabUltraButton.ButtonsHeight);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(color);
            }
            return bmp;
        }
    }
}
