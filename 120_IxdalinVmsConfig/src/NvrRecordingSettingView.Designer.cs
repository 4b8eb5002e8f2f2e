using System;
using System.Windows.Forms;

namespace Ixdalin.Vms.Config
{
    internal class NvrRecordingSettingView : GridView, Ixdalin.Controls.Toolkit.IGridContextMenuBuilder, IRecordingGridView, IGridView, IQualityConsumer
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private Infragistics.Win.UltraWinGrid.UltraGridColumn colAlarmAudioEnabled;
        private Infragistics.Win.UltraWinGrid.UltraGridColumn colAlarmPostalarmTime;
        private Infragistics.Win.UltraWinGrid.UltraGridColumn colAlarmPrealarmTime;
        private Infragistics.Win.UltraWinGrid.UltraGridColumn colAlarmQuality;
        private Infragistics.Win.UltraWinGrid.UltraGridColumn colCameraName;
        private Infragistics.Win.UltraWinGrid.UltraGridColumn colEncoder;
        private Infragistics.Win.UltraWinGrid.UltraGridColumn colLocation;
        private Infragistics.Win.UltraWinGrid.UltraGridColumn colMotionAudioEnabled;
        private Infragistics.Win.UltraWinGrid.UltraGridColumn colMotionPostalarmTime;
        private Infragistics.Win.UltraWinGrid.UltraGridColumn colMotionPrealarmTime;       
        private Infragistics.Win.UltraWinGrid.UltraGridColumn colMotionQuality;
        private Infragistics.Win.UltraWinGrid.UltraGridColumn colNormalAudioEnabled;
        private Infragistics.Win.UltraWinGrid.UltraGridColumn colNormalQuality;
        private Infragistics.Win.UltraWinGrid.UltraGridColumn colPreeventAudioEnabled;
        private Infragistics.Win.UltraWinGrid.UltraGridColumn colPreeventQuality;
        private Ixdalin.Controls.Toolkit.UltraGridTools.UltraGridColumnFilterHelper columnFilterHelper;
        private Infragistics.Win.UltraWinDataSource.UltraDataSource recordingSettingsData;
        private Infragistics.Win.UltraWinGrid.UltraGrid recordingSettingGrid;
        /// <summary>
        /// Used to synchronize all instances of nvr recording setting view
        /// </summary>
        private readonly System.Collections.Generic.IList<NvrRecordingSettingView> peerInstances;
        private static bool sortChangeRunning;

        public NvrRecordingSettingView(string id, System.Collections.Generic.IList<NvrRecordingSettingView> peerInstances) : base(id)
        {
            this.peerInstances = peerInstances;
            if (this.peerInstances != null)
            {
                peerInstances.Add(this);
            }

            InitializeComponent();

            Grid = recordingSettingGrid;

            Load += OnRecordingSettingControlLoad;
        }

        #region GridView overrides

        protected override Infragistics.Win.UltraWinDataSource.UltraDataSource DataSource
        {
            get { return recordingSettingsData; }
        }

        #endregion

        #region IGridContextMenuBuilder Members

        ContextMenu Ixdalin.Controls.Toolkit.IGridContextMenuBuilder.BuildGridContextMenu(Ixdalin.Controls.Toolkit.GridContext context) 
        {
            MenuItem separator = new MenuItem("-");
            MenuItem menuItem = new MenuItem(Resource.QUALITY_SETTINGS, OnBtnQualityLevelsClick);
            ContextMenu gridContextMenu = new ContextMenu { MenuItems = { separator, menuItem } };

            return gridContextMenu;
        }

        #endregion

        #region IQualityConsumer Members

        void IQualityConsumer.UpdateQualities()
        {
            UpdateQualityList(this.Grid.ActiveCell);
        }

        #endregion

        #region IRecordingGridView Members

        void IRecordingGridView.UpdateData()
        {
        }

        void IRecordingGridView.UpdateView()
        {
            foreach (Infragistics.Win.UltraWinGrid.UltraGridRow row in this.recordingSettingGrid.Rows)
            {
                this.EnableAudio(row.Cells, (ObjectRepository.Packages.RecordingSettings.RecordingSettingsDataItem)
                    ((Infragistics.Win.UltraWinDataSource.UltraDataRow)row.ListObject).Tag);
            }
        }

        event System.EventHandler IRecordingGridView.QualityLevelsClick
        {
            add { this.qualityLevelsClick += value; }
            remove { this.qualityLevelsClick -= value; }
        }

        private event System.EventHandler qualityLevelsClick;

        #endregion

        private void OnRecordingSettingControlLoad(object sender, EventArgs e)
        {
            if (this.DesignMode)
            {
                return;
            }

            this.InitRecordingSettingsGrid(this.recordingSettingGrid);
        }

