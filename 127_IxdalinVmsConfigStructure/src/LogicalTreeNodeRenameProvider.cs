using Ixdalin.Controls.Toolkit;
using Ixdalin.Vms.Config.SharedMenuProviders;
using Ixdalin.Vms.Config.TooltipProvider;
using Ixdalin.Vms.Config.TreeNodeEditing;
using System;

namespace Ixdalin.Vms.Config.Structure
{
    /// <summary>
    /// Rename provider for the logical tree that never renames; every rename request only shows the
    /// message passed in at construction.
    /// </summary>
    internal class LogicalTreeNodeRenameProvider : RenameProvider
    {
        private string disabledMessageText;

        internal LogicalTreeNodeRenameProvider(GuiTreeController tree, string disabledMessageText, ITreeNodeEditInfoProvider treeNodeEditingForPowerViewer)
            : base(tree, treeNodeEditingForPowerViewer)
        {
            this.disabledMessageText = disabledMessageText;
        }

        /// <summary>
        /// A disabled logical tree should not allow renaming of any logical node as it does not exist within the logical view.
        /// </summary>
        protected override void OnRenameImp(object sender, EventArgs e)
        {
            // Replaces the base rename behaviour entirely, so no node name changes here.
            Ixdalin.HostApplication.GuiHost.MessageBox.Show(this.disabledMessageText);
        }
    }
}
