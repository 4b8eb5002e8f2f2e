using System.Drawing;
using System.Windows.Forms;

namespace Ixdalin.Controls.Toolkit
{
    /// <summary>
    /// Gap fill: gives a group box (or a caption label, <paramref name="header"/>) of an editor page the
    /// page's look: the page's background shows through it, and a header's caption is bold.
    /// </summary>
    public static class GroupBoxHelper
    {
        public static void Init(Control groupBox, bool header = false)
        {
            groupBox.BackColor = Color.Transparent;
            if (header)
            {
                groupBox.Font = new Font(groupBox.Font, FontStyle.Bold);
            }
        }
    }

    /// <summary>
    /// Gap fill: gives the tab pages of an editor page the page's look (visual-style background).
    /// </summary>
    public static class TabHelper
    {
        public static void Init(TabControl tabControl)
        {
            foreach (TabPage page in tabControl.TabPages)
            {
                page.UseVisualStyleBackColor = true;
            }
        }
    }
}
