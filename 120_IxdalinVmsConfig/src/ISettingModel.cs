/*
 * The model behind the grid pages. It holds the list data and an UltraDataSource, and loads grid
 * data for one page id or for all pages. Row values are written and checked by key, with checks
 * returning extra information through resultInfo. It also reports row counts, filtering, and
 * whether ONVIF cameras or secondary recording are configured.
 */
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model;
using Infragistics.Win.UltraWinDataSource;
using System.Collections.Generic;

namespace Ixdalin.Vms.Config
{
    internal interface ISettingModel
    {
        IListData ListData { get; }
        UltraDataSource DataSource { get; set; }
        void LoadGridData(string id);

        /// <summary>
        /// Loads the data for all pages
        /// </summary>
        void LoadPages();

        void Reset();
        IEnumerable<TabPageConfig> TabPages { get; }
        void ChangeDataValues(UltraDataRow row, string key, object value);

        bool DataAvailable(CameraPageSelection selection);
        bool CheckDataValues(UltraDataRow row, string key, object value, out object resultInfo);
        int NumberOfRows { get; }
        int TotalRows { get; }
        bool IsFiltered { get; }

        bool OnvifCamerasConfigured { get; }
        bool SecondaryRecordingConfigured { get; }
    }
}
