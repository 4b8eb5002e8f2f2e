/*
 * Shows one grid row per analog monitor group found in the object broker, with the group name in
 * the first column and the number of the camera assigned to each monitor in the columns after it.
 * InitializeControl stores the broker and the alarm setting item and then calls Reload, so it must
 * run before any other member touches the grid. Reload reuses the setting's AmgRow for a group
 * when one exists and otherwise builds a fresh AmgRow that is not yet in the setting; each grid
 * row keeps its AmgRow in Tag. Clicking a monitor cell opens a selection dialog whose result is
 * written both to the monitor data object and to the cell, and the AmgRow is added to or removed
 * from the setting's list depending on whether any of its monitors still has a camera. The grid
 * follows the host application's theme through an event subscription that Dispose removes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Ixdalin.Controls;
using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.GuiHost;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;
using MessageBox = Ixdalin.HostApplication.GuiHost.MessageBox;
using ObjectRepository;
using ObjectRepository.Packages.Core;
using Ixdalin.Controls.Toolkit;
using ObjectRepository.Packages.EventsAndAlarms;
// Needed for i18n support
using Resources = Ixdalin.Vms.Config.AlarmConfiguration.Resources.Resources;

namespace Ixdalin.Vms.Config.AlarmConfiguration.UserControls
{
	//================================================================================
	/// <summary>
	/// Control to assign cameras to the monitors of analog monitor groups for an alarm
	/// (Implements the <see cref="IOptionsControl"/> interface)
	/// </summary>
	public class AnalogMonitorControl : System.Windows.Forms.UserControl, IOptionsControl
	{
		#region Private Field Variables
        /// <summary>
        /// Object broker
        /// </summary>
        private ObjectBroker broker;

	    /// <summary>
        /// AlarmSettingItem for which this editor is used
        /// </summary>
        private AlarmSettingItem alarmSettingItem;
	    #endregion

		// containers
		private System.ComponentModel.IContainer components;
        /// <summary>
        /// Holds eleven columns: "amg" for the group name and "monitor1" to "monitor10" for camera
        /// numbers, so grid column index n above zero maps to AmgRow column n - 1.
        /// </summary>
        private Infragistics.Win.UltraWinDataSource.UltraDataSource amgDataSource;
        /// <summary>
        /// Bound to amgDataSource; each monitor column is a button column whose ClickCellButton
        /// event goes to OnClickCellButton.
        /// </summary>
        private Infragistics.Win.UltraWinGrid.UltraGrid amgGrid;

        /// <summary>
        /// Shared by all instances; records column-count mismatches, missing monitors and failed
        /// assignments instead of throwing.
        /// </summary>
        private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(AnalogMonitorControl));

		/************************************************************************************************
		* Constructor
		*  -  Initializes the analog monitor grid components
		************************************************************************************************/

		#region Constructor
		/// <summary>
		/// Constructor responsible for initializing the control components
		/// </summary>
		//------------------------------------------------------------------------------------------------
		public AnalogMonitorControl()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Prepares the grid through the shared helper before the current theme is applied to
			// it.
			GridHelper.Init(this.amgGrid, true);
			// The handler is attached to an application-wide object, which keeps a reference to
			// this control until Dispose detaches it.
			GuiHost.Application.Appearance.Changed += new AppearanceChangedHandler(OnAppearanceChanged);
			// Applies the theme that is current now, because the event only reports later changes.
			GridHelper.SetAppearance(amgGrid, GuiHost.Application.Appearance);
		}
		#endregion


		#region OnAppearanceChanged

		/// <summary>
		/// Handler for theme changes raised by the host application; it restyles the grid with the
		/// new appearance.
		/// </summary>
		private void OnAppearanceChanged(Appearance appearance)
		{
			// In the designer the host application is not running, so the theme is not applied
			// there.
			if (DesignMode)
				return;
			
			// OnAppearanceChanged event indicates that the application changed its theme
			GridHelper.SetAppearance(amgGrid, appearance);
		}

		#endregion


        #region IOptionControl implementation

        /// <summary>
        /// Initialize IOptionControl
        /// </summary>
        /// <param name="settingItem">AlarmSettingItem for which this editor is called</param>
        /// <param name="alarmOptionsDataProvider">IAlarmOptionsDataProvider</param>
        public void InitializeControl(AlarmSettingItem settingItem, IAlarmOptionsDataProvider alarmOptionsDataProvider)
        {
            // Reload reads from this broker, so it has to be set before Reload is called.
            broker = alarmOptionsDataProvider.ObjectBroker;
            alarmSettingItem = settingItem;

            // Builds the grid from the broker and from the setting's existing AmgRows.
            Reload();
        }

        //================================================================================
        /// <summary>
        /// Gets the AmgRow associated with the given amg.
        /// </summary>
        /// <param name="amg"></param>
        /// <returns></returns>
        //------------------------------------------------------------------------------------------------
        private AmgRow GetAmgRow(AnalogMonitorGroupDataObject amg)
        {
            // A missing group, setting or row list means no existing row can match, which Reload
            // treats as a group without assignments.
            if (amg == null || alarmSettingItem == null || alarmSettingItem.AmgRows == null)
            {
                return null;
            }

            foreach (AmgRow amgRow in alarmSettingItem.AmgRows)
            {
                // Uses the group's Equals; the first matching AmgRow is returned and any later
                // duplicates are ignored.
                if (amg.Equals(amgRow.Amg))
                {
                    return amgRow;
                }
            }
            return null;
        }

        //================================================================================
        /// <summary>
        /// (Re)loads the data in the grid.
        /// </summary>
        //------------------------------------------------------------------------------------------------
        private void Reload()
        {
            // Rows are rebuilt from scratch on every call, so Reload can run again after
            // ClearTable without leaving stale rows.
            amgDataSource.Rows.Clear();

            // Every group from the broker gets a row, whether or not the alarm setting uses it.
            foreach(AnalogMonitorGroupDataObject amg in broker[typeof(AnalogMonitorGroupDataObject)])
            {
                AmgRow amgRow = GetAmgRow(amg);
                UltraDataRow row = amgDataSource.Rows.Add();

                // No stored row means the group has no assignments for this alarm yet.
                if (amgRow == null)
                {
                    // The new AmgRow is kept only in the grid row's Tag; OnClickCellButton adds it
                    // to the setting once a camera is assigned.
                    amgRow = new AmgRow(amg);
                }
                else if (amgRow.ColumnCount != amg.ColumnCount)
                {
                    // A stored row whose column count differs from its group's is logged and
                    // resynchronized before the loop below reads monitors by column.
                    Logger.Warn(
                        string.Format("AmgRow with Id={0} has {1} columns; ", amgRow.DataObjectId,amgRow.ColumnCount) +
                        string.Format("its AMG '{0}' has {1} columns; resynchronizing column-count of AmgRow with AMG.",amg.DisplayName,amg.ColumnCount));
                    amgRow.SynchronizeColumnCount();
                }
                // Tag is how OnClickCellButton finds the AmgRow behind a clicked cell.
                row.Tag = amgRow;
                row[0] = amg.DisplayName;

                // For a stored row amgRow.Amg equals amg, and for a new row it is amg itself, so
                // this is the group's current column count.
                int colCount = amgRow.Amg.ColumnCount;
                for (int i = 0; i < colCount; ++i)
                {
                    AnalogMonitorDataObject monitor = amgRow.GetMonitorAtColumn(i);
                    // A missing monitor leaves its cell empty and is logged, and the loop goes on
                    // with the next column.
                    if (monitor == null)
                    {
                        Logger.Warn(
                            string.Format("amgRow.GetMonitorAtColumn({0}) returns null for AmgRow with Id={1}, referring to ", i, amgRow.DataObjectId) +
                            string.Format("AMG '{0}' with {1} columns.", amgRow.Amg.DisplayName, amgRow.Amg.ColumnCount));
                        continue;
                    }
                    // AmgRow stores columns with 0 as first column containing name of the AMG.
                    // grid-columns start at 1. Therefore, increment cell-index with 1.

                    // Check if Camera is not null and assigned to an analog monitor
                    if (monitor.Camera != null && !(monitor.Camera is ObjectRepository.Packages.Allegiant.AllegiantCameraDataObject))
                    {
                        // Cameras of the Allegiant type are not shown in the grid; any other
                        // assigned camera is shown by its number, e.g. monitor at column 2 with
                        // camera 17 sets grid cell 3 to "17".
                        row[i + 1] = monitor.Camera.Number.ToString();
                    }
                }
            }
        }

        //================================================================================
        /// <summary>
        /// Called when the user clicks the button to remove all assigntments in the grid.
        /// </summary>
        //------------------------------------------------------------------------------------------------
        public void ClearTable()
        {
            // Requires InitializeControl to have run. After clearing, Reload finds no stored rows
            // and gives every group a fresh, unassigned AmgRow.
            alarmSettingItem.AmgRows.Clear();
            Reload();
        }

        //================================================================================
        /// <summary>
        /// Required override of IOptionsControl. Always returns true.
        /// </summary>
        /// <returns>Returns always true</returns>
        //------------------------------------------------------------------------------------------------
        public bool ValidateSettings()
        {
            // No combination of assignments is rejected, so saving is never blocked by this
            // control.
            return true;
        }

        //================================================================================
        /// <summary>
        /// Required override of IOptionsControl. Does nothing here.
        /// </summary>
        //------------------------------------------------------------------------------------------------
        public void UpdateState()
        {
            // Nothing to do here
        }
        #endregion
    

        //================================================================================
        /// <summary>
        /// Returns true when at least one monitor of the given amg row has a camera assigned.
        /// </summary>
        //------------------------------------------------------------------------------------------------
        private bool IsAmgUsed(AmgRow amgRow)
        {
            // Counts any non-null camera, including the camera types that Reload does not display.
            for (int i = 0; i < amgRow.Amg.ColumnCount; ++i)
            {
                AnalogMonitorDataObject monitor = amgRow.GetMonitorAtColumn(i);
                if (monitor == null)
                {
                    Logger.Warn(
                        string.Format("amgRow.GetMonitorAtColumn({0}) returns null for AmgRow with Id={1}, referring to ", i, amgRow.DataObjectId) +
                        string.Format("AMG '{0}' with {1} columns.", amgRow.Amg.DisplayName, amgRow.Amg.ColumnCount));
                    continue;
                }
                if (monitor.Camera != null)
                {
                    return true;
                }
            }
            return false;
        }

        //================================================================================
        /// <summary>
        /// Called whenever the user has selected new contents for a monitor cell.
        /// Updates the grid and the corresponding analog monitor. Adds the amg to the alarm setting
        /// when cells are selected. Removes the amg from the alarm setting when there are no more
        /// cells selected in the amg.
        /// </summary>
        //------------------------------------------------------------------------------------------------
        private void OnClickCellButton(object sender, CellEventArgs e)
        {
            // Grid rows are bound to UltraDataRow objects, whose Tag carries the AmgRow set by
            // Reload.
            UltraDataRow dataRow = e.Cell.Row.ListObject as UltraDataRow;
            if (dataRow == null)
            {
                return;
            }

            AmgRow amgRow = dataRow.Tag as AmgRow;
            if (amgRow == null)
            {
                return;
            }
            // Grid column index n maps to group column n - 1. Example: a group with 4 columns and
            // a click on grid column 5 gives 4 < 5, so a message is shown and nothing changes;
            // grid column 4 passes and maps to group column 3.
            if (amgRow.Amg.ColumnCount < e.Cell.Column.Index)
            {
                MessageBox.ShowExclamation(
                    string.Format(Ixdalin.Vms.Config.AlarmConfiguration.Resources.Resources.ColumnNotDefined,
                                    amgRow.Amg.ColumnCount));
                return;
            }
            // Grid column 0 holds the group name, hence the minus one.
            int colIndex = e.Cell.Column.Index - 1;

            // May be null; the code below only touches the monitor after checking it.
            AnalogMonitorDataObject monitor = amgRow.GetMonitorAtColumn(colIndex);

            SelectDecoderContentDlg dlg = new SelectDecoderContentDlg();
            // Preselects the monitor's current camera and panoramic preset so the dialog opens
            // showing the existing assignment.
            if (monitor != null)
            {
                dlg.SelectedContent =
                    new DecoderContent()
                        {Camera = monitor.Camera, PanoramicPreset = monitor.PanoramicCameraPresetNumber};
            }
            System.Windows.Forms.DialogResult result = dlg.ShowDialog();

            // Cancel leaves both the grid and the data objects unchanged.
            if (result == System.Windows.Forms.DialogResult.Cancel)
            {
                return;
            }
            // The No result clears the cell: the camera is removed and the preset reset to 0.
            if (result == System.Windows.Forms.DialogResult.No)
            {
                // Remove content of cell 
                dataRow[e.Cell.Column.Index] = null;
                if (monitor != null)
                {
                    monitor.Camera = null;
                    monitor.PanoramicCameraPresetNumber = 0;
                }
                // Once no monitor in the group has a camera, the group no longer belongs in the
                // alarm setting.
                if (!IsAmgUsed(amgRow) && alarmSettingItem.AmgRows.Contains(amgRow))
                {
                    // All cells of the amgRow are unused. Therefore we
                    // can remove the amg-row from the alarm-setting.
                    alarmSettingItem.AmgRows.Remove(amgRow);
                }
                return;
            }
            DecoderContent newContent = dlg.SelectedContent;
            // A dialog result without a camera changes nothing.
            if (newContent.Camera == null)
            {
                return;
            }

            // The Contains check keeps the same AmgRow from being added twice when a second
            // monitor of the group is assigned.
            if (!alarmSettingItem.AmgRows.Contains(amgRow))
            {
                alarmSettingItem.AmgRows.Add(amgRow);
            }
            if (monitor != null)
            {
                monitor.Camera = newContent.Camera;
                monitor.PanoramicCameraPresetNumber = newContent.PanoramicPreset;
            }
            else
            {
                // Logs the row id and the group column index for which no monitor exists.
                Logger.Error(
                    string.Format("Cannot assign camera to monitor because AmgRow with Id={0} does not have a monitor with column-index {1}",amgRow.DataObjectId,colIndex));
            }
            // Written in the same text form Reload uses, so the cell looks the same after the next
            // reload.
            dataRow[e.Cell.Column.Index] = newContent.Camera.Number.ToString();
        }

		/***********************************************************************************************
		 * Disposal region
		 ***********************************************************************************************/
		#region Disposal Region
		//===============================================================================
		/// <summary>
		/// Override the OnDispose method, calls the Dispose to release the
		/// resources allocated by the control
		/// </summary>
		//-------------------------------------------------------------------------------
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// A new delegate built from the same method and target compares equal to the one
				// subscribed in the constructor, so this detaches the handler.
				GuiHost.Application.Appearance.Changed -= new AppearanceChangedHandler(OnAppearanceChanged);
				if(components != null)
				{
					components.Dispose();
				}
			}			
			// Base cleanup runs after the handler is detached and the components are disposed.
			base.Dispose (disposing);			
		}
		#endregion
		
		/************************************************************************************************
		* Component Designer generated code
		************************************************************************************************/
		#region Component Designer generated code
		//===============================================================================
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		//-------------------------------------------------------------------------------
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
            Infragistics.Win.UltraWinDataSource.UltraDataColumn amgDataSource_Band0_Column0 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("amg");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn amgDataSource_Band0_Column1 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("monitor1");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn amgDataSource_Band0_Column2 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("monitor2");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn amgDataSource_Band0_Column3 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("monitor3");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn amgDataSource_Band0_Column4 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("monitor4");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn amgDataSource_Band0_Column5 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("monitor5");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn amgDataSource_Band0_Column6 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("monitor6");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn amgDataSource_Band0_Column7 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("monitor7");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn amgDataSource_Band0_Column8 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("monitor8");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn amgDataSource_Band0_Column9 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("monitor9");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn amgDataSource_Band0_Column10 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("monitor10");
            Infragistics.Win.Appearance appearance32 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand amgGrid_DisplayLayout_Band0 = new Infragistics.Win.UltraWinGrid.UltraGridBand("Band 0", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn amgGrid_DisplayLayout_Band0_Column0 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("amg", -1, null, 0, Infragistics.Win.UltraWinGrid.SortIndicator.Ascending, false);
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnalogMonitorControl));
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn amgGrid_DisplayLayout_Band0_Column1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("monitor1");
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn amgGrid_DisplayLayout_Band0_Column2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("monitor2");
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn amgGrid_DisplayLayout_Band0_Column3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("monitor3");
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn amgGrid_DisplayLayout_Band0_Column4 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("monitor4");
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn amgGrid_DisplayLayout_Band0_Column5 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("monitor5");
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn amgGrid_DisplayLayout_Band0_Column6 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("monitor6");
            Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance15 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn amgGrid_DisplayLayout_Band0_Column7 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("monitor7");
            Infragistics.Win.Appearance appearance16 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance17 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn amgGrid_DisplayLayout_Band0_Column8 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("monitor8");
            Infragistics.Win.Appearance appearance18 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance19 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn amgGrid_DisplayLayout_Band0_Column9 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("monitor9");
            Infragistics.Win.Appearance appearance20 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance21 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn amgGrid_DisplayLayout_Band0_Column10 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("monitor10");
            Infragistics.Win.Appearance appearance22 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance23 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance24 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance33 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance25 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance26 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance27 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance28 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance29 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance30 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance31 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance34 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance35 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            this.amgDataSource = new Infragistics.Win.UltraWinDataSource.UltraDataSource(this.components);
            this.amgGrid = new Infragistics.Win.UltraWinGrid.UltraGrid();
            ((System.ComponentModel.ISupportInitialize)(this.amgDataSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.amgGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // amgDataSource
            // 
            this.amgDataSource.Band.Columns.AddRange(new object[] {
            amgDataSource_Band0_Column0,
            amgDataSource_Band0_Column1,
            amgDataSource_Band0_Column2,
            amgDataSource_Band0_Column3,
            amgDataSource_Band0_Column4,
            amgDataSource_Band0_Column5,
            amgDataSource_Band0_Column6,
            amgDataSource_Band0_Column7,
            amgDataSource_Band0_Column8,
            amgDataSource_Band0_Column9,
            amgDataSource_Band0_Column10});
            this.amgDataSource.UseBindingSource = true;
            // 
            // amgGrid
            // 
            this.amgGrid.DataSource = this.amgDataSource;
            appearance32.BackColor = System.Drawing.SystemColors.Window;
            appearance32.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.amgGrid.DisplayLayout.Appearance = appearance32;
            this.amgGrid.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            amgGrid_DisplayLayout_Band0_Column0.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
            amgGrid_DisplayLayout_Band0_Column0.CellActivation = Infragistics.Win.UltraWinGrid.Activation.ActivateOnly;
            resources.ApplyResources(appearance2, "appearance2");
            amgGrid_DisplayLayout_Band0_Column0.CellAppearance = appearance2;
            resources.ApplyResources(appearance3, "appearance3");
            amgGrid_DisplayLayout_Band0_Column0.Header.Appearance = appearance3;
            amgGrid_DisplayLayout_Band0_Column0.Header.Caption = resources.GetString("resource.Caption");
            amgGrid_DisplayLayout_Band0_Column0.Header.Fixed = true;
            amgGrid_DisplayLayout_Band0_Column0.Header.FixedHeaderIndicator = Infragistics.Win.UltraWinGrid.FixedHeaderIndicator.Button;
            amgGrid_DisplayLayout_Band0_Column0.Header.VisiblePosition = 0;
            amgGrid_DisplayLayout_Band0_Column0.Width = 181;
            resources.ApplyResources(appearance4, "appearance4");
            amgGrid_DisplayLayout_Band0_Column1.CellAppearance = appearance4;
            resources.ApplyResources(appearance5, "appearance5");
            amgGrid_DisplayLayout_Band0_Column1.Header.Appearance = appearance5;
            amgGrid_DisplayLayout_Band0_Column1.Header.Caption = resources.GetString("resource.Caption1");
            amgGrid_DisplayLayout_Band0_Column1.Header.Fixed = true;
            amgGrid_DisplayLayout_Band0_Column1.Header.FixedHeaderIndicator = Infragistics.Win.UltraWinGrid.FixedHeaderIndicator.Button;
            amgGrid_DisplayLayout_Band0_Column1.Header.VisiblePosition = 1;
            amgGrid_DisplayLayout_Band0_Column1.MaxWidth = 35;
            amgGrid_DisplayLayout_Band0_Column1.MinWidth = 35;
            amgGrid_DisplayLayout_Band0_Column1.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.Button;
            amgGrid_DisplayLayout_Band0_Column1.Width = 35;
            resources.ApplyResources(appearance6, "appearance6");
            amgGrid_DisplayLayout_Band0_Column2.CellAppearance = appearance6;
            resources.ApplyResources(appearance7, "appearance7");
            amgGrid_DisplayLayout_Band0_Column2.Header.Appearance = appearance7;
            amgGrid_DisplayLayout_Band0_Column2.Header.Caption = resources.GetString("resource.Caption2");
            amgGrid_DisplayLayout_Band0_Column2.Header.Fixed = true;
            amgGrid_DisplayLayout_Band0_Column2.Header.FixedHeaderIndicator = Infragistics.Win.UltraWinGrid.FixedHeaderIndicator.Button;
            amgGrid_DisplayLayout_Band0_Column2.Header.VisiblePosition = 2;
            amgGrid_DisplayLayout_Band0_Column2.MaxWidth = 35;
            amgGrid_DisplayLayout_Band0_Column2.MinWidth = 35;
            amgGrid_DisplayLayout_Band0_Column2.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.Button;
            amgGrid_DisplayLayout_Band0_Column2.Width = 35;
            resources.ApplyResources(appearance8, "appearance8");
            amgGrid_DisplayLayout_Band0_Column3.CellAppearance = appearance8;
            resources.ApplyResources(appearance9, "appearance9");
            amgGrid_DisplayLayout_Band0_Column3.Header.Appearance = appearance9;
            amgGrid_DisplayLayout_Band0_Column3.Header.Caption = resources.GetString("resource.Caption3");
            amgGrid_DisplayLayout_Band0_Column3.Header.Fixed = true;
            amgGrid_DisplayLayout_Band0_Column3.Header.FixedHeaderIndicator = Infragistics.Win.UltraWinGrid.FixedHeaderIndicator.Button;
            amgGrid_DisplayLayout_Band0_Column3.Header.VisiblePosition = 3;
            amgGrid_DisplayLayout_Band0_Column3.MaxWidth = 35;
            amgGrid_DisplayLayout_Band0_Column3.MinWidth = 35;
            amgGrid_DisplayLayout_Band0_Column3.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.Button;
            amgGrid_DisplayLayout_Band0_Column3.Width = 35;
            resources.ApplyResources(appearance10, "appearance10");
            amgGrid_DisplayLayout_Band0_Column4.CellAppearance = appearance10;
            resources.ApplyResources(appearance11, "appearance11");
            amgGrid_DisplayLayout_Band0_Column4.Header.Appearance = appearance11;
            amgGrid_DisplayLayout_Band0_Column4.Header.Caption = resources.GetString("resource.Caption4");
            amgGrid_DisplayLayout_Band0_Column4.Header.Fixed = true;
            amgGrid_DisplayLayout_Band0_Column4.Header.FixedHeaderIndicator = Infragistics.Win.UltraWinGrid.FixedHeaderIndicator.Button;
            amgGrid_DisplayLayout_Band0_Column4.Header.VisiblePosition = 4;
            amgGrid_DisplayLayout_Band0_Column4.MaxWidth = 35;
            amgGrid_DisplayLayout_Band0_Column4.MinWidth = 35;
            amgGrid_DisplayLayout_Band0_Column4.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.Button;
            amgGrid_DisplayLayout_Band0_Column4.Width = 35;
            resources.ApplyResources(appearance12, "appearance12");
            amgGrid_DisplayLayout_Band0_Column5.CellAppearance = appearance12;
            resources.ApplyResources(appearance13, "appearance13");
            amgGrid_DisplayLayout_Band0_Column5.Header.Appearance = appearance13;
            amgGrid_DisplayLayout_Band0_Column5.Header.Caption = resources.GetString("resource.Caption5");
            amgGrid_DisplayLayout_Band0_Column5.Header.Fixed = true;
            amgGrid_DisplayLayout_Band0_Column5.Header.FixedHeaderIndicator = Infragistics.Win.UltraWinGrid.FixedHeaderIndicator.Button;
            amgGrid_DisplayLayout_Band0_Column5.Header.VisiblePosition = 5;
            amgGrid_DisplayLayout_Band0_Column5.MaxWidth = 35;
            amgGrid_DisplayLayout_Band0_Column5.MinWidth = 35;
            amgGrid_DisplayLayout_Band0_Column5.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.Button;
            amgGrid_DisplayLayout_Band0_Column5.Width = 35;
            resources.ApplyResources(appearance14, "appearance14");
            amgGrid_DisplayLayout_Band0_Column6.CellAppearance = appearance14;
            resources.ApplyResources(appearance15, "appearance15");
            amgGrid_DisplayLayout_Band0_Column6.Header.Appearance = appearance15;
            amgGrid_DisplayLayout_Band0_Column6.Header.Caption = resources.GetString("resource.Caption6");
            amgGrid_DisplayLayout_Band0_Column6.Header.Fixed = true;
            amgGrid_DisplayLayout_Band0_Column6.Header.FixedHeaderIndicator = Infragistics.Win.UltraWinGrid.FixedHeaderIndicator.Button;
            amgGrid_DisplayLayout_Band0_Column6.Header.VisiblePosition = 6;
            amgGrid_DisplayLayout_Band0_Column6.MaxWidth = 35;
            amgGrid_DisplayLayout_Band0_Column6.MinWidth = 35;
            amgGrid_DisplayLayout_Band0_Column6.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.Button;
            amgGrid_DisplayLayout_Band0_Column6.Width = 35;
            resources.ApplyResources(appearance16, "appearance16");
            amgGrid_DisplayLayout_Band0_Column7.CellAppearance = appearance16;
            resources.ApplyResources(appearance17, "appearance17");
            amgGrid_DisplayLayout_Band0_Column7.Header.Appearance = appearance17;
            amgGrid_DisplayLayout_Band0_Column7.Header.Caption = resources.GetString("resource.Caption7");
            amgGrid_DisplayLayout_Band0_Column7.Header.Fixed = true;
            amgGrid_DisplayLayout_Band0_Column7.Header.FixedHeaderIndicator = Infragistics.Win.UltraWinGrid.FixedHeaderIndicator.Button;
            amgGrid_DisplayLayout_Band0_Column7.Header.VisiblePosition = 7;
            amgGrid_DisplayLayout_Band0_Column7.MaxWidth = 35;
            amgGrid_DisplayLayout_Band0_Column7.MinWidth = 35;
            amgGrid_DisplayLayout_Band0_Column7.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.Button;
            amgGrid_DisplayLayout_Band0_Column7.Width = 35;
            resources.ApplyResources(appearance18, "appearance18");
            amgGrid_DisplayLayout_Band0_Column8.CellAppearance = appearance18;
            resources.ApplyResources(appearance19, "appearance19");
            amgGrid_DisplayLayout_Band0_Column8.Header.Appearance = appearance19;
            amgGrid_DisplayLayout_Band0_Column8.Header.Caption = resources.GetString("resource.Caption8");
            amgGrid_DisplayLayout_Band0_Column8.Header.Fixed = true;
            amgGrid_DisplayLayout_Band0_Column8.Header.FixedHeaderIndicator = Infragistics.Win.UltraWinGrid.FixedHeaderIndicator.Button;
            amgGrid_DisplayLayout_Band0_Column8.Header.VisiblePosition = 8;
            amgGrid_DisplayLayout_Band0_Column8.MaxWidth = 35;
            amgGrid_DisplayLayout_Band0_Column8.MinWidth = 35;
            amgGrid_DisplayLayout_Band0_Column8.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.Button;
            amgGrid_DisplayLayout_Band0_Column8.Width = 35;
            resources.ApplyResources(appearance20, "appearance20");
            amgGrid_DisplayLayout_Band0_Column9.CellAppearance = appearance20;
            appearance21.ImageHAlign = Infragistics.Win.HAlign.Center;
            appearance21.ImageVAlign = Infragistics.Win.VAlign.Middle;
            resources.ApplyResources(appearance21, "appearance21");
            amgGrid_DisplayLayout_Band0_Column9.Header.Appearance = appearance21;
            amgGrid_DisplayLayout_Band0_Column9.Header.Caption = resources.GetString("resource.Caption9");
            amgGrid_DisplayLayout_Band0_Column9.Header.Fixed = true;
            amgGrid_DisplayLayout_Band0_Column9.Header.FixedHeaderIndicator = Infragistics.Win.UltraWinGrid.FixedHeaderIndicator.Button;
            amgGrid_DisplayLayout_Band0_Column9.Header.VisiblePosition = 9;
            amgGrid_DisplayLayout_Band0_Column9.MaxWidth = 35;
            amgGrid_DisplayLayout_Band0_Column9.MinWidth = 35;
            amgGrid_DisplayLayout_Band0_Column9.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.Button;
            amgGrid_DisplayLayout_Band0_Column9.Width = 35;
            resources.ApplyResources(appearance22, "appearance22");
            amgGrid_DisplayLayout_Band0_Column10.CellAppearance = appearance22;
            appearance23.ImageHAlign = Infragistics.Win.HAlign.Center;
            resources.ApplyResources(appearance23, "appearance23");
            amgGrid_DisplayLayout_Band0_Column10.Header.Appearance = appearance23;
            amgGrid_DisplayLayout_Band0_Column10.Header.Caption = resources.GetString("resource.Caption10");
            amgGrid_DisplayLayout_Band0_Column10.Header.Fixed = true;
            amgGrid_DisplayLayout_Band0_Column10.Header.FixedHeaderIndicator = Infragistics.Win.UltraWinGrid.FixedHeaderIndicator.Button;
            amgGrid_DisplayLayout_Band0_Column10.Header.VisiblePosition = 10;
            amgGrid_DisplayLayout_Band0_Column10.MaxWidth = 35;
            amgGrid_DisplayLayout_Band0_Column10.MinWidth = 35;
            amgGrid_DisplayLayout_Band0_Column10.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.Button;
            amgGrid_DisplayLayout_Band0_Column10.Width = 35;
            amgGrid_DisplayLayout_Band0.Columns.AddRange(new object[] {
            amgGrid_DisplayLayout_Band0_Column0,
            amgGrid_DisplayLayout_Band0_Column1,
            amgGrid_DisplayLayout_Band0_Column2,
            amgGrid_DisplayLayout_Band0_Column3,
            amgGrid_DisplayLayout_Band0_Column4,
            amgGrid_DisplayLayout_Band0_Column5,
            amgGrid_DisplayLayout_Band0_Column6,
            amgGrid_DisplayLayout_Band0_Column7,
            amgGrid_DisplayLayout_Band0_Column8,
            amgGrid_DisplayLayout_Band0_Column9,
            amgGrid_DisplayLayout_Band0_Column10});
            resources.ApplyResources(appearance24, "appearance24");
            amgGrid_DisplayLayout_Band0.Header.Appearance = appearance24;
            this.amgGrid.DisplayLayout.BandsSerializer.Add(amgGrid_DisplayLayout_Band0);
            this.amgGrid.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.amgGrid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance31.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance31.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance31.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance31.BorderColor = System.Drawing.SystemColors.Window;
            this.amgGrid.DisplayLayout.GroupByBox.Appearance = appearance31;
            appearance30.ForeColor = System.Drawing.SystemColors.GrayText;
            this.amgGrid.DisplayLayout.GroupByBox.BandLabelAppearance = appearance30;
            this.amgGrid.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance29.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance29.BackColor2 = System.Drawing.SystemColors.Control;
            appearance29.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance29.ForeColor = System.Drawing.SystemColors.GrayText;
            this.amgGrid.DisplayLayout.GroupByBox.PromptAppearance = appearance29;
            this.amgGrid.DisplayLayout.MaxColScrollRegions = 1;
            this.amgGrid.DisplayLayout.MaxRowScrollRegions = 1;
            appearance28.BackColor = System.Drawing.SystemColors.Window;
            appearance28.ForeColor = System.Drawing.SystemColors.ControlText;
            this.amgGrid.DisplayLayout.Override.ActiveCellAppearance = appearance28;
            appearance27.BackColor = System.Drawing.SystemColors.Highlight;
            appearance27.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.amgGrid.DisplayLayout.Override.ActiveRowAppearance = appearance27;
            this.amgGrid.DisplayLayout.Override.AllowColMoving = Infragistics.Win.UltraWinGrid.AllowColMoving.NotAllowed;
            this.amgGrid.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.amgGrid.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance26.BackColor = System.Drawing.SystemColors.Window;
            this.amgGrid.DisplayLayout.Override.CardAreaAppearance = appearance26;
            appearance25.BorderColor = System.Drawing.Color.Silver;
            appearance25.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.amgGrid.DisplayLayout.Override.CellAppearance = appearance25;
            this.amgGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this.amgGrid.DisplayLayout.Override.CellPadding = 0;
            this.amgGrid.DisplayLayout.Override.FixedRowIndicator = Infragistics.Win.UltraWinGrid.FixedRowIndicator.Button;
            this.amgGrid.DisplayLayout.Override.FixedRowSortOrder = Infragistics.Win.UltraWinGrid.FixedRowSortOrder.Sorted;
            appearance34.BackColor = System.Drawing.SystemColors.Control;
            appearance34.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance34.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance34.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance34.BorderColor = System.Drawing.SystemColors.Window;
            this.amgGrid.DisplayLayout.Override.GroupByRowAppearance = appearance34;
            resources.ApplyResources(appearance33, "appearance33");
            this.amgGrid.DisplayLayout.Override.HeaderAppearance = appearance33;
            this.amgGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
            this.amgGrid.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.XPThemed;
            appearance35.BackColor = System.Drawing.SystemColors.Window;
            appearance35.BorderColor = System.Drawing.Color.Silver;
            this.amgGrid.DisplayLayout.Override.RowAppearance = appearance35;
            this.amgGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.amgGrid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.amgGrid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this.amgGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            appearance1.BackColor = System.Drawing.SystemColors.ControlLight;
            this.amgGrid.DisplayLayout.Override.TemplateAddRowAppearance = appearance1;
            this.amgGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.amgGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.amgGrid.DisplayLayout.UseFixedHeaders = true;
            resources.ApplyResources(this.amgGrid, "amgGrid");
            this.amgGrid.Name = "amgGrid";
            this.amgGrid.UpdateMode = Infragistics.Win.UltraWinGrid.UpdateMode.OnRowChangeOrLostFocus;
            this.amgGrid.ClickCellButton += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.OnClickCellButton);
            // 
            // AnalogMonitorControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.amgGrid);
            this.Name = "AnalogMonitorControl";
            ((System.ComponentModel.ISupportInitialize)(this.amgDataSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.amgGrid)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
	}
}
