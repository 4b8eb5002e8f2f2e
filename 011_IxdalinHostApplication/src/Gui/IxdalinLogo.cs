/*
 * Shows a logo image as the control's background, sized exactly to the image. The image is picked
 * once, when the control is created: CustomLogo if set, else the built-in logo unless the window
 * style is Standard. With no image, the control hides itself.
 */
using System.Drawing;
using System.Windows.Forms;
using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Win32.Gdi;

namespace Ixdalin.HostApplication.Gui
{
    public sealed class IxdalinLogo : Control
    {
        public static Bitmap CustomLogo;

        public IxdalinLogo()
        {
            // This style has to be on before BackColor becomes Transparent in OnCreateControl;
            // WinForms rejects a transparent back color without it.
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            DoubleBuffered = true;
            Name = "IxdalinLogo";
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();

            BackColor = Color.Transparent;
            if (CustomLogo != null)
            {
                BackgroundImage = CustomLogo;
            }
            else
            {
                var appearance = GuiHost.GuiHost.Application.Appearance;
                BackgroundImage = (appearance.WindowStyle != WindowStyle.Standard)
                                       ? Resources.IxdalinLogo
                                       : null;
            }

            if (BackgroundImage != null)
            {
                // Size, minimum and maximum all equal the image size, so layout can neither
                // stretch nor shrink the control.
                Size = BackgroundImage.Size;
                MaximumSize = BackgroundImage.Size;
                MinimumSize = Size;
            }
            else
            {
                Visible = false;
            }
        }
    }
}
