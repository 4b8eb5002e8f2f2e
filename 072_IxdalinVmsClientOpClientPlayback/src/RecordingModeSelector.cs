/*
 * Drop-down list of recording modes tied to a TimelineGotoRecordingViewModel. Choosing an item
 * writes SelectedMode, and any property change on the view model re-reads IsEnabled. It also
 * follows host appearance changes. Dispose removes both subscriptions.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.ComponentModel;
using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Vms.Client.OpClient.Playback.TimelineService;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;

namespace Ixdalin.Vms.Client.OpClient.Playback.PlaybackTools
{
    internal class RecordingModeSelector : UltraComboEditor
    {
        private readonly TimelineGotoRecordingViewModel viewModel;

        public RecordingModeSelector(TimelineGotoRecordingViewModel viewModel)
        {
            this.viewModel = viewModel;

            InitializeComponent();
            Init();
        }

        /// <summary>
        /// Makes the editor a fixed-size, non-editable drop-down list and subscribes to host
        /// appearance changes.
        /// </summary>
        private void InitializeComponent()
        {
            ((ISupportInitialize)this).BeginInit();
            DropDownListWidth = -1;
            DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            Nullable = false;
            Size = new Size(128, 21);
            ((ISupportInitialize)this).EndInit();

            GuiHost.Application.Appearance.Changed += OnAppearanceChanged;
        }

        private void Init()
        {
            Items.Add(RecordingMode.Alarm, Resources.IDS_ALARM);
            Items.Add(RecordingMode.Continuous, Resources.IDS_CONTINUOUS);
            Items.Add(RecordingMode.Motion, Resources.IDS_MOTION);
            Items.Add(RecordingMode.Protected, Resources.IDS_PROTECTED);
            Items.Add(RecordingMode.VideoLoss, Resources.IDS_VIDEOLOSS);

            // Preselects the item whose value equals the view model's current mode; if none
            // matches, FirstOrDefault yields null and nothing is selected.
            SelectedItem = Items.Cast<ValueListItem>().FirstOrDefault(item => (RecordingMode)item.DataValue == viewModel.SelectedMode);

            viewModel.PropertyChanged += OnViewModelPropertyChanged;

            UpdateEnabledState();
        }

        /// <summary>
        /// Reacts to every property change, SelectedMode included, not only to IsEnabled.
        /// </summary>
        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            UpdateEnabledState();
        }

        private void OnAppearanceChanged(HostApplication.Api.Appearance appearance)
        {
            appearance.ApplyTo(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                GuiHost.Application.Appearance.Changed -= OnAppearanceChanged;
                viewModel.PropertyChanged -= OnViewModelPropertyChanged;
            }
            base.Dispose(disposing);
        }

        protected override void OnSelectionChanged(EventArgs args)
        {
            base.OnSelectionChanged(args);
            // Writes the chosen mode back to the view model, whose GotoNext and GotoPrevious
            // commands jump by SelectedMode.
            viewModel.SelectedMode = (RecordingMode)SelectedItem.DataValue;
        }

        private void UpdateEnabledState()
        {
            Enabled = viewModel.IsEnabled;
        }
    }
}