        private void InitRecordingSettingsGrid(Infragistics.Win.UltraWinGrid.UltraGrid grid)
        {
            this.recordingSettingsData.Band.Columns["PreeventQuality"].DataType = typeof(ObjectRepository.Packages.RecordingSettings.RecordingQualityDataObject);
            this.recordingSettingsData.Band.Columns["NormalQuality"].DataType = typeof(ObjectRepository.Packages.RecordingSettings.RecordingQualityDataObject);
            this.recordingSettingsData.Band.Columns["MotionQuality"].DataType = typeof(ObjectRepository.Packages.RecordingSettings.RecordingQualityDataObject);
            this.recordingSettingsData.Band.Columns["AlarmQuality"].DataType = typeof(ObjectRepository.Packages.RecordingSettings.RecordingQualityDataObject);

            Ixdalin.Controls.Toolkit.GridHelper.SetIpComparer(grid, "networkaddress");
            this.colCameraName = Ixdalin.Controls.Toolkit.GridHelper.GetCol(grid, "CameraName");
            this.colEncoder = Ixdalin.Controls.Toolkit.GridHelper.GetCol(grid, "Encoder");
            this.colLocation = Ixdalin.Controls.Toolkit.GridHelper.GetCol(grid, "Location");

            this.colNormalQuality = Ixdalin.Controls.Toolkit.GridHelper.GetCol(grid, "NormalQuality");
            this.colNormalAudioEnabled = Ixdalin.Controls.Toolkit.GridHelper.GetCol(grid, "NormalAudioEnabled");

            this.colMotionQuality = Ixdalin.Controls.Toolkit.GridHelper.GetCol(grid, "MotionQuality");
            this.colMotionAudioEnabled = Ixdalin.Controls.Toolkit.GridHelper.GetCol(grid, "MotionAudioEnabled");
            this.colMotionPrealarmTime = Ixdalin.Controls.Toolkit.GridHelper.GetCol(grid, "MotionPrealarmTime");
            this.colMotionPostalarmTime = Ixdalin.Controls.Toolkit.GridHelper.GetCol(grid, "MotionPostalarmTime");

            this.colAlarmQuality = Ixdalin.Controls.Toolkit.GridHelper.GetCol(grid, "AlarmQuality");
            this.colAlarmPrealarmTime = Ixdalin.Controls.Toolkit.GridHelper.GetCol(grid, "AlarmPrealarmTime");
            this.colAlarmPostalarmTime = Ixdalin.Controls.Toolkit.GridHelper.GetCol(grid, "AlarmPostalarmTime");
            this.colAlarmAudioEnabled = Ixdalin.Controls.Toolkit.GridHelper.GetCol(grid, "AlarmAudioEnabled");

            this.colPreeventAudioEnabled = Ixdalin.Controls.Toolkit.GridHelper.GetCol(grid, "PreeventAudioEnabled");
            this.colPreeventQuality = Ixdalin.Controls.Toolkit.GridHelper.GetCol(grid, "PreeventQuality");

            this.colPreeventQuality.Nullable = Infragistics.Win.UltraWinGrid.Nullable.Null;
            this.colNormalQuality.Nullable = Infragistics.Win.UltraWinGrid.Nullable.Null;
            this.colMotionQuality.Nullable = Infragistics.Win.UltraWinGrid.Nullable.Null;
            this.colAlarmQuality.Nullable = Infragistics.Win.UltraWinGrid.Nullable.Null;

            this.colPreeventQuality.SortComparer = new QualityNameComparer();
            this.colNormalQuality.SortComparer = new QualityNameComparer();
            this.colMotionQuality.SortComparer = new QualityNameComparer();
            this.colAlarmQuality.SortComparer = new QualityNameComparer();

            string strNormalCaption = $"{Resource.Quality}{Environment.NewLine}{Resource.Stream1}";
            string strPreeventCaption = $"{Resource.Quality}{Environment.NewLine}{Resource.Stream2}";

            this.colNormalQuality.Header.Caption = strNormalCaption;
            this.colMotionQuality.Header.Caption = strNormalCaption;
            this.colAlarmQuality.Header.Caption = strNormalCaption;

            this.colNormalQuality.Header.ToolTipText = Resource.Stream1;
            this.colMotionQuality.Header.ToolTipText = Resource.Stream1;
            this.colAlarmQuality.Header.ToolTipText = Resource.Stream1;

            this.colPreeventQuality.Header.Caption = strPreeventCaption;
            this.colPreeventQuality.Header.ToolTipText = Resource.Stream2;

            Ixdalin.Controls.Toolkit.GridHelper.SetIntCol(this.colMotionPrealarmTime, 0, 360);
            Ixdalin.Controls.Toolkit.GridHelper.SetIntCol(this.colMotionPostalarmTime, 0, 9999);
            Ixdalin.Controls.Toolkit.GridHelper.SetIntCol(this.colAlarmPrealarmTime, 0, 3600);
            Ixdalin.Controls.Toolkit.GridHelper.SetIntCol(this.colAlarmPostalarmTime, 0, 9999);

            Ixdalin.Controls.Toolkit.GridHelper.Init(grid, false);
            Ixdalin.Controls.Toolkit.GridHelper.SetAppearance(
                grid, HostApplication.GuiHost.GuiHost.Application.Appearance);


            var recordingQualityDefaultHeaderAppearance = new Infragistics.Win.Appearance
            {
                Image = Resource.RecordingQualities_16
            };

            var audioDefaultAppearance = new Infragistics.Win.Appearance
            {
                Image = Resource.Audio_16
            };

            this.colPreeventQuality.Header.Appearance = recordingQualityDefaultHeaderAppearance;
            this.colNormalQuality.Header.Appearance = recordingQualityDefaultHeaderAppearance;
            this.colAlarmQuality.Header.Appearance = recordingQualityDefaultHeaderAppearance;
            this.colMotionQuality.Header.Appearance = recordingQualityDefaultHeaderAppearance;


            this.colPreeventAudioEnabled.Header.Appearance = audioDefaultAppearance;
            this.colNormalAudioEnabled.Header.Appearance = audioDefaultAppearance;
            this.colMotionAudioEnabled.Header.Appearance = audioDefaultAppearance;
            this.colAlarmAudioEnabled.Header.Appearance = audioDefaultAppearance;

            ColumnCaptionsForExport.Add(this.colPreeventAudioEnabled.Key, Resource.AudioDevice);
            ColumnCaptionsForExport.Add(this.colNormalAudioEnabled.Key, Resource.AudioDevice);
            ColumnCaptionsForExport.Add(this.colMotionAudioEnabled.Key, Resource.AudioDevice);
            ColumnCaptionsForExport.Add(this.colAlarmAudioEnabled.Key, Resource.AudioDevice);

            this.colPreeventQuality.NullText = Resource.QualityDisabled;
            this.colMotionQuality.NullText = Resource.QualityDisabled;
            this.colNormalQuality.NullText = Resource.QualityDisabled;

            this.columnFilterHelper = new Ixdalin.Controls.Toolkit.UltraGridTools.UltraGridColumnFilterHelper(
                this.recordingSettingGrid, () => IsGloballyFiltered);
            this.columnFilterHelper.ColumnFilterChanged += this.OnColumnFilterChanged;
            columnFilterHelper.AllFiltersCleared += OnAllFiltersCleared;
            Ixdalin.Controls.Toolkit.UltraGridTools.UltraGridColumnChooserHelper columnChooserHelper =
                new Ixdalin.Controls.Toolkit.UltraGridTools.UltraGridColumnChooserHelper(recordingSettingGrid);

            Ixdalin.Controls.Toolkit.UltraGridTools.UltraGridCsvExportHelper exportHelper =
                new Ixdalin.Controls.Toolkit.UltraGridTools.UltraGridCsvExportHelper(
                    this.recordingSettingGrid)
                {
                    GetColumnCaption = this.GetColumnCaptionForExport
                };

            Ixdalin.Controls.Toolkit.GridCopyPasteHelper copyPasteHelper = new Ixdalin.Controls.Toolkit.GridCopyPasteHelper(grid);
            copyPasteHelper.SetIdentityColumn(this.colCameraName);
            copyPasteHelper.ExcludeColumn(this.colEncoder);
            copyPasteHelper.ExcludeColumn(this.colLocation);

            Ixdalin.Controls.Toolkit.BoolCellTextConverter boolCellConverter = new Ixdalin.Controls.Toolkit.BoolCellTextConverter(Resource.AudioEnabled, Resource.AudioDisabled);
            copyPasteHelper.SetCellTextConverter(this.colNormalAudioEnabled, boolCellConverter);
            copyPasteHelper.SetCellTextConverter(this.colMotionAudioEnabled, boolCellConverter);
            copyPasteHelper.SetCellTextConverter(this.colPreeventAudioEnabled, boolCellConverter);
            copyPasteHelper.SetCellTextConverter(this.colAlarmAudioEnabled, boolCellConverter);

            Ixdalin.Controls.Toolkit.GridContextMenuHelper cm = new Ixdalin.Controls.Toolkit.GridContextMenuHelper(grid);
            cm.AddMenuBuilder(columnChooserHelper);
            cm.AddSeparator();
            cm.AddMenuBuilder(this.columnFilterHelper);
            cm.AddSeparator();
            cm.AddMenuBuilder(copyPasteHelper);
            cm.AddMenuBuilder(this);
            cm.AddSeparator();
            cm.AddMenuBuilder(exportHelper);

            //language dependent
            this.colCameraName.Header.Caption = Resource.Camera;
            this.colEncoder.Header.Caption = Resource.Encoder;
            this.colLocation.Header.Caption = Resource.Location;
            Ixdalin.Controls.Toolkit.GridHelper.GetCol(grid, "Networkaddress").Header.Caption = Resource.NetworkAddress;
            grid.DisplayLayout.Bands[0].Groups["Camera"].Header.Caption = Resource.Camera;
        }

