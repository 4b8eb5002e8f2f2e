using System.Drawing;
using Infragistics.Win.UltraWinTree;

namespace Ixdalin.Controls.Toolkit.Extensions
{
    /// <summary>
    /// How a tree shows its selection.
    /// </summary>
    public static class UltraTreeExtensions
    {
        /// <summary>
        /// The selected nodes stay highlighted while the tree has no focus.
        /// </summary>
        public static void SetSelectionAlwaysColored(this UltraTree tree)
        {
            tree.HideSelection = false;
        }

        /// <summary>
        /// The tree shows no selection (e.g. a list of check boxes, where the ticks count).
        /// </summary>
        public static void SetNoFocus(this UltraTree tree)
        {
            tree.HideSelection = true;
        }

        /// <summary>
        /// The selected nodes are shown in the colours of an inactive selection.
        /// </summary>
        public static void SetSelectedInactive(this UltraTree tree)
        {
            tree.Override.SelectedNodeAppearance.BackColor = SystemColors.InactiveCaption;
            tree.Override.SelectedNodeAppearance.ForeColor = SystemColors.InactiveCaptionText;
        }
    }
}
