using System;
using System.ComponentModel;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTree;

namespace Ixdalin.Controls.Toolkit.UltraGridTools.DropDownEditors
{
    /// <summary>Raised before a drop-down editor opens on a cell: the handler fills it for that cell.</summary>
    public class DroppingDownEventArgs : CancelEventArgs
    {
        public DroppingDownEventArgs(UltraGridCell cell)
        {
            Cell = cell;
        }

        public UltraGridCell Cell { get; private set; }
    }

    /// <summary>
    /// A drop-down editor of a grid column: its control (e.g. a tree) with a message row below, shown under the cell
    /// when the cell is clicked; the value chosen there goes into the cell when it closes.
    /// </summary>
    [DesignerCategory("")]
    public class DropDownControlWithMessage<TControl, TValue> : FrameWithMessage
        where TControl : Control
    {
        private ToolStripDropDown popup;
        private UltraGridCell cell;

        public DropDownControlWithMessage(TControl control)
        {
            Control = control;
            SetMainControl(control);
        }

        public TControl Control { get; private set; }

        public event EventHandler<DroppingDownEventArgs> DroppingDown;

        public virtual bool TryGetSelectedValue(out TValue value)
        {
            if (Control is DropDownUltraTree<TValue> tree)
            {
                return tree.TryGetSelectedValue(out value);
            }

            value = default(TValue);
            return false;
        }

        /// <summary>Opens the editor on the cell (the column's editor does this when the cell is clicked).</summary>
        public void DropDown(UltraGridCell targetCell)
        {
            var args = new DroppingDownEventArgs(targetCell);
            DroppingDown?.Invoke(this, args);
            if (args.Cancel)
            {
                return;
            }

            cell = targetCell;
            popup = new ToolStripDropDown { AutoSize = false, Size = new System.Drawing.Size(Math.Max(MinimumSize.Width, 200), Math.Max(MinimumSize.Height, 150)) };
            popup.Items.Add(new ToolStripControlHost(this) { AutoSize = false, Size = popup.Size });
            popup.Show(Cursor.Position);
        }

        /// <summary>Closes the editor; a chosen value goes into the cell.</summary>
        public void CloseDropDown()
        {
            if (cell != null && TryGetSelectedValue(out TValue value))
            {
                cell.Value = value;
            }

            cell = null;
            popup?.Close();
        }
    }

    /// <summary>A tree whose nodes stand for values (a node's value is given by the value selector).</summary>
    [DesignerCategory("")]
    public class DropDownUltraTree<TValue> : UltraTree
    {
        private readonly Func<UltraTreeNode, TValue> valueOfNode;

        public DropDownUltraTree(Func<UltraTreeNode, TValue> valueOfNode)
        {
            this.valueOfNode = valueOfNode;
        }

        public bool TryGetSelectedValue(out TValue value)
        {
            UltraTreeNode node = SelectedNodes.Count == 1 ? SelectedNodes[0] : null;
            value = node == null ? default(TValue) : valueOfNode(node);
            return node != null;
        }

        /// <summary>Selects and shows the node of the value (none for a value no node has).</summary>
        public void SetSelectedValue(TValue value)
        {
            ActiveNode = Find(Nodes, value);
        }

        private UltraTreeNode Find(TreeNodesCollection nodes, TValue value)
        {
            foreach (UltraTreeNode node in nodes)
            {
                UltraTreeNode found = Equals(valueOfNode(node), value) ? node : Find(node.Nodes, value);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }
    }

    public static class DropDownEditorExtensions
    {
        /// <summary>Makes the drop-down the editor of the column: a click into one of its cells opens it there.</summary>
        public static void InstallDropDownEditor<TControl, TValue>(this UltraGridColumn column, DropDownControlWithMessage<TControl, TValue> dropDown)
            where TControl : Control
        {
            column.CellActivation = Activation.ActivateOnly;
            column.Band.Layout.Grid.ClickCell += (s, e) =>
            {
                if (e.Cell.Column == column)
                {
                    dropDown.DropDown(e.Cell);
                }
            };
        }
    }
}
