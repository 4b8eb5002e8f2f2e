using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ixdalin.Vms.Config.Core
{
    /// <summary>
    /// A toolbar button of a configuration page, shown in the host's toolbar while the page is active.
    /// </summary>
    public class Tool
    {
        internal Tool(string caption, Bitmap bmp, EventHandler clickHandler)
        {
            Button = new ToolStripButton(caption, bmp, clickHandler) { DisplayStyle = bmp == null ? ToolStripItemDisplayStyle.Text : ToolStripItemDisplayStyle.Image, ToolTipText = caption };
        }

        internal ToolStripButton Button { get; private set; }

        public bool Enabled
        {
            get { return Button.Enabled; }
            set { Button.Enabled = value; }
        }

        /// <summary>
        /// True when a separator stands before the button.
        /// </summary>
        public bool IsFirstInGroup { get; set; }

        public Shortcut Shortcut { get; set; }
    }

    /// <summary>How a toolbar button is shown.</summary>
    public enum DisplayStyle
    {
        ImageAndText,
        Image,
        Text
    }

    /// <summary>The look of a toolbar button.</summary>
    public class ToolStyle
    {
        public ToolStyle(DisplayStyle displayStyle)
        {
            DisplayStyle = displayStyle;
        }

        public DisplayStyle DisplayStyle { get; private set; }
    }
}
