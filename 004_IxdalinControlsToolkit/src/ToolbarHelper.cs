/*
 * Applies one fixed look and behaviour to a toolbars manager: toolbars are locked, users cannot
 * customize, hide, float or dock them at the bottom or right, and the native explorer-bar style is
 * used with flat mode and large images.
 */
using System.Drawing;
using Infragistics.Win;
using Infragistics.Win.UltraWinToolbars;

namespace Ixdalin.Controls.Toolkit
{
    /// <summary>
    /// Provides helper method for ultra toolbars.
    /// </summary>
    public class ToolbarHelper
    {
        /// <summary>
        /// Initializes the specified tool bar.
        /// </summary>
        /// <param name="toolBar">The tool bar.</param>
        public static void Init(UltraToolbarsManager toolBar)
        {
            toolBar.LockToolbars = true;
            toolBar.MenuAnimationStyle = MenuAnimationStyle.UseWindowsDefault;
            toolBar.RuntimeCustomizationOptions = RuntimeCustomizationOptions.None;
            toolBar.Style = ToolbarStyle.ExplorerBarNativeOS;
            toolBar.UseFlatMode = DefaultableBoolean.True;
            toolBar.UseLargeImagesOnToolbar = true;
            toolBar.ToolbarSettings.AllowCustomize = DefaultableBoolean.False;
            toolBar.ToolbarSettings.AllowDockBottom = DefaultableBoolean.False;
            toolBar.ToolbarSettings.AllowDockRight = DefaultableBoolean.False;
            toolBar.ToolbarSettings.AllowFloating = DefaultableBoolean.False;
            toolBar.ToolbarSettings.AllowHiding = DefaultableBoolean.False;
            toolBar.ToolbarSettings.FillEntireRow = DefaultableBoolean.True;
            // Only the secondary background colour is set, to the system dark control colour, so
            // it follows the active Windows colour scheme.
            toolBar.ToolbarSettings.Appearance.BackColor2 = SystemColors.ControlDark;
        }
    }
}
