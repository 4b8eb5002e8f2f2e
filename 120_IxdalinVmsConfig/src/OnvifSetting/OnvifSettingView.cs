/*
 * Shows cameras in an Infragistics grid backed by an UltraDataSource, with the columns split into
 * camera, audio and live-video groups. The constructor builds the controls, attaches a column
 * filter helper and registers a Load handler. On Load, outside design mode, that handler sets up
 * column captions, value lists and the context menu. SetListData fills a master audio list. Each
 * time the audio dropdown opens, the shared audio value list is rebuilt from that master list,
 * keeping only devices at the row camera's network address. Cell edits are checked before update
 * (number conflicts, camera name) and passed on to the base view after change.
 */
namespace Ixdalin.Vms.Config.OnvifSetting
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Ixdalin.Controls.Toolkit;
    using Ixdalin.Controls.Toolkit.UltraGridTools;
    using Ixdalin.HostApplication.GuiHost;
    using Ixdalin.Vms.Frontend.Shared.ConfigurationApi;
    using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model;
    using Infragistics.Win;
    using Infragistics.Win.UltraWinDataSource;
    using Infragistics.Win.UltraWinGrid;
    using ObjectRepository.Packages.Vms;
    using Appearance = Infragistics.Win.Appearance;
    using AutoCompleteMode = Infragistics.Win.AutoCompleteMode;
    using ColumnStyle = Infragistics.Win.UltraWinGrid.ColumnStyle;

    internal class OnvifSettingView : CameraAndOnvifBaseView
    {
        #region private fields

        /// <summary>
        /// Group keys used both when InitializeComponent creates the groups and when InitCameraGrid
        /// sets their captions.
        /// </summary>
        private const string GrpCamera = "CameraGroup";
        private const string GrpAudio = "AudioGroup";
        private const string GrpLiveVideo = "LiveVideoGroup";
        /// <summary>
        /// Column keys shared by the data source columns, the grid columns and GridHelper lookups;
        /// ColAudioList is the key of the grid value list that holds the audio choices.
        /// </summary>
        private const string ColLocation = "Location";
        private const string ColEncoder = "Encoder";
        private const string ColNetworkaddress = "NetworkAddress";
        private const string ColAudioDevice = "AudioDevice";
        private const string ColAudioList = "AudioList";
        /// <summary>
        /// Copy of every audio item set by SetAudioList, including the leading no-audio entry; the
        /// dropdown clears and refills the shared list for each row, so this copy keeps the full
        /// set.
        /// </summary>
        private readonly List<ValueListItem> completeAudioList = new List<ValueListItem>();
        private GridContextMenuHelper cm;
        private GridSelectAllContextMenuHelper cp;
        /// <summary>
        /// Created once in the constructor; its predicate reads IsGloballyFiltered each time it is
        /// called, not when the helper is created.
        /// </summary>
        private readonly UltraGridColumnFilterHelper columnFilterHelper;
        private IContainer components;
        private UltraGrid onvifSettingGrid;
        private UltraDataSource onvifDataSource;

        #endregion

        #region public constructors

        public OnvifSettingView(string id)
            : base(id)
        {
            this.InitData();
            this.InitializeComponent();
            // InitializeComponent has to run first, because the filter helper needs the grid
            // instance that it creates.
            this.columnFilterHelper = new UltraGridColumnFilterHelper(this.onvifSettingGrid, () => this.IsGloballyFiltered);
            this.columnFilterHelper.ColumnFilterChanged += this.OnColumnFilterChanged;
            this.columnFilterHelper.AllFiltersCleared += this.OnAllFiltersCleared;
            // Grid setup is left to Load so that instances in the designer, where DesignMode is
            // true, skip it.
            this.Load += this.OnCameraSettingControlLoad;
            this.Grid = this.onvifSettingGrid;
        }

        private void InitData()
        {
        }
        #endregion

        #region protected properties

        protected override UltraDataSource DataSource
        {
            get { return this.onvifDataSource; }
        }

        protected override UltraGrid DataGrid
        {
            get { return this.onvifSettingGrid; }
        }

        #endregion

        /// <summary>
        /// Only an OnvifModel changes anything; any other list data, or null, is ignored.
        /// </summary>
        protected override void SetListData(IListData listData)
        {
            OnvifModel model = listData as OnvifModel;
            if (model != null)
            {
                this.SetAudioList(model.Audios);
            }
        }
        private void OnCameraSettingControlLoad(object sender, EventArgs e)
        {
            if (!this.DesignMode)
            {
                this.InitCameraGrid();
                this.InitContextMenu();
            }
        }
        /// <summary>
        /// Menu order is filter entries, a separator, select-all entries, then this view's own
        /// entries.
        /// </summary>
        private void InitContextMenu()
        {
            this.cp = new GridSelectAllContextMenuHelper(this.onvifSettingGrid);
            this.cm = new GridContextMenuHelper(this.onvifSettingGrid);
            this.cm.AddMenuBuilder(this.columnFilterHelper);
            this.cm.AddSeparator();
            this.cm.AddMenuBuilder(this.cp);
            this.cm.AddMenuBuilder(this);
        }

        /// <summary>
        /// Needs the columns and groups created by InitializeComponent, since GetCol and GetGroup
        /// find them by key. The audio value list is registered here under ColAudioList, and both
        /// SetAudioList and the dropdown handler look it up by that key.
        /// </summary>
        private void InitCameraGrid()
        {
            GridHelper.Init(this.onvifSettingGrid, false);
            GridHelper.SetAppearance(this.onvifSettingGrid, GuiHost.Application.Appearance);
            this.onvifSettingGrid.Dock = DockStyle.Fill;
            this.onvifDataSource.Band.Columns[ColAudioDevice].DataType = typeof(AudioData);
            this.onvifDataSource.Band.Columns[ColLiveProfile].DataType = typeof(OnvifProfileData);
            GridHelper.GetGroup(this.onvifSettingGrid, GrpLiveVideo).Header.Caption = Resource.LiveGroup;
            GridHelper.GetGroup(this.onvifSettingGrid, GrpCamera).Header.Caption = Resource.Camera;
            GridHelper.GetGroup(this.onvifSettingGrid, GrpAudio).Header.Caption = Resource.AudioGroup;
            GridHelper.GetCol(this.onvifSettingGrid, ColCamera).SortIndicator = SortIndicator.Ascending;
            GridHelper.GetCol(this.onvifSettingGrid, ColCamera).Nullable = Infragistics.Win.UltraWinGrid.Nullable.Null;
            GridHelper.GetCol(this.onvifSettingGrid, ColCamera).Header.Caption = Resource.Camera;
            GridHelper.GetCol(this.onvifSettingGrid, ColEncoder).Header.Caption = Resource.Encoder;
            GridHelper.GetCol(this.onvifSettingGrid, ColLocation).Header.Caption = Resource.Location;
            GridHelper.GetCol(this.onvifSettingGrid, ColNumber).Header.Caption = Resource.Number;
            GridHelper.GetCol(this.onvifSettingGrid, ColNumber).InvalidValueBehavior = InvalidValueBehavior.RevertValue;
            // Limits the number to 1..9999; together with RevertValue, an invalid entry restores
            // the previous value.
            GridHelper.SetIntCol(this.onvifSettingGrid, ColNumber, 1, 9999);
            GridHelper.GetCol(this.onvifSettingGrid, ColNetworkaddress).Header.Caption = Resource.NetworkAddress;
            GridHelper.SetIpComparer(this.onvifSettingGrid, ColNetworkaddress);
            GridHelper.GetCol(this.onvifSettingGrid, ColAudioDevice).ValueList = this.onvifSettingGrid.DisplayLayout.ValueLists.Add(ColAudioList);
            GridHelper.GetCol(this.onvifSettingGrid, ColAudioDevice).SortComparer = new DisplayNameComparer();
            GridHelper.GetCol(this.onvifSettingGrid, ColAudioDevice).Header.Caption = Resource.AudioDevice;
            GridHelper.GetCol(this.onvifSettingGrid, ColLiveProfile).ValueList = this.onvifSettingGrid.DisplayLayout.ValueLists.Add(ColLiveProfile);
            GridHelper.GetCol(this.onvifSettingGrid, ColLiveProfile).Header.Caption = Resource.LiveProfile;
            // The true argument matches the one the dropdown handler passes along with the
            // camera's live profile.
            this.RecreateLiveOrRecordingProfileDropDown(true);
        }

        /// <summary>
        /// Clears the target before copying, so repeated calls replace its contents instead of
        /// appending; only item references are added.
        /// </summary>
        private static void FillCompleteList(ValueList audioList, List<ValueListItem> to)
        {
            to.Clear();
            foreach (ValueListItem t in audioList.ValueListItems)
            {
                to.Add(t);
            }
        }

        /// <summary>
        /// Puts the no-audio entry first, then each device in input order. For example, two devices
        /// give three items, with index 0 as the null entry. The result is then copied into
        /// completeAudioList.
        /// </summary>
        private void SetAudioList(IEnumerable<AudioData> audioDevices)
        {
            ValueList audioList = this.onvifSettingGrid.DisplayLayout.ValueLists[ColAudioList];
            audioList.ValueListItems.Clear();
            audioList.ValueListItems.Add(GetNullAudio());
            foreach (AudioData audioDevice in audioDevices)
            {
                audioList.ValueListItems.Add(audioDevice);
            }
            GridHelper.GetCol(this.onvifSettingGrid, ColAudioDevice).ValueList = audioList;
            FillCompleteList(audioList, this.completeAudioList);
        }

        /// <summary>
        /// Builds a new item whose DataValue is null; SelectAudioItem and AddAudioItems treat that
        /// null as "no audio".
        /// </summary>
        private static ValueListItem GetNullAudio()
        {
            return new ValueListItem(null, Resource.NoAudioAssigned);
        }

        /// <summary>
        /// Selects the first matching item: a null audio matches the null-valued entry, otherwise
        /// DataObjectId must be equal. If nothing matches, SelectedIndex is left as it was.
        /// </summary>
        private static void SelectAudioItem(ValueList audioList, AudioData audio)
        {
            for (int i = 0; i < audioList.ValueListItems.Count; i++)
            {
                var valueListItem = audioList.ValueListItems[i];
                if (audio == null && valueListItem.DataValue == null)
                {
                    audioList.SelectedIndex = i;
                    break;
                }

                if (audio != null && valueListItem.DataValue != null && ((AudioData)valueListItem.DataValue).DataObjectId.Equals(audio.DataObjectId))
                {
                    audioList.SelectedIndex = i;
                    break;
                }
            }
        }

        /// <summary>
        /// Keeps the no-audio entry plus the master-list devices whose NetworkAddress equals the
        /// camera's. Master entries with a null value are skipped, so the no-audio entry appears
        /// only once. Example: a camera at address A with master list [none, dev@A, dev@B] gives
        /// [none, dev@A].
        /// </summary>
        private void AddAudioItems(ValueList audioList, CameraData camera)
        {
            audioList.ValueListItems.Clear();
            audioList.ValueListItems.Add(GetNullAudio());
            foreach (ValueListItem value in this.completeAudioList)
            {
                if (value.DataValue != null)
                {
                    AudioData data = (AudioData)value.DataValue;
                    if (camera.NetworkAddress.Equals(data.NetworkAddress))
                    {
                        audioList.ValueListItems.Add(data);
                    }
                }
            }
        }

        /// <summary>
        /// The underlying data row's Tag holds the CameraData, so each dropdown is rebuilt for that
        /// row's camera just before it opens.
        /// </summary>
        private void OnGridBeforeCellListDropDown(object sender, CancelableCellEventArgs e)
        {
            if (e.Cell.Column.Key == ColLiveProfile)
            {
                CameraData camera = (CameraData)GridHelper.GetDataRow(e.Cell).Tag;
                this.RecreateLiveOrRecordingProfileDropDown(camera, true);
                this.SelectLiveOrRecordingProfileItem(camera.OnvifLiveProfile, true);
            }
            else if (e.Cell.Column.Key == ColAudioDevice)
            {
                CameraData camera = (CameraData)GridHelper.GetDataRow(e.Cell).Tag;
                ValueList audioList = this.onvifSettingGrid.DisplayLayout.ValueLists[ColAudioList];
                audioList.ValueListItems.Clear();
                this.AddAudioItems(audioList, camera);
                // Highlights the cell's current device, or the no-audio entry when the cell holds
                // no AudioData.
                SelectAudioItem(audioList, e.Cell.Value as AudioData);
            }
        }

        /// <summary>
        /// A live-profile change reaches the base handler only when the value is non-null. Every
        /// other column is passed to OnAfterCellUpdate together with its data row.
        /// </summary>
        private void OnGridCellChange(object sender, CellEventArgs e)
        {
            object value = GridHelper.GetCellValue<object>(e.Cell);
            if (e.Cell.Column.Key == ColLiveProfile)
            {
                if (value != null)
                {
                    this.ChangeLiveOrRecordingProfile(e, value, true);
                }
            }
            else
            {
                UltraDataRow row = GridHelper.GetDataRow(e.Cell);
                this.OnAfterCellUpdate(e.Cell.Column.Key, value, row);
            }
        }

        private void OnGridBeforeCellUpdate(object sender, BeforeCellUpdateEventArgs e)
        {
            // A null or DBNull number is rejected. If another camera already has the number, the
            // user is asked about switching and this edit is cancelled either way, so the cell
            // never takes the value directly.
            if (e.Cell.Column.Key == ColNumber)
            {
                if (e.NewValue == null || e.NewValue is DBNull)
                {
                    e.Cancel = true;
                    return;
                }

                int number = (int)e.NewValue;
                UltraDataRow row = (UltraDataRow)e.Cell.Row.ListObject;
                var tag = (CameraData)row.Tag;

                var existingCamera = this.OnFindCamera(tag, number);
                if (existingCamera != null)
                {
                    this.AskToSwitchLogicalNumber(tag, existingCamera, number);
                    e.Cancel = true;
                }
                else
                {
                    e.Cancel = false;
                }
            }

            // The name check gets a flag that is true only for Flexidome encoders; when the row
            // has no CameraData tag, the ?. chain yields null and the flag is false.
            if (e.Cell.Column.Key == ColCamera)
            { 
                var dataRow = GridHelper.GetDataRow(e.Cell).Tag as CameraData;
                string newName = e.NewValue as string;
                e.Cancel = !this.VerifyCameraName(newName, dataRow?.Encoder.EncoderType.ChipSet == ChipSet.Flexidome);
            }
        }
        /// <summary>
        /// Passes the active row's UltraDataRow to the base view, or null when the list object is
        /// some other type.
        /// </summary>
        private void OnGridAfterRowActivate(object sender, EventArgs e)
        {
            UltraDataRow activeRow = this.onvifSettingGrid.ActiveRow.ListObject as UltraDataRow;
            this.OnRowActivate(activeRow);
        }
        public override void ClearFilters()
        {
            this.columnFilterHelper.ClearAllFilters();
        }
        /// <summary>
        /// Commits the chosen value and leaves edit mode once the list closes, so the selection
        /// takes effect without moving focus.
        /// </summary>
        private void OnAfterCellListCloseUp(object sender, CellEventArgs e)
        {
            this.Grid.PerformAction(UltraGridAction.Update);
            this.Grid.PerformAction(UltraGridAction.ExitEditMode);
        }

        #region Component Designer generated code

        /// <summary>
        /// Disposes the designer container, which owns the data source, before the base cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the data source columns and the grid band with its three groups. The number
        /// column is typed int, while the audio and profile columns start as object until
        /// InitCameraGrid retypes them. The encoder, network address and location columns are
        /// activate-only. The grid event handlers are attached at the end.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            UltraDataColumn ultraDataColumn20 = new UltraDataColumn(ColEncoder);
            UltraDataColumn ultraDataColumn24 = new UltraDataColumn(ColCamera);
            UltraDataColumn ultraDataColumn21 = new UltraDataColumn(ColNetworkaddress);
            UltraDataColumn ultraDataColumn23 = new UltraDataColumn(ColLocation);
            UltraDataColumn ultraDataColumn26 = new UltraDataColumn(ColNumber);
            UltraDataColumn ultraDataColumn25 = new UltraDataColumn(ColAudioDevice);
            UltraDataColumn ultraDataColumn27 = new UltraDataColumn(ColLiveProfile);

            Appearance appearance4 = new Appearance();
            UltraGridBand ultraGridBand4 = new UltraGridBand("Band 0", -1);
            UltraGridColumn ultraGridColumn30 = new UltraGridColumn(ColEncoder, -1, null, 6293720, 0, 0);
            UltraGridColumn ultraGridColumn31 = new UltraGridColumn(ColCamera, -1, null, 6293720, 1, 0);
            UltraGridColumn ultraGridColumn32 = new UltraGridColumn(ColNetworkaddress, -1, null, 6293720, 2, 0, 0, SortIndicator.Ascending, false);
            UltraGridColumn ultraGridColumn33 = new UltraGridColumn(ColLocation, -1, null, 6293720, 3, 0);
            UltraGridColumn ultraGridColumn34 = new UltraGridColumn(ColNumber, -1, null, 6293720, 4, 0);
            UltraGridColumn ultraGridColumn35 = new UltraGridColumn(ColAudioDevice, -1, null, 6293722, 0, 0);
            UltraGridColumn ultraGridColumn36 = new UltraGridColumn(ColLiveProfile, -1, null, 6293721, 0, 0);

            UltraGridGroup ultraGridGroup4 = new UltraGridGroup(GrpCamera, 6293720);
            UltraGridGroup ultraGridGroup5 = new UltraGridGroup(GrpLiveVideo, 6293721);
            Appearance appearance2 = new Appearance();
            UltraGridGroup ultraGridGroup6 = new UltraGridGroup(GrpAudio, 6293722);
            Appearance appearance3 = new Appearance();
            Appearance appearance7 = new Appearance();
            Appearance appearance14 = new Appearance();
            Appearance appearance10 = new Appearance();
            Appearance appearance18 = new Appearance();
            Appearance appearance15 = new Appearance();
            Appearance appearance8 = new Appearance();
            Appearance appearance17 = new Appearance();
            Appearance appearance16 = new Appearance();
            Appearance appearance12 = new Appearance();
            Appearance appearance20 = new Appearance();

            this.onvifDataSource = new UltraDataSource(this.components);
            this.onvifSettingGrid = new UltraGrid();
            ((ISupportInitialize)(this.onvifDataSource)).BeginInit();
            ((ISupportInitialize)(this.onvifSettingGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // onvifDataSource
            // 
            ultraDataColumn26.DataType = typeof(int);
            ultraDataColumn25.DataType = typeof(object);
            ultraDataColumn27.DataType = typeof(object);
            this.onvifDataSource.Band.Columns.AddRange(new object[] {
            ultraDataColumn20,
            ultraDataColumn24,
            ultraDataColumn21,
            ultraDataColumn23,
            ultraDataColumn26,
            ultraDataColumn25,
            ultraDataColumn27});
            this.onvifDataSource.UseBindingSource = true;
            // 
            // onvifSettingGrid
            // 
            this.onvifSettingGrid.DataSource = this.onvifDataSource;
            appearance4.BorderColor = SystemColors.ControlDark;
            this.onvifSettingGrid.DisplayLayout.Appearance = appearance4;
            ultraGridColumn30.AutoCompleteMode = AutoCompleteMode.None;
            ultraGridColumn30.CellActivation = Activation.ActivateOnly;
            ultraGridColumn30.Width = 106;
            ultraGridColumn31.Width = 104;
            ultraGridColumn32.AutoCompleteMode = AutoCompleteMode.None;
            ultraGridColumn32.CellActivation = Activation.ActivateOnly;
            ultraGridColumn32.Width = 113;
            ultraGridColumn33.AutoCompleteMode = AutoCompleteMode.None;
            ultraGridColumn33.CellActivation = Activation.ActivateOnly;
            ultraGridColumn33.Width = 165;
            ultraGridColumn34.Width = 58;
            ultraGridColumn35.Style = ColumnStyle.DropDownList;
            ultraGridColumn36.Style = ColumnStyle.DropDownList;
            ultraGridColumn36.Width = 137;
            ultraGridBand4.Columns.AddRange(new object[] {
            ultraGridColumn30,
            ultraGridColumn31,
            ultraGridColumn32,
            ultraGridColumn33,
            ultraGridColumn34,
            ultraGridColumn35,
            ultraGridColumn36});
            ultraGridGroup4.Key = GrpCamera;
            appearance2.BackColor2 = Color.LightGreen;
            ultraGridGroup5.Header.Appearance = appearance2;
            ultraGridGroup5.Header.VisiblePosition = 2;
            ultraGridGroup5.Key = GrpLiveVideo;
            ultraGridGroup6.Header.VisiblePosition = 1;
            ultraGridGroup6.Key = GrpAudio;
            ultraGridBand4.Groups.AddRange(new UltraGridGroup[] {
            ultraGridGroup4,
            ultraGridGroup5,
            ultraGridGroup6});
            this.onvifSettingGrid.DisplayLayout.BandsSerializer.Add(ultraGridBand4);
            this.onvifSettingGrid.DisplayLayout.BorderStyle = UIElementBorderStyle.Solid;
            this.onvifSettingGrid.DisplayLayout.CaptionVisible = DefaultableBoolean.False;
            appearance7.BackColor = SystemColors.ActiveBorder;
            appearance7.BackColor2 = SystemColors.ControlDark;
            appearance7.BackGradientStyle = GradientStyle.Vertical;
            appearance7.BorderColor = SystemColors.Window;
            this.onvifSettingGrid.DisplayLayout.GroupByBox.Appearance = appearance7;
            appearance14.ForeColor = SystemColors.GrayText;
            this.onvifSettingGrid.DisplayLayout.GroupByBox.BandLabelAppearance = appearance14;
            this.onvifSettingGrid.DisplayLayout.GroupByBox.BorderStyle = UIElementBorderStyle.Solid;
            appearance10.BackColor = SystemColors.ControlLightLight;
            appearance10.BackColor2 = SystemColors.Control;
            appearance10.BackGradientStyle = GradientStyle.Horizontal;
            appearance10.ForeColor = SystemColors.GrayText;
            this.onvifSettingGrid.DisplayLayout.GroupByBox.PromptAppearance = appearance10;
            this.onvifSettingGrid.DisplayLayout.MaxColScrollRegions = 1;
            this.onvifSettingGrid.DisplayLayout.MaxRowScrollRegions = 1;
            appearance18.BackColor = SystemColors.Window;
            appearance18.ForeColor = SystemColors.ControlText;
            this.onvifSettingGrid.DisplayLayout.Override.ActiveCellAppearance = appearance18;
            appearance15.BackColor = SystemColors.Highlight;
            appearance15.ForeColor = SystemColors.HighlightText;
            this.onvifSettingGrid.DisplayLayout.Override.ActiveRowAppearance = appearance15;
            this.onvifSettingGrid.DisplayLayout.Override.BorderStyleCell = UIElementBorderStyle.Dotted;
            this.onvifSettingGrid.DisplayLayout.Override.BorderStyleRow = UIElementBorderStyle.Dotted;
            appearance8.BackColor = SystemColors.Window;
            this.onvifSettingGrid.DisplayLayout.Override.CardAreaAppearance = appearance8;
            appearance17.BorderColor = Color.Silver;
            appearance17.TextTrimming = TextTrimming.EllipsisCharacter;
            this.onvifSettingGrid.DisplayLayout.Override.CellAppearance = appearance17;
            this.onvifSettingGrid.DisplayLayout.Override.CellClickAction = CellClickAction.Edit;
            this.onvifSettingGrid.DisplayLayout.Override.CellPadding = 0;
            appearance16.BackColor = SystemColors.Control;
            appearance16.BackColor2 = SystemColors.ControlDark;
            appearance16.BackGradientAlignment = GradientAlignment.Element;
            appearance16.BackGradientStyle = GradientStyle.Horizontal;
            appearance16.BorderColor = SystemColors.Window;
            this.onvifSettingGrid.DisplayLayout.Override.GroupByRowAppearance = appearance16;
            appearance12.TextHAlignAsString = "Left";
            this.onvifSettingGrid.DisplayLayout.Override.HeaderAppearance = appearance12;
            this.onvifSettingGrid.DisplayLayout.Override.HeaderClickAction = HeaderClickAction.SortMulti;
            this.onvifSettingGrid.DisplayLayout.Override.HeaderStyle = HeaderStyle.WindowsXPCommand;
            appearance20.BackColor = SystemColors.Window;
            appearance20.BorderColor = Color.Silver;
            this.onvifSettingGrid.DisplayLayout.Override.RowAppearance = appearance20;
            this.onvifSettingGrid.DisplayLayout.Override.RowSelectors = DefaultableBoolean.False;
            appearance3.BackColor = SystemColors.ControlLight;
            this.onvifSettingGrid.DisplayLayout.Override.TemplateAddRowAppearance = appearance3;
            this.onvifSettingGrid.DisplayLayout.ScrollBounds = ScrollBounds.ScrollToFill;
            this.onvifSettingGrid.DisplayLayout.ScrollStyle = ScrollStyle.Immediate;
            this.onvifSettingGrid.DisplayLayout.ViewStyle = ViewStyle.SingleBand;
            this.onvifSettingGrid.Dock = DockStyle.Fill;
            this.onvifSettingGrid.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.onvifSettingGrid.Location = new Point(0, 0);
            this.onvifSettingGrid.Name = "onvifSettingGrid";
            this.onvifSettingGrid.Size = new Size(842, 554);
            this.onvifSettingGrid.TabIndex = 0;
            this.onvifSettingGrid.Text = "ultraGrid1";
            this.onvifSettingGrid.UpdateMode = UpdateMode.OnCellChangeOrLostFocus;
            this.onvifSettingGrid.AfterRowActivate += this.OnGridAfterRowActivate;
            this.onvifSettingGrid.CellChange += this.OnGridCellChange;
            this.onvifSettingGrid.BeforeCellListDropDown += this.OnGridBeforeCellListDropDown;
            this.onvifSettingGrid.BeforeCellUpdate += this.OnGridBeforeCellUpdate;
            this.onvifSettingGrid.AfterCellListCloseUp += this.OnAfterCellListCloseUp;

            // 
            // OnvifSettingView
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.onvifSettingGrid);
            this.Name = "OnvifSettingView";
            this.Size = new Size(842, 554);
            ((ISupportInitialize)(this.onvifDataSource)).EndInit();
            ((ISupportInitialize)(this.onvifSettingGrid)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
