/*
 * Converts cells of an alarm grid column holding a sound media resource. Reading returns the row's
 * whole tag object. Writing copies the media resource from a given AlarmGridItem into the row's
 * own item and shows it as the cell value.
 */
using Ixdalin.Controls.Toolkit;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;

namespace Ixdalin.Vms.Config.AlarmConfiguration
{
    internal class WaveFileCellDataConverter : ICellDataConverter
    {
        #region ICellDataConverter Members

        public object GetCellData(UltraGridCell cell)
        {
            var row = cell.Row.ListObject as UltraDataRow;
            return row.Tag;
        }

        public void SetCellData(UltraGridCell cell, object data)
        {
            // Writing does nothing unless the row, its tag and the data are all present and the
            // tag and data are both AlarmGridItems.
            var row = cell.Row.ListObject as UltraDataRow;
            if (row == null)
            {
                return;
            }

            var rowObject = row.Tag as AlarmGridItem;
            if (rowObject == null)
            {
                return;
            }
            var alarmItem = data as AlarmGridItem;
            if (alarmItem == null)
            {
                return;
            }

            // Only the media resource is taken from the incoming item; the row keeps its own
            // AlarmGridItem.
            rowObject.AlarmSetting.MediaResource = alarmItem.AlarmSetting.MediaResource;
            cell.Value = alarmItem.AlarmSetting.MediaResource;
        }

        #endregion ICellDataConverter Members
    }
}
