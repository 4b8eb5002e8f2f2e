/*
 * Bundles a row and column integer pair, filled by the constructor, for use inside the assembly.
 */
namespace Ixdalin.Vms.OpClient.Keyboard.LogicalTreeMode.ModeImp
{
    internal class ScrollListKeyPressEventArgs
    {
        internal int row;
        internal int column;

        /// <summary>
        /// Accepts any values, including negatives; the fields stay writable afterwards.
        /// </summary>
        internal ScrollListKeyPressEventArgs(int row, int column)
        {
            this.row = row;
            this.column = column;
        }
    }
}
