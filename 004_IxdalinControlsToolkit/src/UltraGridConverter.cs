using Infragistics.Win.UltraWinGrid;

namespace Ixdalin.Controls.Toolkit
{
    /// <summary>
    /// Converts cell data when setting cell data or/and retrieving cell display text.
    /// </summary>
    public interface ICellDataConverter
    {
        /// <summary>
        /// Convert cell data when retrieving cell data
        /// </summary>
        /// <param name="cell">cell</param>
        /// <returns>converted cell data</returns>
        object GetCellData(UltraGridCell cell);

        /// <summary>
        /// Convert cell data when setting cell data
        /// </summary>
        /// <param name="cell"></param>
        /// <param name="data"></param>
        void SetCellData(UltraGridCell cell, object data);
    }

    /// <summary>
    /// Converts cell data to display text
    /// </summary>
    public interface ICellTextConverter
    {
        /// <summary>
        /// Convert cell data to display text
        /// </summary>
        /// <param name="cell"></param>
        /// <returns></returns>
        string GetText(UltraGridCell cell);
    }
}
