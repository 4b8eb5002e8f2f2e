/*
 * Bundles a grid row, its bound data row and the camera data, so callers can pass all three
 * together; the values are set only in the constructor.
 */
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model;

namespace Ixdalin.Vms.Config.CameraSetting
{
    internal class RowDataTuple
    {
        public UltraGridRow GridRow { get; private set; }
        public UltraDataRow DataRow { get; private set; }
        public CameraData Camera { get; private set; }

        public RowDataTuple(UltraGridRow gridRow, UltraDataRow dataRow, CameraData camera)
        {
            GridRow = gridRow;
            DataRow = dataRow;
            Camera = camera;
        }
    }
}
