/*
 * Hosts grid views as tab pages. CreateTabPage builds a page from a TabPageConfig and returns its
 * IGridView, which ShowTabPage then shows or hides by id. Pages can be selected by config, by
 * recorder type, or by display name with a selection. The view exposes the current view and tab
 * id, raises selection and tab-change events, and updates page data, enabled options and filters.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model;

namespace Ixdalin.Vms.Config
{
    internal interface IRecordingSettingView
    {
        UserControl Control { get; }
        IEnumerable<IGridView> Views { get; }

        IGridView CreateTabPage(TabPageConfig tabPageType, bool visible);
        void ShowTabPage(string id, bool show);

        void SelectTabPage(TabPageConfig tabPageType);
        void SelectRecorderType(CameraPageSelection selection);
        void SelectTabPage(string displayName, CameraPageSelection selection);

        IGridView CurrentView { get; }
        string CurrentTabId { get; }
        event EventHandler<SelectionChangeEventArgs> SelectionChanged;
        event EventHandler<TabChangeEventArgs> ActiveTabChanging;
        void UpdateTabPageData(TabPageConfig tabPageType);
        void EnableOptions(IEnumerable<CameraPageSelection> selections);

        /// <summary>
        /// Clears all column filters
        /// </summary>
        void ClearFilters();
        bool IsPowerViewerMode { get; }
    }
}
