using System.Configuration;
using System.Drawing;

namespace Ixdalin.HostApplication.GuiHost
{
    /// <summary>
    /// Marks the login and start images with the mode the application runs in, as the
    /// "ApplicationMode" setting of the program's configuration names it (e.g. a training or test
    /// system), so it cannot be taken for the productive system. Without the setting the images stay
    /// as they are.
    /// </summary>
    public static class ApplicationModeVisualizer
    {
        private static readonly string ApplicationMode = ConfigurationManager.AppSettings["ApplicationMode"];

        public static void VisualizeApplicationMode(Image image)
        {
            if (string.IsNullOrEmpty(ApplicationMode) || image == null)
            {
                return;
            }

            using (var graphics = Graphics.FromImage(image))
            using (var font = new Font(SettingFontForm.NormalFont.FontFamily, 14F, FontStyle.Bold))
            {
                var size = graphics.MeasureString(ApplicationMode, font);
                graphics.DrawString(ApplicationMode, font, Brushes.Red, image.Width - size.Width - 8, 8);
            }
        }
    }
}