        private void OnSettingsMouseEnterElement(object sender, Infragistics.Win.UIElementEventArgs e)
        {
            var cell = (Infragistics.Win.UltraWinGrid.UltraGridCell)e.Element.GetContext(typeof(Infragistics.Win.UltraWinGrid.UltraGridCell), true);

            if (cell == null)
            {
                return;
            }

            if (cell.ToolTipText == null && cell.Column == this.colLocation)
            {
                Infragistics.Win.UltraWinDataSource.UltraDataRow dataRow = (Infragistics.Win.UltraWinDataSource.UltraDataRow)cell.Row.ListObject;

                ObjectRepository.Packages.RecordingSettings.RecordingSettingsDataItem settingItem =
                    (ObjectRepository.Packages.RecordingSettings.RecordingSettingsDataItem)dataRow.Tag;

                cell.ToolTipText = ObjectRepository.Packages.Vms.CameraDataObject.FullLocation(
                    (ObjectRepository.Packages.Vms.CameraDataObject)settingItem.Camera, ObjectRepository.Vms.ObjectRepositoryAccess.Latest);
            }

            if (cell.Column == this.colLocation)
            {
                Infragistics.Win.UltraWinDataSource.UltraDataRow dataRow = (Infragistics.Win.UltraWinDataSource.UltraDataRow)cell.Row.ListObject;

                ObjectRepository.Packages.RecordingSettings.RecordingSettingsDataItem settingItem =
                    (ObjectRepository.Packages.RecordingSettings.RecordingSettingsDataItem)dataRow.Tag;

                cell.ToolTipText = ObjectRepository.Packages.Vms.CameraDataObject.FullLocation(
                    (ObjectRepository.Packages.Vms.CameraDataObject)settingItem.Camera, ObjectRepository.Vms.ObjectRepositoryAccess.Latest);
            }
        }

        private void OnGridBeforeCellUpdate(object sender, Infragistics.Win.UltraWinGrid.BeforeCellUpdateEventArgs e)
        {
            Infragistics.Win.UltraWinDataSource.UltraDataRow dataRow = (Infragistics.Win.UltraWinDataSource.UltraDataRow)e.Cell.Row.ListObject;

            if (e.Cell.Column.DataType == typeof(ObjectRepository.Packages.RecordingSettings.RecordingQualityDataObject))
            {
                ObjectRepository.Packages.RecordingSettings.RecordingSettingsDataItem settingItem =
                    (ObjectRepository.Packages.RecordingSettings.RecordingSettingsDataItem)dataRow.Tag;

                e.Cancel =
                    settingItem.CanSetQuality(
                        e.NewValue as ObjectRepository.Packages.RecordingSettings.RecordingQualityDataObject) == false;
            }
        }

