using Ixdalin.Controls.Toolkit;
using Infragistics.Win.UltraWinGrid;
using ObjectRepository.Packages.EventsAndAlarms;

namespace Ixdalin.Vms.Config.AlarmConfiguration
{
    /// <summary>
    /// Cell data converter for alarm cameo cells.
    /// </summary>
    internal class AlarmCameoCellDataConverter : ICellDataConverter
    {
        /// <summary>
        /// Copies the contents inside the cell.
        /// </summary>
        /// <param name="cell">The cell.</param>
        public object GetCellData(UltraGridCell cell)
        {
            AlarmCameoDataObject cameoDataObject = cell.Value as AlarmCameoDataObject;
            // An empty cell, or a value of another type, copies as null.
            if (cameoDataObject == null)
            {
                return null;
            }

            // A new wrapper is returned so the copied value is not the same object as the cell's
            // value, and later edits to the source cell do not change what gets pasted.
            return
                new AlarmCameoDataObject(
                    cameoDataObject.CameoNode,
                    cameoDataObject.CameoAction,
                    cameoDataObject.PanoramicCameraPresetNumber);
        }

        /// <summary>
        /// Pastes the contents inside the cell.
        /// </summary>
        /// <param name="cell">The cell.</param>
        /// <param name="data">The content to paste.</param>
        public void SetCellData(UltraGridCell cell, object data)
        {
            AlarmCameoDataObject cameoDataObject = data as AlarmCameoDataObject;
            // Anything that is not an AlarmCameoDataObject, including null, clears the cell
            // instead of failing, so pasting data from a different kind of column leaves the cell
            // empty.
            cell.Value = cameoDataObject == null
                ? null
                : new AlarmCameoDataObject(
                    cameoDataObject.CameoNode,
                    cameoDataObject.CameoAction,
                    cameoDataObject.PanoramicCameraPresetNumber);
        }
    }
}
