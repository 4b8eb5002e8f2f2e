using Infragistics.Win.UltraWinTree;

namespace Ixdalin.Controls.Toolkit
{
    /// <summary>
    /// A <see cref="GuiTreeController"/> over an <see cref="Infragistics.Win.UltraWinTree.UltraTree"/>.
    /// </summary>
    public class UltraTreeController : GuiTreeController
    {
        public UltraTreeController(UltraTree tree)
            : base(new GuiTree(tree))
        {
        }

        /// <summary>
        /// The tree control.
        /// </summary>
        public UltraTree UltraTree
        {
            get { return (UltraTree)this.GuiTree.RealTree; }
        }
    }
}