        private static void UpdateQualityList(Infragistics.Win.UltraWinGrid.UltraGridCell cell)
        {
            if (cell == null)
            {
                return;
            }

            Infragistics.Win.UltraWinDataSource.UltraDataRow dataRow = (Infragistics.Win.UltraWinDataSource.UltraDataRow)cell.Row.ListObject;
            ObjectRepository.Packages.RecordingSettings.RecordingSettingsDataItem settingItem =
                (ObjectRepository.Packages.RecordingSettings.RecordingSettingsDataItem)dataRow.Tag;

            switch (cell.Column.Key.ToUpper())
            {
                case "PREEVENTQUALITY":
                    cell.ValueList = Ixdalin.Vms.Config.RecordingSettings.QualityProvider.GetWithUseRecording(settingItem.Camera.Encoder);
                    break;

                case "MOTIONQUALITY":
                case "NORMALQUALITY":
                    cell.ValueList = Ixdalin.Vms.Config.RecordingSettings.QualityProvider.GetWithDisable(settingItem.Camera.Encoder);
                    break;

                case "ALARMQUALITY":
                    cell.ValueList = Ixdalin.Vms.Config.RecordingSettings.QualityProvider.GetWithoutDisabled(settingItem.Camera.Encoder);
                    break;
            }
        }

        private void OnGridBeforeCellListDropDown(object sender, Infragistics.Win.UltraWinGrid.CancelableCellEventArgs e)
        {
            UpdateQualityList(e.Cell);
        }

        /// <summary>
        /// This method is called when the data of a cell has been changed - within the grid or externally.
        /// </summary>
        /// <param name="sender">the object that raises the event</param>
        /// <param name="e">the event argument</param>
        private void OnGridAfterCellUpdate(object sender, Infragistics.Win.UltraWinGrid.CellEventArgs e)
        {
            ObjectRepository.Packages.RecordingSettings.RecordingSettingsDataItem rowObject =
                (ObjectRepository.Packages.RecordingSettings.RecordingSettingsDataItem)((Infragistics.Win.UltraWinDataSource.UltraDataRow)e.Cell.Row.ListObject).Tag;

            ObjectRepository.Packages.RecordingSettings.RecordingQualityDataObject RecordingQuality =
                Ixdalin.Controls.Toolkit.GridHelper.GetCellValue<ObjectRepository.Packages.RecordingSettings.RecordingQualityDataObject>(e.Cell);

            switch (e.Cell.Column.Key.ToUpper())
            {
                case "PREEVENTAUDIOENABLED":
                    rowObject.PreeventAudioEnabled = Ixdalin.Controls.Toolkit.GridHelper.GetCellValue<bool>(e.Cell);
                    return;
                case "NORMALAUDIOENABLED":
                    rowObject.NormalAudioEnabled = Ixdalin.Controls.Toolkit.GridHelper.GetCellValue<bool>(e.Cell);
                    return;
                case "MOTIONAUDIOENABLED":
                    rowObject.MotionAudioEnabled = Ixdalin.Controls.Toolkit.GridHelper.GetCellValue<bool>(e.Cell);
                    return;
                case "MOTIONPREALARMTIME":
                    rowObject.MotionPrealarmTime = Ixdalin.Controls.Toolkit.GridHelper.GetCellValue<int>(e.Cell);
                    return;
                case "MOTIONPOSTALARMTIME":
                    rowObject.MotionPostalarmTime = Ixdalin.Controls.Toolkit.GridHelper.GetCellValue<int>(e.Cell);
                    return;
                case "ALARMPREALARMTIME":
                    rowObject.AlarmPrealarmTime = Ixdalin.Controls.Toolkit.GridHelper.GetCellValue<int>(e.Cell);
                    return;
                case "ALARMPOSTALARMTIME":
                    rowObject.AlarmPostalarmTime = Ixdalin.Controls.Toolkit.GridHelper.GetCellValue<int>(e.Cell);
                    return;
                case "ALARMAUDIOENABLED":
                    rowObject.AlarmAudioEnabled = Ixdalin.Controls.Toolkit.GridHelper.GetCellValue<bool>(e.Cell);
                    return;                
            }

            if (rowObject.CanSetQuality(RecordingQuality))
            {
                switch (e.Cell.Column.Key.ToUpper())
                {
                    case "PREEVENTQUALITY":
                        rowObject.PreeventQuality = RecordingQuality;
                        break;

                    case "MOTIONQUALITY":
                        rowObject.MotionQuality = RecordingQuality;
                        break;

                    case "NORMALQUALITY":
                        rowObject.NormalQuality = RecordingQuality;
                        break;

                    case "ALARMQUALITY":
                        rowObject.AlarmQuality = RecordingQuality;
                        break;
                }
            }
            else
            {
                switch (e.Cell.Column.Key.ToUpper())
                {
                    case "PREEVENTQUALITY":
                        e.Cell.Value = rowObject.PreeventQuality;
                        break;

                    case "MOTIONQUALITY":
                        e.Cell.Value = rowObject.MotionQuality;
                        break;

                    case "NORMALQUALITY":
                        e.Cell.Value = rowObject.NormalQuality;
                        break;

                    case "ALARMQUALITY":
                        e.Cell.Value = rowObject.AlarmQuality;
                        break;
                }

                HostApplication.GuiHost.MessageBox.ShowError(Resource.TooManyQualities);
                this.recordingSettingGrid.PerformAction(Infragistics.Win.UltraWinGrid.UltraGridAction.ExitEditMode);
                this.recordingSettingGrid.PerformAction(Infragistics.Win.UltraWinGrid.UltraGridAction.EnterEditMode);
            }
        }

        private void EnableAudio(Infragistics.Win.UltraWinGrid.CellsCollection cells, ObjectRepository.Packages.RecordingSettings.RecordingSettingsDataItem settingItem)
        {
            this.EnableAudio(cells, IsAudioAssigned(settingItem));
        }

