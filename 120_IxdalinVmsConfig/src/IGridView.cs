/*
 * The base contract shared by the camera, ONVIF and recording grid views. Each view has an id,
 * takes list data, toggles its ONVIF and secondary recording columns, and exposes its UltraGrid
 * and active data row. It raises row, cell and filter events, and tracks column filtering
 * separately from global filtering.
 */
using System;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;

namespace Ixdalin.Vms.Config
{
    internal interface IGridView
    {
        string Id { get; }
        void SetListData(IListData listData);
        void SetColumnVisibilites(bool showOnvif, bool showSecondaryRecording);
        UltraGrid Grid { get; }

        event EventHandler<GridRowEventArgs> RowActivate;
        event EventHandler<GridRowEventArgs> RowChanged;
        event EventHandler<GridCellEventArgs> AfterCellUpdate;
        event EventHandler<GridBeforeCellUpdateEventArgs> BeforeCellUpdate;
        event EventHandler<EventArgs> ColumnFilterChanged;
        event EventHandler<EventArgs> AllFiltersCleared;

        UltraDataRow ActiveRow { get; }
        bool IsColumnFiltered { get; }
        bool IsGloballyFiltered { get; set; }
        void ClearFilters();
    }
}
