/*
 * Builds a fixed-size, flat, hot-tracking button for a configuration tab, with a text title and
 * image taken from a ConfigurationControl. Every constructor chains to the parameterless one, so
 * each button starts with the same size, style and passive backgrounds from the shared
 * ConfigTabUltraButtonAppearance images. SetActiveAppearance and SetPassiveAppearance switch a
 * button between the selected and unselected looks.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinToolbars;

namespace Ixdalin.Vms.Config.Core
{
    internal class ConfigTabUltraButton : UltraButton
    {
        /// <summary>
        /// Pixel dimensions applied by the parameterless constructor.
        /// </summary>
        public const int ButtonsImageSize = 40;
        public const int ButtonsWidth = 143;
        public const int ButtonsHeight = 52;

        public ConfigTabUltraButton()
        {
            UseMnemonic = true;
            WrapText = true;
            Size = new Size(ButtonsWidth, ButtonsHeight);
            ImageSize = new Size(ButtonsImageSize, ButtonsImageSize);
            UseOsThemes = DefaultableBoolean.False;
            ShowOutline = false;
            ShowFocusRect = false;
            BackColor = Color.Transparent;
            ButtonStyle = UIElementButtonStyle.Flat;
            UseHotTracking = DefaultableBoolean.True;
            Padding = new Size(2, 0);

            // Runs after the size and style settings; a new button therefore starts with the same
            // backgrounds that SetPassiveAppearance sets.
            SetStandardAppearance();
        }

        public ConfigTabUltraButton(string skey,
                                    ConfigurationControl ctrl)
            : this()
        {
            // The key is stored in Tag and embedded in Name; for example, the key "Cameras" gives
            // "_ConfigTabUltraButton_Cameras". ctrl must not be null, because its Title is read
            // next.
            Tag = skey;
            Name = string.Format("_ConfigTabUltraButton_{0}",
                                 skey);
            Text = ctrl.Title;
            Appearance.Image = ctrl.InactiveBitmap;
        }

        public ConfigTabUltraButton(string skey,
                                    ConfigurationControl ctrl,
                                    EventHandler pfnClickHandler)
            : this(skey, ctrl)
        {
            // The handler is attached after the appearance is complete. Adding a null handler
            // leaves Click unchanged.
            Click += pfnClickHandler;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        public void SetActiveAppearance(ConfigurationControl ctrl)
        {
            // The normal and pressed states share the pressed image, so the selected tab keeps
            // looking held down. A null ctrl changes only the backgrounds and font.
            Appearance.ImageBackground = ConfigTabUltraButtonAppearance.ImagePressed;
            PressedAppearance.ImageBackground = ConfigTabUltraButtonAppearance.ImagePressed;
            Appearance.FontData.Bold = DefaultableBoolean.True;

            HotTrackAppearance.ImageBackground = ConfigTabUltraButtonAppearance.ImagePressedHover;
            if (ctrl != null)
            {
                Appearance.Image = ctrl.ActiveBitmap;
            }
        }

        public void SetPassiveAppearance(ConfigurationControl ctrl)
        {
            Appearance.ImageBackground = ConfigTabUltraButtonAppearance.ImageNormal;
            PressedAppearance.ImageBackground = ConfigTabUltraButtonAppearance.ImageNormalPressed;
            // Default clears the bold set by SetActiveAppearance and lets the inherited font
            // setting apply.
            Appearance.FontData.Bold = DefaultableBoolean.Default;

            HotTrackAppearance.ImageBackground = ConfigTabUltraButtonAppearance.ImageNormalHover;
            if (ctrl != null)
            {
                Appearance.Image = ctrl.InactiveBitmap;
            }
        }

        private void SetStandardAppearance()
        {
            Appearance.BorderAlpha = Alpha.UseAlphaLevel;
            PressedAppearance.BorderAlpha = Alpha.UseAlphaLevel;
            HotTrackAppearance.BorderAlpha = Alpha.UseAlphaLevel;

            Appearance.FontData.Bold = DefaultableBoolean.Default;
            Appearance.ImageBackground = ConfigTabUltraButtonAppearance.ImageNormal;
            PressedAppearance.ImageBackground = ConfigTabUltraButtonAppearance.ImageNormalPressed;
            HotTrackAppearance.ImageBackground = ConfigTabUltraButtonAppearance.ImageNormalHover;
        }
    }
}