        /// <summary>
        /// This method is called when the grid initializes a row.
        /// </summary>
        /// <param name="sender">the object that raises the event</param>
        /// <param name="e">the event argument</param>
        private void OnGridInitializeRow(object sender, Infragistics.Win.UltraWinGrid.InitializeRowEventArgs e)
        {
            ObjectRepository.Packages.RecordingSettings.RecordingSettingsDataItem camSettings =
                (ObjectRepository.Packages.RecordingSettings.RecordingSettingsDataItem)((Infragistics.Win.UltraWinDataSource.UltraDataRow)e.Row.ListObject).Tag;

            var camera = camSettings.Camera as ObjectRepository.Packages.Vcs.VcsCameraDataObject;

            Infragistics.Win.UltraWinGrid.Activation activation = camera != null && camera.MotionEnabled
                ? Infragistics.Win.UltraWinGrid.Activation.AllowEdit
                : Infragistics.Win.UltraWinGrid.Activation.Disabled;

            e.Row.Cells["MotionQuality"].Activation = activation;
            e.Row.Cells["MotionAudioEnabled"].Activation = activation;
            e.Row.Cells["MotionPrealarmTime"].Activation = activation;
            e.Row.Cells["MotionPostalarmTime"].Activation = activation;

            string tooltip = activation == Infragistics.Win.UltraWinGrid.Activation.Disabled ? Resource.MotionDisabled : string.Empty;

            e.Row.Cells["MotionQuality"].ToolTipText = tooltip;
            e.Row.Cells["MotionAudioEnabled"].ToolTipText = tooltip;
            e.Row.Cells["MotionPostalarmTime"].ToolTipText = tooltip;
            e.Row.Cells["MotionPrealarmTime"].ToolTipText = tooltip;

            this.EnableAudio(e.Row.Cells, camSettings);

            if (HasOnlyOneEncoderStream(camSettings))
            {
                SetUseRecordingQualty(e.Row.Cells);
                DisableLive(e.Row.Cells);
            }
        }

        private static void SetUseRecordingQualty(Infragistics.Win.UltraWinGrid.CellsCollection cells)
        {
            cells["PreeventQuality"].Value = Ixdalin.Vms.Config.RecordingSettings.QualityProvider.GetUseRecordingQuality();
        }

        private static bool IsAudioAssigned(ObjectRepository.Packages.RecordingSettings.RecordingSettingsDataItem camSettings)
        {
            return null != ((ObjectRepository.Packages.Vms.CameraDataObject)camSettings.Camera).AudioDevice;
        }

        private static bool HasOnlyOneEncoderStream(ObjectRepository.Packages.RecordingSettings.RecordingSettingsDataItem camSettings)
        {
            return 1 == camSettings.Camera.Encoder.NumEncoderStreams;
        }

        private static void DisableLive(Infragistics.Win.UltraWinGrid.CellsCollection cells)
        {
            cells["PreeventQuality"].Activation = Infragistics.Win.UltraWinGrid.Activation.Disabled;
        }

        private void EnableAudio(Infragistics.Win.UltraWinGrid.CellsCollection cells, bool enable)
        {
            cells[this.colNormalAudioEnabled].Activation = enable ? Infragistics.Win.UltraWinGrid.Activation.AllowEdit : Infragistics.Win.UltraWinGrid.Activation.Disabled;
            cells[this.colAlarmAudioEnabled].Activation = enable ? Infragistics.Win.UltraWinGrid.Activation.AllowEdit : Infragistics.Win.UltraWinGrid.Activation.Disabled;
            cells[this.colMotionAudioEnabled].Activation = enable ? Infragistics.Win.UltraWinGrid.Activation.AllowEdit : Infragistics.Win.UltraWinGrid.Activation.Disabled;
            cells[this.colPreeventAudioEnabled].Activation = enable ? Infragistics.Win.UltraWinGrid.Activation.AllowEdit : Infragistics.Win.UltraWinGrid.Activation.Disabled;
        }

        private void OnBtnQualityLevelsClick(object sender, System.EventArgs e)
        {
            this.OnQualityLevelsClick();
        }

        private void OnRecordingSettingGridAfterRowActivate(object sender, EventArgs e)
        {
            OnRowActivate(this.recordingSettingGrid.ActiveRow.ListObject as Infragistics.Win.UltraWinDataSource.UltraDataRow);
        }

        private void OnQualityLevelsClick()
        {
            if (this.qualityLevelsClick != null)
            {
                qualityLevelsClick(this, new EventArgs());
            }
        }

        private void OnRecordingSettingGridCellChange(object sender, Infragistics.Win.UltraWinGrid.CellEventArgs e)
        {
            this.OnGridAfterCellUpdate(sender, e);
        }

        /// <summary>
        /// Synchronizes the sort changes among all instances of this view.
        /// <para/>
        /// Sort changes initiated from user via the header are already synchronized automatically because the underlying perspective of this view is the same.
        /// But, there's no way to synchronize sort changes that are applied programmatically.
        /// </summary>
        private void OnAfterGridSortChange(object sender, Infragistics.Win.UltraWinGrid.BandEventArgs e)
        {
            if (this.peerInstances == null)
            {
                return;
            }

            if (sortChangeRunning)
            {
                return; // skip re-entrance
            }

            sortChangeRunning = true;

            foreach (var instance in this.peerInstances)
            {
                if (instance == this)
                {
                    continue; // self, skip
                }

                // propagate all sort changes to every instance so that all instances follow the same order !

                var sourceColumns = e.Band.SortedColumns;
                var targetColumns = instance.Grid.DisplayLayout.Bands[0].SortedColumns;

                targetColumns.Clear();

                foreach (Infragistics.Win.UltraWinGrid.UltraGridColumn sortedColumn in sourceColumns)
                {
                    targetColumns.Add(sortedColumn.Key, sortedColumn.SortIndicator == Infragistics.Win.UltraWinGrid.SortIndicator.Descending);
                }
            }

            sortChangeRunning = false;
        }

        #region GridView overrides

