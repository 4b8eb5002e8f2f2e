using System.Drawing;

namespace Ixdalin.HostApplication.GuiHost
{
    /// <summary>
    /// The fonts of the login and start windows: the normal one for inputs and buttons, the small
    /// one for status lines; both in the family of the system's dialog font.
    /// </summary>
    public static class SettingFontForm
    {
        public static readonly Font NormalFont = new Font(SystemFonts.MessageBoxFont.FontFamily, 9F);

        public static readonly Font SmallFont = new Font(SystemFonts.MessageBoxFont.FontFamily, 8F);
    }
}
