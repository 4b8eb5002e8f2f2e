using System.Windows.Forms;

namespace Ixdalin.Controls.Toolkit
{
    /// <summary>
    /// Interface for building context menus for <see cref="DataGrid"/>
    /// </summary>
    public interface IGridContextMenuBuilder
    {
        /// <summary>
        /// Builds context menu
        /// </summary>
        /// <param name="gridContext">grid context</param>
        /// <returns>built context menu</returns>
        ContextMenu BuildGridContextMenu(GridContext gridContext);
    }
}