        public override void ClearFilters()
        {
            this.columnFilterHelper.ClearAllFilters();
        }

        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.UltraWinDataSource.UltraDataColumn recordingSettingsColumnCameraName = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("CameraName");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn recordingSettingsColumnEncoder = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Encoder");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn recordingSettingsColumnLocation = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Location");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn recordingSettingsColumnNormalQuality = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("NormalQuality");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn recordingSettingsColumnNormalAudioEnabled = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("NormalAudioEnabled");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn recordingSettingsColumnMotionQuality = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("MotionQuality");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn recordingSettingsColumnMotionAudioEnabled = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("MotionAudioEnabled");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn recordingSettingsColumnMotionPrealarmTime = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("MotionPrealarmTime");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn recordingSettingsColumnMotionPostalarmTime = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("MotionPostalarmTime");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn recordingSettingsColumnAlarmQuality = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("AlarmQuality");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn recordingSettingsColumnAlarmPrealarmTime = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("AlarmPrealarmTime");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn recordingSettingsColumnAlarmPostalarmTime = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("AlarmPostalarmTime");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn recordingSettingsColumnAlarmAudioEnabled = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("AlarmAudioEnabled");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn recordingSettingsColumnPreeventAudioEnabled = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("PreeventAudioEnabled");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn recordingSettingsColumnPreeventQuality = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("PreeventQuality");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn recordingSettingsColumnNetworkaddress = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("networkaddress");
            Infragistics.Win.Appearance appearance16 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("Band 0", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn colCameraName = new Infragistics.Win.UltraWinGrid.UltraGridColumn("CameraName", -1, null, 178768441, 1, 0);
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NvrRecordingSettingView));
            Infragistics.Win.UltraWinGrid.UltraGridColumn colEncoder = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Encoder", -1, null, 178768441, 0, 0);
            Infragistics.Win.UltraWinGrid.UltraGridColumn colLocation = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Location", -1, null, 178768441, 3, 0);
            Infragistics.Win.UltraWinGrid.UltraGridColumn colNormalQuality = new Infragistics.Win.UltraWinGrid.UltraGridColumn("NormalQuality", -1, null, 178768442, 0, 0);
            Infragistics.Win.Appearance appearance17 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn colNormalAudioEnabled = new Infragistics.Win.UltraWinGrid.UltraGridColumn("NormalAudioEnabled", -1, null, 178768442, 1, 0);
            Infragistics.Win.UltraWinGrid.UltraGridColumn colMotionQuality = new Infragistics.Win.UltraWinGrid.UltraGridColumn("MotionQuality", -1, null, 178768443, 0, 0);
            Infragistics.Win.Appearance appearance18 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn colMotionAudioEnabled = new Infragistics.Win.UltraWinGrid.UltraGridColumn("MotionAudioEnabled", -1, null, 178768443, 1, 0);
            Infragistics.Win.UltraWinGrid.UltraGridColumn colMotionPrealarmTime = new Infragistics.Win.UltraWinGrid.UltraGridColumn("MotionPrealarmTime", -1, null, 178768443, 2, 0);
            Infragistics.Win.UltraWinGrid.UltraGridColumn colMotionPostalarmTime = new Infragistics.Win.UltraWinGrid.UltraGridColumn("MotionPostalarmTime", -1, null, 178768443, 3, 0);
            Infragistics.Win.UltraWinGrid.UltraGridColumn colAlarmQuality = new Infragistics.Win.UltraWinGrid.UltraGridColumn("AlarmQuality", -1, null, 178768444, 0, 0);
            Infragistics.Win.Appearance appearance19 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn colAlarmPrealarmTime = new Infragistics.Win.UltraWinGrid.UltraGridColumn("AlarmPrealarmTime", -1, null, 178768444, 2, 0);
            Infragistics.Win.UltraWinGrid.UltraGridColumn colAlarmPostalarmTime = new Infragistics.Win.UltraWinGrid.UltraGridColumn("AlarmPostalarmTime", -1, null, 178768444, 3, 0);
            Infragistics.Win.UltraWinGrid.UltraGridColumn colAlarmAudioEnabled = new Infragistics.Win.UltraWinGrid.UltraGridColumn("AlarmAudioEnabled", -1, null, 178768444, 1, 0);
            Infragistics.Win.UltraWinGrid.UltraGridColumn colPreeventAudioEnabled = new Infragistics.Win.UltraWinGrid.UltraGridColumn("PreeventAudioEnabled", -1, null, 178768445, 1, 0);
            Infragistics.Win.UltraWinGrid.UltraGridColumn colPreeventQuality = new Infragistics.Win.UltraWinGrid.UltraGridColumn("PreeventQuality", -1, null, 178768445, 0, 0);
            Infragistics.Win.UltraWinGrid.UltraGridColumn colNetworkaddress = new Infragistics.Win.UltraWinGrid.UltraGridColumn("networkaddress", -1, null, 178768441, 2, 0, 0, Infragistics.Win.UltraWinGrid.SortIndicator.Ascending, false);
            Infragistics.Win.UltraWinGrid.UltraGridGroup ultraGridGroup1 = new Infragistics.Win.UltraWinGrid.UltraGridGroup("Camera", 178768441);
            Infragistics.Win.Appearance appearance20 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridGroup ultraGridGroup2 = new Infragistics.Win.UltraWinGrid.UltraGridGroup("Normal", 178768442);
            Infragistics.Win.Appearance appearance21 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridGroup ultraGridGroup3 = new Infragistics.Win.UltraWinGrid.UltraGridGroup("Motion", 178768443);
            Infragistics.Win.Appearance appearance22 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridGroup ultraGridGroup4 = new Infragistics.Win.UltraWinGrid.UltraGridGroup("Alarm", 178768444);
            Infragistics.Win.Appearance appearance23 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridGroup ultraGridGroup5 = new Infragistics.Win.UltraWinGrid.UltraGridGroup("Preevent", 178768445);
            Infragistics.Win.Appearance appearance24 = new Infragistics.Win.Appearance();
            this.recordingSettingsData = new Infragistics.Win.UltraWinDataSource.UltraDataSource(this.components);
            this.recordingSettingGrid = new Infragistics.Win.UltraWinGrid.UltraGrid();
            ((System.ComponentModel.ISupportInitialize)(this.recordingSettingsData)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.recordingSettingGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // recordingSettingsColumnEncoder
            // 
            recordingSettingsColumnEncoder.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            // 
            // recordingSettingsColumnLocation
            // 
            recordingSettingsColumnLocation.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            // 
            // recordingSettingsColumnNormalQuality
            // 
            recordingSettingsColumnNormalQuality.DataType = typeof(object);
            // 
            // recordingSettingsColumnNormalAudioEnabled
            // 
            recordingSettingsColumnNormalAudioEnabled.DataType = typeof(bool);
            // 
            // recordingSettingsColumnMotionQuality
            // 
            recordingSettingsColumnMotionQuality.DataType = typeof(object);
            // 
            // recordingSettingsColumnMotionAudioEnabled
            // 
            recordingSettingsColumnMotionAudioEnabled.DataType = typeof(bool);
            // 
            // recordingSettingsColumnMotionPrealarmTime
            // 
            recordingSettingsColumnMotionPrealarmTime.DataType = typeof(int);
            // 
            // recordingSettingsColumnMotionPostalarmTime
            // 
            recordingSettingsColumnMotionPostalarmTime.DataType = typeof(int);
            // 
            // recordingSettingsColumnAlarmQuality
            // 
            recordingSettingsColumnAlarmQuality.DataType = typeof(object);
            // 
            // recordingSettingsColumnAlarmPrealarmTime
            // 
            recordingSettingsColumnAlarmPrealarmTime.DataType = typeof(int);
            recordingSettingsColumnAlarmPrealarmTime.DefaultValue = 0;
            // 
            // recordingSettingsColumnAlarmPostalarmTime
            // 
            recordingSettingsColumnAlarmPostalarmTime.DataType = typeof(int);
            // 
            // recordingSettingsColumnAlarmAudioEnabled
            // 
            recordingSettingsColumnAlarmAudioEnabled.DataType = typeof(bool);
            // 
            // recordingSettingsColumnPreeventAudioEnabled
            // 
            recordingSettingsColumnPreeventAudioEnabled.DataType = typeof(bool);
            recordingSettingsColumnPreeventAudioEnabled.DefaultValue = false;
            // 
            // recordingSettingsColumnPreeventQuality
            // 
            recordingSettingsColumnPreeventQuality.DataType = typeof(object);
            // 
            // recordingSettingsData
            // 
            this.recordingSettingsData.Band.Columns.AddRange(new object[] {
            recordingSettingsColumnCameraName,
            recordingSettingsColumnEncoder,
            recordingSettingsColumnLocation,
            recordingSettingsColumnNormalQuality,
            recordingSettingsColumnNormalAudioEnabled,
            recordingSettingsColumnMotionQuality,
            recordingSettingsColumnMotionAudioEnabled,
            recordingSettingsColumnMotionPrealarmTime,
            recordingSettingsColumnMotionPostalarmTime,
            recordingSettingsColumnAlarmQuality,
            recordingSettingsColumnAlarmPrealarmTime,
            recordingSettingsColumnAlarmPostalarmTime,
            recordingSettingsColumnAlarmAudioEnabled,
            recordingSettingsColumnPreeventAudioEnabled,
            recordingSettingsColumnPreeventQuality,
            recordingSettingsColumnNetworkaddress});
            this.recordingSettingsData.UseBindingSource = true;
            // 
            // recordingSettingGrid
            // 
            this.recordingSettingGrid.Cursor = System.Windows.Forms.Cursors.Hand;
            this.recordingSettingGrid.DataMember = "Band 0";
            this.recordingSettingGrid.DataSource = this.recordingSettingsData;
            appearance16.BorderColor = System.Drawing.SystemColors.ControlDark;
            this.recordingSettingGrid.DisplayLayout.Appearance = appearance16;
            ultraGridBand1.ColHeaderLines = 2;
            colCameraName.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            colCameraName.Header.Caption = resources.GetString("resource.Caption");
            colCameraName.Width = 120;
            colEncoder.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            colEncoder.Width = 120;
            colLocation.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            colLocation.Width = 120;
            appearance17.ImageHAlign = Infragistics.Win.HAlign.Center;
            colNormalQuality.Header.Appearance = appearance17;
            colNormalQuality.Header.Caption = resources.GetString("resource.Caption1");
            colNormalQuality.Header.Tag = "Normal Quality";
            colNormalQuality.MinWidth = 68;
            colNormalQuality.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownList;
            colNormalQuality.Width = 80;
            colNormalAudioEnabled.Header.Caption = resources.GetString("resource.Caption2");
            colNormalAudioEnabled.Header.Tag = "Normal Audio";
            colNormalAudioEnabled.MinWidth = 30;
            colNormalAudioEnabled.Width = 30;
            appearance18.ImageHAlign = Infragistics.Win.HAlign.Center;
            colMotionQuality.Header.Appearance = appearance18;
            colMotionQuality.Header.Caption = resources.GetString("resource.Caption3");
            colMotionQuality.Header.Tag = "Motion Quality";
            colMotionQuality.MinWidth = 68;
            colMotionQuality.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownList;
            colMotionQuality.Width = 92;
            colMotionAudioEnabled.Header.Caption = resources.GetString("resource.Caption4");
            colMotionAudioEnabled.Header.Tag = "Motion Audio";
            colMotionAudioEnabled.MinWidth = 30;
            colMotionAudioEnabled.Width = 30;
            colMotionPrealarmTime.Header.Caption = resources.GetString("resource.Caption5");
            colMotionPrealarmTime.Width = 80;
            colMotionPostalarmTime.Header.Caption = resources.GetString("resource.Caption6");
            colMotionPostalarmTime.Width = 80;
            appearance19.ImageHAlign = Infragistics.Win.HAlign.Center;
            colAlarmQuality.Header.Appearance = appearance19;
            colAlarmQuality.Header.Caption = resources.GetString("resource.Caption7");
            colAlarmQuality.Header.Tag = "Alarm Quality";
            colAlarmQuality.MinWidth = 68;
            colAlarmQuality.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownList;
            colAlarmQuality.Width = 82;
            colAlarmPrealarmTime.Header.Caption = resources.GetString("resource.Caption8");
            colAlarmPrealarmTime.Width = 80;
            colAlarmPostalarmTime.Header.Caption = resources.GetString("resource.Caption9");
            colAlarmPostalarmTime.Width = 80;
            colAlarmAudioEnabled.Header.Caption = resources.GetString("resource.Caption10");
            colAlarmAudioEnabled.Header.Tag = "Alarm Audio";
            colAlarmAudioEnabled.MinWidth = 30;
            colAlarmAudioEnabled.Width = 30;
            colPreeventAudioEnabled.Header.Caption = resources.GetString("resource.Caption11");
            colPreeventAudioEnabled.Header.Tag = "Preevent Audio";
            colPreeventAudioEnabled.MinWidth = 30;
            colPreeventAudioEnabled.Width = 30;
            colPreeventQuality.Header.Caption = resources.GetString("resource.Caption12");
            colPreeventQuality.Header.Tag = "Preevent Quality";
            colPreeventQuality.MinWidth = 68;
            colPreeventQuality.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownList;
            colPreeventQuality.Width = 97;
            colNetworkaddress.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
            colNetworkaddress.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            colNetworkaddress.Header.Caption = resources.GetString("resource.Caption13");
            colNetworkaddress.Width = 100;
            ultraGridBand1.Columns.AddRange(new object[] {
            colCameraName,
            colEncoder,
            colLocation,
            colNormalQuality,
            colNormalAudioEnabled,
            colMotionQuality,
            colMotionAudioEnabled,
            colMotionPrealarmTime,
            colMotionPostalarmTime,
            colAlarmQuality,
            colAlarmPrealarmTime,
            colAlarmPostalarmTime,
            colAlarmAudioEnabled,
            colPreeventAudioEnabled,
            colPreeventQuality,
            colNetworkaddress});
            resources.ApplyResources(appearance20, "appearance5");
            ultraGridGroup1.Header.Appearance = appearance20;
            ultraGridGroup1.Key = "Camera";
            appearance21.BackColor2 = System.Drawing.Color.LightBlue;
            resources.ApplyResources(appearance21, "appearance6");
            ultraGridGroup2.Header.Appearance = appearance21;
            ultraGridGroup2.Header.Caption = resources.GetString("resource.Caption14");
            ultraGridGroup2.Key = "Normal";
            appearance22.BackColor2 = System.Drawing.Color.Khaki;
            resources.ApplyResources(appearance22, "appearance7");
            ultraGridGroup3.Header.Appearance = appearance22;
            ultraGridGroup3.Header.Caption = resources.GetString("resource.Caption15");
            ultraGridGroup3.Header.VisiblePosition = 3;
            ultraGridGroup3.Key = "Motion";
            appearance23.BackColor2 = System.Drawing.Color.IndianRed;
            resources.ApplyResources(appearance23, "appearance8");
            ultraGridGroup4.Header.Appearance = appearance23;
            ultraGridGroup4.Header.Caption = resources.GetString("resource.Caption16");
            ultraGridGroup4.Header.VisiblePosition = 4;
            ultraGridGroup4.Key = "Alarm";
            appearance24.BackColor2 = System.Drawing.Color.SandyBrown;
            resources.ApplyResources(appearance24, "appearance9");
            ultraGridGroup5.Header.Appearance = appearance24;
            ultraGridGroup5.Header.Caption = resources.GetString("resource.Caption17");
            ultraGridGroup5.Header.VisiblePosition = 2;
            ultraGridGroup5.Key = "Preevent";
            ultraGridBand1.Groups.AddRange(new Infragistics.Win.UltraWinGrid.UltraGridGroup[] {
            ultraGridGroup1,
            ultraGridGroup2,
            ultraGridGroup3,
            ultraGridGroup4,
            ultraGridGroup5});
            resources.ApplyResources(ultraGridBand1, "ultraGridBand1");
            this.recordingSettingGrid.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            this.recordingSettingGrid.DisplayLayout.MaxColScrollRegions = 1;
            this.recordingSettingGrid.DisplayLayout.Override.AllowColMoving = Infragistics.Win.UltraWinGrid.AllowColMoving.WithinGroup;
            this.recordingSettingGrid.DisplayLayout.Override.AllowColSwapping = Infragistics.Win.UltraWinGrid.AllowColSwapping.WithinBand;
            this.recordingSettingGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.recordingSettingGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.recordingSettingGrid.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Fixed;
            this.recordingSettingGrid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.recordingSettingGrid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.recordingSettingGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Extended;
            this.recordingSettingGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.recordingSettingGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.recordingSettingGrid.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            resources.ApplyResources(this.recordingSettingGrid, "recordingSettingGrid");
            this.recordingSettingGrid.Name = "recordingSettingGrid";
            this.recordingSettingGrid.UpdateMode = Infragistics.Win.UltraWinGrid.UpdateMode.OnCellChangeOrLostFocus;
            this.recordingSettingGrid.AfterCellUpdate += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.OnGridAfterCellUpdate);
            this.recordingSettingGrid.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this.OnGridInitializeRow);
            this.recordingSettingGrid.AfterRowActivate += new System.EventHandler(this.OnRecordingSettingGridAfterRowActivate);
            this.recordingSettingGrid.CellChange += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.OnRecordingSettingGridCellChange);
            this.recordingSettingGrid.AfterCellListCloseUp += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.OnRecordingSettingGridCellChange);
            this.recordingSettingGrid.BeforeCellActivate += new Infragistics.Win.UltraWinGrid.CancelableCellEventHandler(this.OnGridBeforeCellListDropDown);
            this.recordingSettingGrid.BeforeCellUpdate += new Infragistics.Win.UltraWinGrid.BeforeCellUpdateEventHandler(this.OnGridBeforeCellUpdate);
            this.recordingSettingGrid.AfterSortChange += new Infragistics.Win.UltraWinGrid.BandEventHandler(this.OnAfterGridSortChange);
            this.recordingSettingGrid.MouseEnterElement += new Infragistics.Win.UIElementEventHandler(OnSettingsMouseEnterElement);
            // 
            // NvrRecordingSettingView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.recordingSettingGrid);
            this.Name = "NvrRecordingSettingView";
            ((System.ComponentModel.ISupportInitialize)(this.recordingSettingsData)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.recordingSettingGrid)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
