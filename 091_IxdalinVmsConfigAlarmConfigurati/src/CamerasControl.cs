/*
 * A Windows Forms control that shows every recording or dome camera from the alarm options data
 * provider in a grid and lets the user edit, per camera, recording, recording protection and
 * either an aux command or a predefined position for one alarm setting. InitializeControl builds
 * the rows, tags each row with its camera and restores saved values from the setting's
 * AlarmCameraItems into a cache keyed by camera id. Cell edits switch dependent cells on or off
 * and set a dirty flag. ValidateSettings then writes every row back, adding, updating or removing
 * items in the setting. InitializeControl must run before ValidateSettings, the drop-down handler
 * or the location tooltip, since they read the setting and provider it stores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Controls.Toolkit;
using Ixdalin.HostApplication.Api;
using Ixdalin.Vms.Config.AlarmConfiguration.Resources;
using Ixdalin.PerformanceMonitoring;
using Ixdalin.PerformanceMonitoring.Timing;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.Vms;
using Ixdalin.HostApplication.GuiHost;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win;
using ObjectRepository.Packages.Core;

namespace Ixdalin.Vms.Config.AlarmConfiguration
{
	public class CamerasControl : UserControl, IOptionsControl, IPerformanceItemUser
	{
		// Indizes of cells from data grid
		private const string NR = "ColNr";
		/// <summary>
		/// Each key names both a grid column and a data source column built in InitializeComponent,
		/// so a lookup by key reaches the matching column in either.
		/// </summary>
		private const string NAME = "ColName";
		private const string LOCATION = "ColLocation";
		private const string RECORDING = "Recording";
		private const string MULTIPLEALARMDURATIONS = "MultipleAlarmDurations";
		private const string PROTECTRECORDING = "ProtectRec";
		private const string AUXCOMMAND = "AuxCommand";
		private const string PREPOSITION = "PrePosition";

		private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(CamerasControl));

		private AlarmSettingItem alarmSettingItem;
		private IAlarmOptionsDataProvider AlarmOptionsDataProv;
		/// <summary>
		/// Maps a camera id to the AlarmCameraItem held in the alarm setting for that camera, so
		/// each camera gets at most one item; filled in InitializeControl and kept in step by
		/// UpdateAlarmCameraSettings.
		/// </summary>
		private readonly Dictionary<Guid, AlarmCameraItem> alarmCameraItemCache = new Dictionary<Guid, AlarmCameraItem>();
		/// <summary>
		/// Default stopwatch used until Initialize swaps in the one from the performance item
		/// provider; it times the grid fill in InitializeControl.
		/// </summary>
		private IStopWatch pcCamerasGridStopWatch = new DefaultStopWatch();

		private UltraGrid camerasGrid;
		private UltraDataSource camerasDataSource;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Backing delegate for the public NoRecordingCameras event; invoked only through
		/// RaiseNoRecordingCameras.
		/// </summary>
		private event EventHandler<EventArgs> noRecordingCameras;

		//Flag is true if a cell in camerasGrid has changed.
		private bool dirtyFlag;

		public CamerasControl()
		{
			InitializeComponent();

			// Returns before anything touches GuiHost.Application when DesignMode reports true.
			if (DesignMode == true)
			{
				return;
			}

			GridHelper.Init(camerasGrid, true);

			// Unsubscribed again in Dispose.
			GuiHost.Application.Appearance.Changed += AppearanceChanged;

			// Must run after InitializeComponent, which creates the aux command and preposition
			// data columns typed as object.
			SetColumnsDataType();

			GridHelper.SetAppearance(camerasGrid, GuiHost.Application.Appearance);
		}

		/// <summary>
		/// Raised when no cameras are selected for recording.
		/// </summary>
		public event EventHandler<EventArgs> NoRecordingCameras
		{
			add
			{
				noRecordingCameras += value;
			}
			remove
			{
				noRecordingCameras -= value;
			}
		}

		/// <summary>
		/// Initializes the control with the alarm setting to be edited.
		/// </summary>
		/// <param name="alarmSetting">Alarm setting to be edited.</param>
		/// <param name="alarmOptionsDataProvider">The provider of data access.</param>
		public void InitializeControl(AlarmSettingItem alarmSetting, IAlarmOptionsDataProvider alarmOptionsDataProvider)
		{
			if (alarmSetting == null)
			{
				throw new ArgumentNullException("alarmSetting");
			}

			if (alarmOptionsDataProvider == null)
			{
				throw new ArgumentNullException("alarmOptionsDataProvider");
			}

			alarmSettingItem = alarmSetting;
			AlarmOptionsDataProv = alarmOptionsDataProvider;
			// Clearing the cache and rows lets a second call with another alarm setting start from
			// an empty grid.
			alarmCameraItemCache.Clear();
			camerasDataSource.Rows.Clear();

			dirtyFlag = false;

			pcCamerasGridStopWatch.Start();

			camerasGrid.BeginUpdate();
			// Updates and binding notifications are suspended during the bulk row add and resumed
			// together afterwards.
			camerasDataSource.SuspendBindingNotifications();

			// Fill the camerasGrid table
			foreach (CameraDataObject allDomeOrRecordingCam in AlarmOptionsDataProv.RetrieveAllRecordingAndDomeCameras())
			{
				var row = camerasDataSource.Rows.Add(false);
				// The camera in the row tag is how every handler and UpdateAlarmCameraSettings
				// finds the camera for a row.
				row.Tag = allDomeOrRecordingCam;
				row[NR] = allDomeOrRecordingCam.Number;
				row[NAME] = allDomeOrRecordingCam.DisplayName;
				// Short location for the cell; the mouse-over tooltip asks for the long form with
				// true.
				row[LOCATION] = AlarmOptionsDataProv.RetrieveLogicalTreeLocation(false, allDomeOrRecordingCam);
				// All check boxes start false; the second pass below sets them from the saved
				// settings.
				row[RECORDING] = false;
				row[MULTIPLEALARMDURATIONS] = false;
				row[PROTECTRECORDING] = false;
			}
			camerasDataSource.ResumeBindingNotifications();
			camerasGrid.EndUpdate();

			// Select cameras which are already selected
			camerasGrid.BeginUpdate();
			camerasDataSource.SuspendBindingNotifications();
			// Snapshot of the saved items, searched once per row.
			var alarmCameraItems = new List<AlarmCameraItem>(alarmSetting.AlarmCameraSettings);
			foreach (UltraDataRow row in camerasDataSource.Rows)
			{
				var gridRow = GridHelper.GetGridRow(camerasGrid, row);
				var camera = (CameraDataObject)row.Tag;

				// set no check box?
				if (AlarmOptionsDataProv.IsRecordingCamera(camera) == false)
				{
					gridRow.Cells[RECORDING].Activation = Activation.Disabled;
				}

				// Multiple alarm durations is never editable; protect recording only becomes
				// editable once recording is on.
				gridRow.Cells[MULTIPLEALARMDURATIONS].Activation = Activation.Disabled;
				gridRow.Cells[PROTECTRECORDING].Activation = Activation.Disabled;

				// Enable Aux and PreP combo boxes only for camera with DomeProtocol
				if (camera.IsDomeCamera == true)
				{
					// Dome cameras get empty value lists, filled only when the list drops down or
					// a saved value has to be shown.
					gridRow.Cells[PREPOSITION].ValueList = new ValueList
					{
						SortStyle = ValueListSortStyle.None
					};

					gridRow.Cells[AUXCOMMAND].ValueList = new ValueList
					{
						SortStyle = ValueListSortStyle.None
					};
				}
				else
				{
					gridRow.Cells[PREPOSITION].Activation = Activation.Disabled;
					gridRow.Cells[AUXCOMMAND].Activation = Activation.Disabled;
				}

				//  Select if camera is within the collection of alarmcameras, also adapt the checkboxes
				if (alarmCameraItems.Any())
				{
					// Matching is by camera id; if the setting holds two items for one camera,
					// only the first is used.
					var camSetting =
						alarmCameraItems.FirstOrDefault(item => item.Camera.Id.Equals(camera.Id));

					if (camSetting != null)
					{
						if (Logger.IsDebugEnabled)
						{
							Logger.DebugFormat(
								"AlarmCameraItem for Camera '{0}': Recording: {1}; ProtectRecording: {2}; IsDomeCamera: {3}; AuxCommand: '{4}'; PrePos: '{5}'; (AlarmSettingItem: '{6}').",
								camera.DisplayName,
								camSetting.Recording,
								camSetting.ProtectRecording,
								camSetting.Camera.IsDomeCamera,
								camSetting.AuxCommand == null ? default(string) : camSetting.AuxCommand.Name,
								camSetting.PredefinedPosition == null ? default(string) : camSetting.PredefinedPosition.PosName,
								alarmSettingItem.Title);
						}

						// If the provider lists the same camera id twice and it has a saved item,
						// Dictionary.Add throws ArgumentException.
						alarmCameraItemCache.Add(camera.Id, camSetting);

						if (camSetting.Recording == true)
						{
							row[RECORDING] = camSetting.Recording;
							gridRow.Cells[PROTECTRECORDING].Activation = Activation.AllowEdit;
						}

						// Example: saved Recording true and EnabledDualRecording Scheduled gives
						// true; Recording false or any other dual-recording mode gives false.
						row[MULTIPLEALARMDURATIONS] = camSetting.Recording && (camera.EnabledDualRecording == DualRecordingEnum.Scheduled);
						gridRow.Cells[MULTIPLEALARMDURATIONS].Activation = Activation.Disabled;

						if (camSetting.ProtectRecording == true)
						{
							row[PROTECTRECORDING] = camSetting.ProtectRecording;
							gridRow.Cells[PROTECTRECORDING].Activation = Activation.AllowEdit;
						}

						// When both are saved, the aux command wins: only it is shown and the
						// preposition cell is disabled. The value list is filled first so the
						// saved object has an entry to display.
						if (camSetting.Camera.IsDomeCamera == true)
						{
							if (camSetting.AuxCommand != null)
							{
								FillDropDownAuxcommands((ValueList)gridRow.Cells[AUXCOMMAND].ValueList, camera);
								row[AUXCOMMAND] = camSetting.AuxCommand;
								gridRow.Cells[PREPOSITION].Activation = Activation.Disabled;
							}
							else if (camSetting.PredefinedPosition != null)
							{
								FillDropDownPrepositions((ValueList)gridRow.Cells[PREPOSITION].ValueList, camera);
								row[PREPOSITION] = camSetting.PredefinedPosition;
								gridRow.Cells[AUXCOMMAND].Activation = Activation.Disabled;
							}
						}
					}
				}
			}
			camerasDataSource.ResumeBindingNotifications();
			camerasGrid.EndUpdate();

			pcCamerasGridStopWatch.Stop();
		}

		/// <summary>
		/// Validate settings.
		/// </summary>
		/// <returns>True or false if input validation was successful</returns>
		public bool ValidateSettings()
		{
			GridHelper.EndEditing(camerasGrid);

			// An untouched grid writes nothing back; the method returns true either way, and
			// exceptions from UpdateAlarmCameraSettings propagate to the caller.
			if (dirtyFlag == false)
			{
				return true;
			}

			// Every row is written, not only edited ones, so rows cleared by the user lose their
			// cached item.
			foreach (UltraGridRow row in camerasGrid.Rows)
			{
				UpdateAlarmCameraSettings(row);
			}
			
			dirtyFlag = false;
			return true;
		}

		/// <summary>
		/// Update the state of the tab page
		/// </summary>
		public void UpdateState()
		{
			// No need to update the state.
		}

		private void OnCamerasGridBeforeCellListDropDown(object sender, CancelableCellEventArgs e)
		{
			if (Logger.IsDebugEnabled)
			{
				Logger.DebugFormat("OnCamerasGridBeforeCellListDropDown");
			}

			// Column keys are compared ignoring case.
			if (string.Compare(e.Cell.Column.Key, PREPOSITION, true) == 0)
			{
				var row = GridHelper.GetDataRow(e.Cell);
				var camera = (CameraDataObject)row.Tag;
				var valueList = (ValueList)e.Cell.ValueList;
				// The list is only rebuilt while nothing is selected, because clearing it would
				// drop a chosen entry.
				if (valueList.SelectedIndex < 0)
				{
					FillDropDownPrepositions(valueList, camera);
				}
			}
			else if (string.Compare(e.Cell.Column.Key, AUXCOMMAND, true) == 0)
			{
				var row = GridHelper.GetDataRow(e.Cell);
				var camera = (CameraDataObject)row.Tag;
				var valueList = (ValueList)e.Cell.ValueList;
				if (valueList.SelectedIndex < 0)
				{
					FillDropDownAuxcommands(valueList, camera);
				}
			}
		}

		/// <summary>
		/// Clears the list and, for an IDomeCamera whose model allows positions, adds a null None
		/// entry then the positions sorted by number, each shown as number and name, e.g. 3 and
		/// Entrance gives "3: Entrance". Any other camera leaves the list empty.
		/// </summary>
		private static void FillDropDownPrepositions(ValueList list, CameraDataObject camera)
		{
			if (list == null || list.ValueListItems == null || camera == null)
			{
				return;
			}
			list.ValueListItems.Clear();
			var domeCamera = camera as IDomeCamera;
			if (domeCamera != null)
			{
				var predefinedPositionsModel = new PredefinedPositionListModel(domeCamera);

				if (predefinedPositionsModel.MaxPredefinedPositions > 0)
				{
					// Add an empty entry
					list.ValueListItems.Add(null, Resources.Resources.IDS_ITEM_NONE);
					foreach (IPredefinedPosition predefPos in predefinedPositionsModel.PredefinedPositions.OrderBy(pos => pos.PosNr))
					{
						var text = predefPos.PosNr + ": " + predefPos.PosName;
						list.ValueListItems.Add(predefPos, text);
					}
				}
			}
		}

		/// <summary>
		/// Same pattern as FillDropDownPrepositions for aux commands: a null None entry first, then
		/// commands sorted by number with text like "2: Wiper"; a non-dome camera or a zero maximum
		/// leaves the list empty.
		/// </summary>
		private static void FillDropDownAuxcommands(ValueList list, CameraDataObject camera)
		{
			if (list == null || list.ValueListItems == null || camera == null)
			{
				return;
			}
			list.ValueListItems.Clear();
			var domeCamera = camera as IDomeCamera;
			if (domeCamera != null)
			{
				var predAuxModel = new AuxCommandListModel(domeCamera);

				if (predAuxModel.MaxAuxCommands > 0)
				{
					// Add an empty entry
					list.ValueListItems.Add(null, Resources.Resources.IDS_ITEM_NONE);
					foreach (IAuxCommand predAux in predAuxModel.AuxCommands.OrderBy(cmd => cmd.Number))
					{
						var text = predAux.Number.ToString() + ": " + predAux.Name;
						list.ValueListItems.Add(predAux, text);
					}
				}
			}
		}

		/// <summary>
		/// Get the value of a cell in the table, either its actual value in the
		/// table or - if the cell is in edit mode - the content of the text box in
		/// which the user may type.
		/// </summary>
		/// <param name="cell">The cell in question.</param>
		/// <returns>The cell's value resp. the content of the text box.</returns>
		private static object GetCellValue(UltraGridCell cell)
		{
			// Used while counting recording check boxes during CellChange, when the box being
			// clicked holds its new value only in the editor.
			if (cell.IsInEditMode == true)
			{
				return cell.EditorResolved.Value;
			}
			return cell.Value;
		}

		/// <summary>
		/// Handler for CellChange events of camerasGrid.
		/// </summary>
		private void OnCamerasGridCellChange(object sender, CellEventArgs e)
		{
			if (DesignMode == true)
			{
				return;
			}

			var row = (UltraDataRow)e.Cell.Row.ListObject;
			var camera = (CameraDataObject)row.Tag;
			var rowCells = e.Cell.Row.Cells;

			if (Logger.IsDebugEnabled)
			{
				Logger.DebugFormat("e.Cell.Column.Key={0}  Camera: {1}",
					e.Cell.Column.Key,
					camera.DisplayName);
			}

			switch (e.Cell.Column.Key)
			{
				case RECORDING:
					// During CellChange the new check state is in the editor, not yet in the cell
					// value.
					if ((bool)e.Cell.EditorResolved.Value == true)
					{
						rowCells[PROTECTRECORDING].Activation = Activation.AllowEdit;
						row[MULTIPLEALARMDURATIONS] = camera.EnabledDualRecording == DualRecordingEnum.Scheduled;
					}
					else
					{
						// Runs while the cleared box is still in edit mode, so GetCellValue counts
						// it as false; unchecking the last selected camera raises the event.
						CheckAndRaiseNoRecordingCameras();
						rowCells[PROTECTRECORDING].Activation = Activation.Disabled;
						row[PROTECTRECORDING] = false;
						row[MULTIPLEALARMDURATIONS] = false;
					}
				break;
				case PREPOSITION:
					// If user selects "None", the Auxcommand is enabled, else it is disabled.
					rowCells[AUXCOMMAND].Activation = e.Cell.EditorResolved.Value == null ? Activation.AllowEdit : Activation.Disabled;
				break;
				case AUXCOMMAND:
					// If user selects "None", the Preposition is enabled, else it is disabled.
					rowCells[PREPOSITION].Activation = e.Cell.EditorResolved.Value == null ? Activation.AllowEdit : Activation.Disabled;
				break;
			}
		}

		/// <summary>
		/// Raise the NoRecordingCameras event if no camera is selected for recording
		/// </summary>
		private void CheckAndRaiseNoRecordingCameras()
		{
			// Example: three rows all unchecked count 0 and raise the event; one checked row
			// suppresses it.
			int numberOfSelectedCameras = 0;
			foreach (UltraGridRow row in camerasGrid.Rows)
			{
				// Rows are filled with false, so the cast always meets a bool.
				if ((bool)GetCellValue(row.Cells[RECORDING]) == true)
				{
					numberOfSelectedCameras++;
				}
			}

			if (numberOfSelectedCameras == 0)
			{
				RaiseNoRecordingCameras();
			}
		}

		/// <summary>
		/// Applies the current settings of a row in the table to the associated
		/// alarm camera object.
		/// </summary>
		/// <param name="row">Row in question.</param>
		private void UpdateAlarmCameraSettings(UltraGridRow row)
		{
			var dataRow = (UltraDataRow)row.ListObject;
			var camera = (CameraDataObject)dataRow.Tag;

			// Committed cell values are read here, not editor contents.
			var recording = Convert.ToBoolean(row.Cells[RECORDING].Value);
			var protectRecording = Convert.ToBoolean(row.Cells[PROTECTRECORDING].Value);

			IAuxCommand auxCommand = null;
			// A drop-down cell never given a value holds DBNull.Value, which is treated as no
			// selection.
			if (row.Cells[AUXCOMMAND].Value != DBNull.Value)
			{
				auxCommand = (IAuxCommand)row.Cells[AUXCOMMAND].Value;
			}

			IPredefinedPosition prePos = null;
			if (row.Cells[PREPOSITION].Value != DBNull.Value)
			{
				prePos = (IPredefinedPosition)row.Cells[PREPOSITION].Value;
			}

			// Example: recording off, protect off, and no aux or position makes the row empty.
			var emptyItem = !recording && !protectRecording && auxCommand == null && prePos == null;
			AlarmCameraItem alarmCameraItem;
			var alarmCameraItemFromCameraExists = alarmCameraItemCache.TryGetValue(camera.Id, out alarmCameraItem);

			if (Logger.IsDebugEnabled)
			{
				Logger.DebugFormat(
					"Camera '{0}': Recording: {1}; ProtectRecording: {2}; AuxCmd: '{3}'; PrePos: '{4}'; EmptyItem: {5}; Cached: {6}.",
					camera.DisplayName,
					recording,
					protectRecording,
					auxCommand == null ? default(string) : auxCommand.Name,
					prePos == null ? default(string) : prePos.PosName,
					emptyItem,
					alarmCameraItemFromCameraExists);
			}

			// Handle these cases:
			// New (empty) item, cached item => remove from alarm setting and cache; do not serialize an empty item
			// Existing and changed item => update settings
			// New item => add to alarm setting and cache
			var forcedInPanoramicMode = camera.PanoramicMode != PanoramicMode.Off;
			// A camera whose PanoramicMode is not Off keeps or gets an item even when empty. An
			// empty row with no cached item and no panoramic mode changes nothing.
			if (emptyItem && alarmCameraItemFromCameraExists && !forcedInPanoramicMode)
			{
				alarmCameraItemCache.Remove(camera.Id);
				AlarmOptionsDataProv.RemoveAlarmCameraItem(alarmSettingItem, alarmCameraItem);
			}
			else if (!emptyItem || forcedInPanoramicMode)
			{
				if (!alarmCameraItemFromCameraExists)
				{
					// New items go into the alarm setting and the cache together, so the next pass
					// finds and updates the same item.
					alarmCameraItem = new AlarmCameraItem();
					alarmSettingItem.AlarmCameraSettings.Add(alarmCameraItem);
					alarmCameraItemCache.Add(camera.Id, alarmCameraItem);
					alarmCameraItem.Camera = camera;
				}

				AuxCommandDataObject alarmaux = null;
				if (auxCommand is AuxCommandDataObject)
					alarmaux = auxCommand as AuxCommandDataObject;
				else if (auxCommand != null)
				{
					// An aux command that is not already an AuxCommandDataObject is copied into
					// one, added to the camera, and written back into the row, so a later pass
					// sees the data object and does not add it again. It throws if the camera
					// already has a command with that number.
					alarmaux = new AuxCommandDataObject
					{
						Code = auxCommand.Code,
						CommandId = auxCommand.CommandId,
						Name = auxCommand.Name,
						Number = auxCommand.Number
					};

					if (camera.AuxCommands.Any(x => x.Number == auxCommand.Number))
					{
						throw new InvalidOperationException(string.Format("Aux Command Nr:{0} already part of camera {1}", auxCommand.Number, camera.DisplayName));
					}

					camera.AuxCommands.Add(alarmaux);
					dataRow[AUXCOMMAND] = alarmaux;
				}

				PredefinedPositionDataObject alarmprepos = prePos as PredefinedPositionDataObject;
				if (alarmprepos == null && prePos != null)
				{
					// Same conversion for positions: copied into a PredefinedPositionDataObject,
					// added to the camera and stored in the row; it throws if the camera already
					// has that position number.
					alarmprepos = new PredefinedPositionDataObject
					{
						PosName = prePos.PosName,
						PosNr = prePos.PosNr
					};

					if (camera.PredefinedPositions.Any(x => x.PosNr == prePos.PosNr))
					{
						throw new InvalidOperationException(string.Format("Predefined Position Nr:{0} already part of camera {1}", prePos.PosNr, camera.DisplayName));
					}

					camera.PredefinedPositions.Add(alarmprepos);
					dataRow[PREPOSITION] = alarmprepos;
				}

				// Write values
				alarmCameraItem.Recording = recording;
				alarmCameraItem.ProtectRecording = protectRecording;
				alarmCameraItem.AuxCommand = alarmaux;
				alarmCameraItem.PredefinedPosition = alarmprepos;
			}
		}

		/// <summary>
		/// Handler for the AfterCellUpdate events of camerasGrid.
		/// </summary>
		/// <param name="sender">Event sender</param>
		/// <param name="e">Event args</param>
		private void OnCamerasGridAfterCellUpdate(object sender, CellEventArgs e)
		{
			// Any committed cell update marks the grid dirty; ValidateSettings clears the flag
			// after writing all rows back.
			dirtyFlag = true;
		}

		/// <summary>
		/// Builds the grid and its data source with one column per key constant, commits each cell
		/// change at once through UpdateMode.OnCellChange, and wires the four grid handlers.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			UltraGridBand ultraGridBand1 = new UltraGridBand("Band 0", -1);
			UltraGridColumn ultraGridColumn1 = new UltraGridColumn(NR);
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CamerasControl));
			UltraGridColumn ultraGridColumn2 = new UltraGridColumn(NAME, -1, null, 0, SortIndicator.Ascending, false);
			UltraGridColumn ultraGridColumn3 = new UltraGridColumn(LOCATION);
			UltraGridColumn ultraGridColumn4 = new UltraGridColumn(RECORDING);
			UltraGridColumn ultraGridColumn5 = new UltraGridColumn(MULTIPLEALARMDURATIONS);
			UltraGridColumn ultraGridColumn6 = new UltraGridColumn(PROTECTRECORDING);
			UltraGridColumn ultraGridColumn7 = new UltraGridColumn(AUXCOMMAND);
			UltraGridColumn ultraGridColumn8 = new UltraGridColumn(PREPOSITION);
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
			UltraDataColumn ultraDataColumn1 = new UltraDataColumn(NR);
			UltraDataColumn ultraDataColumn2 = new UltraDataColumn(NAME);
			UltraDataColumn ultraDataColumn3 = new UltraDataColumn(LOCATION);
			UltraDataColumn ultraDataColumn4 = new UltraDataColumn(RECORDING);
			UltraDataColumn ultraDataColumn5 = new UltraDataColumn(MULTIPLEALARMDURATIONS);
			UltraDataColumn ultraDataColumn6 = new UltraDataColumn(PROTECTRECORDING);
			UltraDataColumn ultraDataColumn7 = new UltraDataColumn(AUXCOMMAND);
			UltraDataColumn ultraDataColumn8 = new UltraDataColumn(PREPOSITION);
			camerasGrid = new UltraGrid();
			camerasDataSource = new UltraDataSource(components);
			((System.ComponentModel.ISupportInitialize)camerasGrid).BeginInit();
			((System.ComponentModel.ISupportInitialize)camerasDataSource).BeginInit();
			SuspendLayout();
			// 
			// camerasGrid
			// 
			camerasGrid.DataSource = camerasDataSource;
			appearance1.BackColor = System.Drawing.SystemColors.Window;
			appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
			camerasGrid.DisplayLayout.Appearance = appearance1;
			camerasGrid.DisplayLayout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;
			resources.ApplyResources(ultraGridColumn1.Header, "ultraGridColumn1.Header");
			ultraGridColumn1.Header.VisiblePosition = 0;
			ultraGridColumn1.Width = 14;
			ultraGridColumn1.ForceApplyResources = "Header";
			resources.ApplyResources(ultraGridColumn2.Header, "ultraGridColumn2.Header");
			ultraGridColumn2.Header.VisiblePosition = 1;
			ultraGridColumn2.Width = 81;
			ultraGridColumn2.ForceApplyResources = "Header";
			resources.ApplyResources(ultraGridColumn3.Header, "ultraGridColumn3.Header");
			ultraGridColumn3.Header.VisiblePosition = 2;
			ultraGridColumn3.Width = 71;
			ultraGridColumn3.ForceApplyResources = "Header";
			ultraGridColumn4.Header.Caption = resources.GetString("resource.Caption");
			ultraGridColumn4.Header.VisiblePosition = 3;
			ultraGridColumn4.Width = 27;
			ultraGridColumn5.Header.Caption = resources.GetString("resource.Caption1");
			ultraGridColumn5.Header.VisiblePosition = 5;
			ultraGridColumn5.Width = 86;
			ultraGridColumn6.Header.Caption = resources.GetString("resource.Caption2");
			ultraGridColumn6.Header.VisiblePosition = 4;
			ultraGridColumn6.Width = 38;
			ultraGridColumn7.Header.Caption = resources.GetString("resource.Caption3");
			ultraGridColumn7.Header.VisiblePosition = 6;
			ultraGridColumn7.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownList;
			ultraGridColumn7.Width = 66;
			ultraGridColumn8.Header.Caption = resources.GetString("resource.Caption4");
			ultraGridColumn8.Header.VisiblePosition = 7;
			ultraGridColumn8.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownList;
			ultraGridColumn8.Width = 91;
			ultraGridBand1.Columns.AddRange(new object[] {
				ultraGridColumn1,
				ultraGridColumn2,
				ultraGridColumn3,
				ultraGridColumn4,
				ultraGridColumn5,
				ultraGridColumn6,
				ultraGridColumn7,
				ultraGridColumn8});
			resources.ApplyResources(ultraGridBand1, "ultraGridBand1");
			camerasGrid.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
			camerasGrid.DisplayLayout.BorderStyle = UIElementBorderStyle.Solid;
			camerasGrid.DisplayLayout.CaptionVisible = DefaultableBoolean.False;
			appearance2.BackColor = System.Drawing.SystemColors.ActiveBorder;
			appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
			appearance2.BackGradientStyle = GradientStyle.Vertical;
			appearance2.BorderColor = System.Drawing.SystemColors.Window;
			camerasGrid.DisplayLayout.GroupByBox.Appearance = appearance2;
			appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
			camerasGrid.DisplayLayout.GroupByBox.BandLabelAppearance = appearance3;
			camerasGrid.DisplayLayout.GroupByBox.BorderStyle = UIElementBorderStyle.Solid;
			camerasGrid.DisplayLayout.GroupByBox.Prompt = resources.GetString("camerasGrid.DisplayLayout.GroupByBox.Prompt");
			appearance4.BackColor = System.Drawing.SystemColors.ControlLightLight;
			appearance4.BackColor2 = System.Drawing.SystemColors.Control;
			appearance4.BackGradientStyle = GradientStyle.Horizontal;
			appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
			camerasGrid.DisplayLayout.GroupByBox.PromptAppearance = appearance4;
			camerasGrid.DisplayLayout.MaxColScrollRegions = 1;
			camerasGrid.DisplayLayout.MaxRowScrollRegions = 1;
			appearance5.BackColor = System.Drawing.SystemColors.Window;
			appearance5.ForeColor = System.Drawing.SystemColors.ControlText;
			camerasGrid.DisplayLayout.Override.ActiveCellAppearance = appearance5;
			camerasGrid.DisplayLayout.Override.AllowAddNew = AllowAddNew.No;
			camerasGrid.DisplayLayout.Override.BorderStyleCell = UIElementBorderStyle.Dotted;
			camerasGrid.DisplayLayout.Override.BorderStyleRow = UIElementBorderStyle.Dotted;
			appearance6.BackColor = System.Drawing.SystemColors.Window;
			camerasGrid.DisplayLayout.Override.CardAreaAppearance = appearance6;
			appearance7.BorderColor = System.Drawing.Color.Silver;
			appearance7.TextTrimming = TextTrimming.EllipsisCharacter;
			camerasGrid.DisplayLayout.Override.CellAppearance = appearance7;
			camerasGrid.DisplayLayout.Override.CellClickAction = CellClickAction.Edit;
			camerasGrid.DisplayLayout.Override.CellPadding = 0;
			appearance8.BackColor = System.Drawing.SystemColors.Control;
			appearance8.BackColor2 = System.Drawing.SystemColors.ControlDark;
			appearance8.BackGradientAlignment = GradientAlignment.Element;
			appearance8.BackGradientStyle = GradientStyle.Horizontal;
			appearance8.BorderColor = System.Drawing.SystemColors.Window;
			camerasGrid.DisplayLayout.Override.GroupByRowAppearance = appearance8;
			resources.ApplyResources(appearance9, "appearance9");
			camerasGrid.DisplayLayout.Override.HeaderAppearance = appearance9;
			camerasGrid.DisplayLayout.Override.HeaderClickAction = HeaderClickAction.SortMulti;
			camerasGrid.DisplayLayout.Override.HeaderStyle = HeaderStyle.WindowsXPCommand;
			appearance10.BackColor = System.Drawing.SystemColors.Window;
			appearance10.BorderColor = System.Drawing.Color.Silver;
			camerasGrid.DisplayLayout.Override.RowAppearance = appearance10;
			camerasGrid.DisplayLayout.Override.RowSelectors = DefaultableBoolean.False;
			appearance11.BackColor = System.Drawing.SystemColors.ControlLight;
			camerasGrid.DisplayLayout.Override.TemplateAddRowAppearance = appearance11;
			camerasGrid.DisplayLayout.ScrollBounds = ScrollBounds.ScrollToFill;
			camerasGrid.DisplayLayout.ScrollStyle = ScrollStyle.Immediate;
			resources.ApplyResources(camerasGrid, "camerasGrid");
			camerasGrid.Name = "camerasGrid";
			camerasGrid.UpdateMode = UpdateMode.OnCellChange;
			camerasGrid.AfterCellUpdate += OnCamerasGridAfterCellUpdate;
			camerasGrid.CellChange += OnCamerasGridCellChange;
			camerasGrid.BeforeCellListDropDown += OnCamerasGridBeforeCellListDropDown;
			camerasGrid.MouseEnterElement += OnCamerasGridMouseEnterElement;
			// 
			// camerasDataSource
			// 
			ultraDataColumn1.DataType = typeof(int);
			ultraDataColumn1.ReadOnly = DefaultableBoolean.True;
			ultraDataColumn2.ReadOnly = DefaultableBoolean.True;
			ultraDataColumn3.ReadOnly = DefaultableBoolean.True;
			ultraDataColumn4.DataType = typeof(bool);
			ultraDataColumn5.DataType = typeof(bool);
			ultraDataColumn5.DefaultValue = false;
			ultraDataColumn6.DataType = typeof(bool);
			ultraDataColumn7.DataType = typeof(object);
			ultraDataColumn8.DataType = typeof(object);
			camerasDataSource.Band.Columns.AddRange(new object[] {
				ultraDataColumn1,
				ultraDataColumn2,
				ultraDataColumn3,
				ultraDataColumn4,
				ultraDataColumn5,
				ultraDataColumn6,
				ultraDataColumn7,
				ultraDataColumn8});
			camerasDataSource.UseBindingSource = true;
			// 
			// CamerasControl
			// 
			Controls.Add(camerasGrid);
			Name = "CamerasControl";
			resources.ApplyResources(this, "$this");
			((System.ComponentModel.ISupportInitialize)camerasGrid).EndInit();
			((System.ComponentModel.ISupportInitialize)camerasDataSource).EndInit();
			ResumeLayout(false);
		}

		/// <summary>
		/// Handler for the event append appearance changed is raised.
		/// </summary>
		/// <param name="appearance">HostApplication parameter for apearance.</param>
		private void AppearanceChanged(Ixdalin.HostApplication.Api.Appearance appearance)
		{
			if (DesignMode == true)
			{
				return;
			}

			// Reapplies the host's appearance when it changes, in the same way the constructor
			// first applied it.
			GridHelper.SetAppearance(camerasGrid, appearance);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">
		/// True or false if managed resources should be disposed
		/// </param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Detaching from the host's event keeps it from holding a reference to this
				// disposed control.
				GuiHost.Application.Appearance.Changed -= AppearanceChanged;
			}
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void RaiseNoRecordingCameras()
		{
			// No subscribers leaves the delegate null.
			if (noRecordingCameras != null)
			{
				noRecordingCameras(this, new EventArgs());
			}
		}

		/// <summary>
		/// If the element the user moves the mouse onto contains a 'UltraGridCell' then the location tool tip will be set here
		/// </summary>
		private void OnCamerasGridMouseEnterElement(object sender, UIElementEventArgs e)
		{
			// The search with true also walks parent elements, so the cell is found from any
			// element inside it.
			var cell = (UltraGridCell)e.Element.GetContext(typeof(UltraGridCell), true);
			// A tooltip is built once per cell; later visits reuse the stored text.
			if (cell != null && cell.ToolTipText == null)
			{
				if (cell.Column.Key == LOCATION)
				{
					var dataRow = cell.Row.ListObject as UltraDataRow;
					if (dataRow == null)
					{
						return;
					}

					var camera = dataRow.Tag as CameraDataObject;
					if (camera != null)
					{
						// The long form of the location is used here; it depends on
						// InitializeControl having stored the provider.
						cell.ToolTipText = AlarmOptionsDataProv.RetrieveLogicalTreeLocation(true, camera);
					}
				}
			}
		}

		#region IPerformanceItemUser

		/// <summary>
		/// Declares the stopwatch counter by its key string, which must match the key Initialize
		/// looks up.
		/// </summary>
		public IEnumerable<PerformanceItemInfo> Counters
		{
			get
			{
				var pcCamerasGridStopWatch = new PerformanceItemInfo("ConfigClient|AlarmOptionsDlg|CamerasGrid", typeof(IStopWatch));
				return new[] {pcCamerasGridStopWatch};
			}
		}

		/// <summary>
		/// Replaces the default stopwatch with the provider's item and labels it with this
		/// assembly's module name.
		/// </summary>
		public void Initialize(IPerformanceItemProvider itemProvider)
		{
			// get handles to all performance objects
			pcCamerasGridStopWatch = (IStopWatch)itemProvider["ConfigClient|AlarmOptionsDlg|CamerasGrid"];

			// tell the system the assembly name
			pcCamerasGridStopWatch.SetAssembly(System.Reflection.Assembly.GetAssembly(GetType()).ManifestModule.Name);
		}

		/// <summary>
		/// Called from the constructor to replace the object types InitializeComponent gives the
		/// aux command and preposition columns.
		/// </summary>
		private void SetColumnsDataType()
		{
			//We need to set up the target value list type here because loading the XML configuration will
			//read the ValueLists, too and convert it to a string which fails to deserialize as IPredefinedPosition
			camerasDataSource.Band.Columns[AUXCOMMAND].DataType = typeof(IAuxCommand);
			camerasDataSource.Band.Columns[PREPOSITION].DataType = typeof(IPredefinedPosition);
		}
		#endregion
	}
}
