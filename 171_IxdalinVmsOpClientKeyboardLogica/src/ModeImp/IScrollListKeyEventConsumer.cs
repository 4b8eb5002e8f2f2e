/*
 * Declares the key-press callback of a scroll-list panel and its argument, which carries the
 * pressed key's row and the panel column (0 left, 1 right).
 */
using System;

namespace Ixdalin.Vms.OpClient.Keyboard.LogicalTreeMode.ModeImp
{
    interface IScrollListKeyEventConsumer
    {
        void OnKeyPress(ScrollListKeyPressEventArgs args);
    }

    internal class ScrollListKeyPressEventArgs : EventArgs
    {
        internal readonly int row;
        internal readonly int column;

        internal ScrollListKeyPressEventArgs(int row, int column) {
            this.row = row;
            this.column = column;
        }
    }
}
