/*
 * Shows the devices supplied by a view model in an Infragistics grid, with state icons, formatted
 * addresses and timestamps, a text filter and a device count. The constructor registers the five
 * display columns and hooks up grid, toolbar and filter events. When the grid's layout
 * initializes, it hides every other column and attaches sort comparers and display filters. Once
 * the ViewModel property is assigned, list changes refresh the count label, and view model
 * property changes update the cursor, the refresh button and the error text. Filter changes hide
 * or show rows by matching each device's values against the filter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Net;
using System.Windows.Forms;
using Ixdalin.Controls.Toolkit;
using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.Gui;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Vms.Config.Core.ServerInformation;
using Ixdalin.Vms.Config.DeviceCheckerFrontend.View;
using Ixdalin.Vms.Config.DeviceCheckerFrontend.ViewModel;
using Ixdalin.Vms.Filter;
using Ixdalin.Vms.Shared.WebServices.Contracts.ConfigActivationService;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolbars;

namespace Ixdalin.Vms.Config.DeviceCheckerFrontend.View
{
    /// <summary>
    /// Monitor for IP device configurator. Shows a list of devices with their current state in the network.
    /// </summary>
    internal class DeviceCheckerDialog : IxdalinForm
    {
        #region Fields

        /// <summary>
        /// Looked up by the key "RefreshTool", which must match the tool key that
        /// InitializeComponent registers in the toolbar manager.
        /// </summary>
        private readonly ToolBase refreshTool;

        /// <summary>
        /// Column keys shared by AddGridColumn, InitializeColumns and ConfigurationStateDataFilter,
        /// which recognises state cells by comparing their column key to ColumnKeyState.
        /// </summary>
        private const string ColumnKeyState = "State";
        private const string ColumnKeyDisplayName = "DisplayName";
        private const string ColumnKeyNetworkAddress = "NetworkAddress";
        private const string ColumnKeyTimeStamp = "TimeStamp";
        private const string ColumnKeyAdditionalInformation = "AdditionalInformation";

        #endregion

        #region Constructors

        public DeviceCheckerDialog(IFilterFactory filterFactory, IList<string> filterTextBoxRecentList,
            IServerInformationClient serverInformationClient)
        {
            // Must run first, because every line below uses controls that InitializeComponent
            // creates.
            InitializeComponent();

            Icon = Icon.FromHandle(Resources.DeviceMonitor.GetHicon());

            // Each call also records the key in visibleColumnKeys, so these five columns are the
            // only ones InitializeColumns leaves shown.
            AddGridColumn(ColumnKeyDisplayName, Resources.ColumnDisplayName, 120);
            AddGridColumn(ColumnKeyNetworkAddress, Resources.ColumnNetworkAddress, 70);
            AddGridColumn(ColumnKeyState, Resources.ColumnState, 70);
            AddGridColumn(ColumnKeyTimeStamp, Resources.ColumnTimeStamp, 70);
            AddGridColumn(ColumnKeyAdditionalInformation, Resources.ColumnAdditionalInformation, 120);

            devicesGrid.InitializeLayout += (d, e) => InitializeColumns();
            devicesGrid.Init(true);
            devicesGrid.SetAppearance(GuiHost.Application.Appearance);
            // As a creation filter, it adds a state icon beside the text in every State cell after
            // the grid builds the cell's elements.
            devicesGrid.CreationFilter = new ConfigurationStateDataFilter();

            refreshTool = toolBar.Tools["RefreshTool"];
            refreshTool.ToolClick += OnRefresh;

            filterTextBox.FilterFactory = filterFactory;
            filterTextBox.RecentList = filterTextBoxRecentList;
            filterTextBox.FilterChanged += OnFilterChanged;

            filterIndicatorLabel.Image = Resources.GlassFiltered;

            timeZoneWarningLabel.Text = serverInformationClient.TimeZoneWarningMessage;
            // A null or empty warning message hides the whole panel, so it takes up no space.
            if (string.IsNullOrEmpty(timeZoneWarningLabel.Text))
            {
                timeZoneWarningPanel.Visible = false;
            }
        }

        #endregion

        #region Overrides

        protected override void OnAppearanceChanged(Ixdalin.HostApplication.Api.Appearance appearance)
        {
            base.OnAppearanceChanged(appearance);

            devicesGrid.SetAppearance(appearance);
        }

        #endregion

        #region Grid Initialization

        /// <summary>
        /// Filled only by AddGridColumn and read by InitializeColumns to decide which band-0
        /// columns stay visible.
        /// </summary>
        private readonly HashSet<string> visibleColumnKeys = new HashSet<string>();

        private void AddGridColumn(string key, string caption, int width)
        {
            visibleColumnKeys.Add(key);

            var column = devicesGrid.DisplayLayout.Bands[0].Columns.Add(key, caption);
            // Disabled activation keeps every cell read-only.
            column.CellActivation = Activation.Disabled;
            column.CellAppearance.ImageHAlign = HAlign.Center;
            column.Width = width;
        }

        private UltraGridColumn GetGridColumn(string key)
        {
            return devicesGrid.GetCol(key);
        }

        /// <summary>
        /// Runs on the grid's InitializeLayout event, so it only takes effect once a data source is
        /// bound. All four GetGridColumn lookups expect the columns added in the constructor to
        /// exist.
        /// </summary>
        private void InitializeColumns()
        {
            foreach (var column in devicesGrid.DisplayLayout.Bands[0].Columns)
            {
                // Hide all columns except the added ones
                if (!visibleColumnKeys.Contains(column.Key))
                {
                    column.Hidden = true;
                }
            }

            var ipColumn = GetGridColumn(ColumnKeyNetworkAddress);
            var stateColumn = GetGridColumn(ColumnKeyState);
            var dtColumn = GetGridColumn(ColumnKeyTimeStamp);
            var additInfoColumn = GetGridColumn(ColumnKeyAdditionalInformation);


            // Sorts addresses with IpEndPointComparer instead of comparing their display text, and
            // shows an ascending indicator from the start.
            ipColumn.SortComparer = new UltraGridCellComparer<IPEndPoint>(IpEndPointComparer.Instance);
            ipColumn.SortIndicator = SortIndicator.Ascending;
            ipColumn.Editor = new EditorWithText {DataFilter = new IpAddressDataFilter()};

            stateColumn.Editor = new EditorWithText {DataFilter = new ConfigurationStateDataFilter()};

            var dateTimeFormat = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat;
            dtColumn.Editor = new EditorWithText {DataFilter = new DateTimeDataFilter()};
            // The format comes from filling the DateTimeSeparation resource template with the
            // current culture's short date and short time patterns.
            dtColumn.Format = string.Format(Resources.DateTimeSeparation, dateTimeFormat.ShortDatePattern, dateTimeFormat.ShortTimePattern);

            additInfoColumn.Editor = new EditorWithText();
        }

        private sealed class IpAddressDataFilter : IEditorDataFilter
        {
            public object Convert(EditorDataFilterConvertArgs args)
            {
                // Only the editor-to-display direction is handled. Returning null without setting
                // Handled leaves every other conversion to the editor.
                if (args != null && args.Direction == ConversionDirection.EditorToDisplay && args.Value is IPEndPoint addr)
                {
                    args.Handled = true;
                    return addr.Port == 0 ? addr.Address.ToString() : addr.ToString();
                }

                return null;
            }
        }

        private sealed class DateTimeDataFilter : IEditorDataFilter
        {
            public object Convert(EditorDataFilterConvertArgs args)
            {
                if (args != null && args.Direction == ConversionDirection.EditorToDisplay && args.Value is DateTime)
                {
                    // DateTime.MinValue shows as an empty cell. Any other date is left unhandled,
                    // so the column's Format applies.
                    if(((DateTime)args.Value).Equals(DateTime.MinValue))
                    {
                        args.Handled = true;
                        return "";
                    }                   
                }

                return null;
            }
        }

        private sealed class ConfigurationStateDataFilter : IUIElementCreationFilter, IEditorDataFilter
        {
            public bool BeforeCreateChildElements(UIElement parent)
            {
                // Returning false lets the grid create its default child elements;
                // AfterCreateChildElements then adds the icon to them.
                return false;
            }

            public void AfterCreateChildElements(UIElement parent)
            {
                if (parent is CellUIElement cell && cell.Column.Key == ColumnKeyState)
                {
                    var image = GetStateImage((ConfigurationStates)cell.Cell.Value);
                    // The icon gets one and a half times its own width, which leaves a gap before
                    // the text. A 16-pixel icon takes a 24-pixel slot, and the text rectangle
                    // moves right by 24 and becomes 24 pixels narrower. An unlisted state has no
                    // image, so the width is 0 and the text keeps its full rectangle.
                    var imageWidth = image != null ? (int)(image.Width * 1.5) : 0;

                    // The first child element is treated as the cell's text element, whose
                    // rectangle is split between the icon and the text.
                    var textElement = parent.ChildElements[0];

                    var image2 = new ImageUIElement(parent, image);
                    var textRect = textElement.Rect;
                    image2.Rect = new Rectangle(textRect.X, textRect.Y, imageWidth, textRect.Height);

                    textElement.Rect = new Rectangle(textRect.X + imageWidth, textRect.Y, textRect.Width - imageWidth, textRect.Height);
                    parent.ChildElements.Add(image2);
                }
            }

            public object Convert(EditorDataFilterConvertArgs args)
            {
                // Converts a state to its localized description for display, so the text next to
                // the icon matches the string used for filtering.
                if (args != null && args.Direction == ConversionDirection.EditorToDisplay && args.Value != null)
                {
                    args.Handled = true;
                    return GetStateDescription((ConfigurationStates)args.Value);
                }

                return null;
            }
        }

        #endregion

        #region Properties

        private IDeviceCheckerViewModel viewModel;

        /// <summary>
        /// Rejects null. Setting it binds the grid to Devices, subscribes to list and property
        /// changes, and applies the current refresh state at once; this also enables the refresh
        /// tool, which the designer creates disabled.
        /// </summary>
        public IDeviceCheckerViewModel ViewModel
        {
            get { return viewModel; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                viewModel = value;

                devicesGrid.DataSource = viewModel.Devices;
                viewModel.Devices.ListChanged += OnDeviceListChanged;
                viewModel.PropertyChanged += OnViewModelPropertyChanged;
                UpdateRefreshRelatedInformation();
            }
        }

        #endregion

        #region Event Handling

        private void OnDeviceListChanged(object sender, ListChangedEventArgs e)
        {
            // Called with filtered left false; UpdateDevicesCount still detects filtering by
            // comparing the visible and total row counts.
            UpdateDevicesCount();
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateRefreshRelatedInformation();
        }

        private void OnRefresh(object sender, ToolClickEventArgs e)
        {
            // Runs only while refreshTool is enabled, which requires ViewModel to have been
            // assigned.
            viewModel.Refresh();
        }

        #endregion

        #region Filtering

        private void OnFilterChanged(object sender, FilterChangedEventArgs e)
        {
            // When no filter can be obtained, every row is shown again.
            if (e.TryGetFilter(out var filter))
            {
                foreach (UltraGridRow row in devicesGrid.Rows)
                {
                    row.Hidden = !IsRowVisible((ISingleCheckedDeviceViewModel) row.ListObject, filter);
                }
            }
            else
            {
                foreach (UltraGridRow row in devicesGrid.Rows)
                {
                    row.Hidden = false;
                }
            }

            // With 10 rows of which 7 match, the label shows the filtered text with 7 and 10.
            UpdateDevicesCount(filter != null);
        }
        #endregion

        #region UI Update

        private void UpdateRefreshRelatedInformation()
        {
            // The wait cursor is set on both the form and the toolbar, so it shows over either
            // area while a refresh runs.
            Cursor = viewModel.RefreshRunning ? Cursors.WaitCursor : Cursors.Default;
            toolBar.Cursor = Cursor;

            refreshTool.SharedProps.Enabled = !viewModel.RefreshRunning;

            if (viewModel.ReadErrorOccurred)
            {
                // On a read error the count text is replaced by the error message; the label is
                // not changed here otherwise.
                deviceCountLabel.Text = Resources.RetrieveError;
            }
        }

        private void UpdateDevicesCount(bool filtered = false)
        {
            var rowCollection = devicesGrid.Rows;
            int devicesCountAllRows = rowCollection.Count;
            int devicesCountVisibleRows = rowCollection.VisibleRowCount;

            // Any hidden row counts as filtered, even when the caller passed false.
            if (devicesCountVisibleRows != devicesCountAllRows)
            {
                filtered = true;
            }

            if (filtered == false)
            {
                deviceCountLabel.Text = string.Format(Resources.DevicesCountLabel_Normal, devicesCountAllRows);
            }
            else
            {
                deviceCountLabel.Text = string.Format(Resources.DevicesCountLabel_Filtered, devicesCountVisibleRows, devicesCountAllRows);
            }

            // The indicator is always visible, but it is enabled only while rows are filtered.
            filterIndicatorLabel.Visible = true;
            filterIndicatorLabel.Enabled = filtered;
        }

        #endregion

        #region Utilities

        private static bool IsRowVisible(ISingleCheckedDeviceViewModel device, IFilter filter)
        {
            // A row passes when the filter matches any of six values: the state description, the
            // display name, the timestamp, the IP address, the port, or the full endpoint text.
            // NetworkAddress must be non-null here.
            return filter.Match(
                new FilterValue(GetStateDescription(device.State), ValueDescriptor.StringValue),
                new FilterValue(device.DisplayName, ValueDescriptor.StringValue),
                new FilterValue(device.TimeStamp, ValueDescriptor.DateTimeValue),
                new FilterValue(device.NetworkAddress.Address, ValueDescriptor.IPAddressValue),
                new FilterValue(device.NetworkAddress.Port, ValueDescriptor.IntegerValue),
                new FilterValue(device.NetworkAddress.ToString(), ValueDescriptor.StringValue));
        }

        private static Bitmap GetStateImage(ConfigurationStates state)
        {
            switch (state)
            {
                case ConfigurationStates.Unknown: return Resources.StateIconUnknown;
                case ConfigurationStates.Configured: return Resources.StateIconConfigured;
                case ConfigurationStates.UnConfigured: return Resources.StateIconUnconfigured;
                case ConfigurationStates.Unreachable: return Resources.StateIconUnreachable;
            }

            // Unlisted states get no icon, and the cell then shows only text.
            return null;
        }

        private static string GetStateDescription(ConfigurationStates state)
        {
            switch (state)
            {
                case ConfigurationStates.Unknown: return Resources.StateDescriptionUnknown;
                case ConfigurationStates.Configured: return Resources.StateDescriptionConfigured;
                case ConfigurationStates.UnConfigured: return Resources.StateDescriptionUnconfigured;
                case ConfigurationStates.Unreachable: return Resources.StateDescriptionUnreachable;
            }

            // Unlisted states get an empty description, so they display blank and match filters
            // against an empty string.
            return string.Empty;
        }

        #endregion

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsManager toolBar;
        private Ixdalin.Controls.FilterTextBox filterTextBox;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _IpDeviceConfiguratorForm_Toolbars_Dock_Area_Left;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _IpDeviceConfiguratorForm_Toolbars_Dock_Area_Right;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _IpDeviceConfiguratorForm_Toolbars_Dock_Area_Top;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _IpDeviceConfiguratorForm_Toolbars_Dock_Area_Bottom;
        private Infragistics.Win.UltraWinGrid.UltraGrid devicesGrid;
        private System.Windows.Forms.Panel buttonPanel;
        private System.Windows.Forms.Button closeButton;
        private System.Windows.Forms.Label deviceCountLabel;
        private System.Windows.Forms.Label filterIndicatorLabel;
        private System.Windows.Forms.Panel timeZoneWarningPanel;
        private System.Windows.Forms.Label timeZoneWarningLabel;

        /// <summary>
        /// Disposing the components container also disposes the toolbar manager, which
        /// InitializeComponent creates inside that container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the toolbar with the refresh button, a spring label and the hosted filterTextBox,
        /// then lays out the grid, the status panel and the time zone warning panel. The close
        /// button is the form's CancelButton with DialogResult.Cancel, so Escape closes the dialog.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceCheckerDialog));
            Infragistics.Win.UltraWinToolbars.UltraToolbar ultraToolbar1 = new Infragistics.Win.UltraWinToolbars.UltraToolbar("MainToolBar");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool1 = new Infragistics.Win.UltraWinToolbars.ButtonTool("RefreshTool");
            Infragistics.Win.UltraWinToolbars.LabelTool labelTool1 = new Infragistics.Win.UltraWinToolbars.LabelTool("EmptyTool");
            Infragistics.Win.UltraWinToolbars.ControlContainerTool controlContainerTool1 = new Infragistics.Win.UltraWinToolbars.ControlContainerTool("FilterTool");
            Infragistics.Win.UltraWinToolbars.LabelTool labelTool2 = new Infragistics.Win.UltraWinToolbars.LabelTool("EmptyTool");
            Infragistics.Win.UltraWinToolbars.ControlContainerTool controlContainerTool2 = new Infragistics.Win.UltraWinToolbars.ControlContainerTool("FilterTool");
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool2 = new Infragistics.Win.UltraWinToolbars.ButtonTool("RefreshTool");
            Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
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
            this.filterTextBox = new Ixdalin.Controls.FilterTextBox();
            this._IpDeviceConfiguratorForm_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this.toolBar = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
            this._IpDeviceConfiguratorForm_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._IpDeviceConfiguratorForm_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._IpDeviceConfiguratorForm_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this.devicesGrid = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.buttonPanel = new System.Windows.Forms.Panel();
            this.filterIndicatorLabel = new System.Windows.Forms.Label();
            this.deviceCountLabel = new System.Windows.Forms.Label();
            this.closeButton = new System.Windows.Forms.Button();
            this.timeZoneWarningPanel = new System.Windows.Forms.Panel();
            this.timeZoneWarningLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.toolBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.devicesGrid)).BeginInit();
            this.buttonPanel.SuspendLayout();
            this.timeZoneWarningPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // filterTextBox
            // 
            resources.ApplyResources(this.filterTextBox, "filterTextBox");
            this.filterTextBox.BackColor = System.Drawing.Color.Transparent;
            this.filterTextBox.FilterFactory = null;
            this.filterTextBox.MaxRecentEntries = 10;
            this.filterTextBox.Name = "filterTextBox";
            this.filterTextBox.NullText = "Filter...";
            this.filterTextBox.RecentList = (System.Collections.Generic.IList<string>)resources.GetObject("filterTextBox.RecentList");
            // 
            // _IpDeviceConfiguratorForm_Toolbars_Dock_Area_Left
            // 
            this._IpDeviceConfiguratorForm_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._IpDeviceConfiguratorForm_Toolbars_Dock_Area_Left.BackColor = System.Drawing.Color.FromArgb(229, 229, 215);
            this._IpDeviceConfiguratorForm_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
            this._IpDeviceConfiguratorForm_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this._IpDeviceConfiguratorForm_Toolbars_Dock_Area_Left, "_IpDeviceConfiguratorForm_Toolbars_Dock_Area_Left");
            this._IpDeviceConfiguratorForm_Toolbars_Dock_Area_Left.Name = "_IpDeviceConfiguratorForm_Toolbars_Dock_Area_Left";
            this._IpDeviceConfiguratorForm_Toolbars_Dock_Area_Left.ToolbarsManager = this.toolBar;
            // 
            // toolBar
            // 
            this.toolBar.DesignerFlags = 1;
            this.toolBar.DockWithinContainer = this;
            this.toolBar.DockWithinContainerBaseType = typeof(System.Windows.Forms.Form);
            this.toolBar.LockToolbars = true;
            this.toolBar.RuntimeCustomizationOptions = Infragistics.Win.UltraWinToolbars.RuntimeCustomizationOptions.None;
            this.toolBar.ShowFullMenusDelay = 500;
            this.toolBar.Style = Infragistics.Win.UltraWinToolbars.ToolbarStyle.Office2003;
            ultraToolbar1.DockedColumn = 0;
            ultraToolbar1.DockedRow = 0;
            labelTool1.InstanceProps.Width = 40;
            controlContainerTool1.ControlName = "filterTextBox";
            controlContainerTool1.InstanceProps.Width = 208;
            ultraToolbar1.NonInheritedTools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool1,
            labelTool1,
            controlContainerTool1});
            resources.ApplyResources(ultraToolbar1, "ultraToolbar1");
            this.toolBar.Toolbars.AddRange(new Infragistics.Win.UltraWinToolbars.UltraToolbar[] {
            ultraToolbar1});
            this.toolBar.ToolbarSettings.AllowCustomize = Infragistics.Win.DefaultableBoolean.False;
            this.toolBar.ToolbarSettings.AllowHiding = Infragistics.Win.DefaultableBoolean.False;
            this.toolBar.ToolbarSettings.FillEntireRow = Infragistics.Win.DefaultableBoolean.True;
            this.toolBar.ToolbarSettings.PaddingLeft = 8;
            this.toolBar.ToolbarSettings.PaddingRight = 8;
            labelTool2.SharedPropsInternal.Spring = true;
            controlContainerTool2.ControlName = "filterTextBox";
            appearance12.BackColorAlpha = Infragistics.Win.Alpha.Transparent;
            controlContainerTool2.SharedPropsInternal.AppearancesSmall.HotTrackAppearance = appearance12;
            resources.ApplyResources(controlContainerTool2.SharedPropsInternal, "controlContainerTool2.SharedPropsInternal");
            controlContainerTool2.SharedPropsInternal.Width = 208;
            controlContainerTool2.ForceApplyResources = "SharedPropsInternal";
            appearance13.Image = Resources.RefreshState;
            buttonTool2.SharedPropsInternal.AppearancesSmall.Appearance = appearance13;
            resources.ApplyResources(buttonTool2.SharedPropsInternal, "buttonTool2.SharedPropsInternal");
            buttonTool2.SharedPropsInternal.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
            buttonTool2.SharedPropsInternal.Enabled = false;
            buttonTool2.SharedPropsInternal.Visible = true;
            buttonTool2.ForceApplyResources = "SharedPropsInternal";
            this.toolBar.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            labelTool2,
            controlContainerTool2,
            buttonTool2});
            this.toolBar.UseLargeImagesOnToolbar = true;
            // 
            // _IpDeviceConfiguratorForm_Toolbars_Dock_Area_Right
            // 
            this._IpDeviceConfiguratorForm_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._IpDeviceConfiguratorForm_Toolbars_Dock_Area_Right.BackColor = System.Drawing.Color.FromArgb(229, 229, 215);
            this._IpDeviceConfiguratorForm_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
            this._IpDeviceConfiguratorForm_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this._IpDeviceConfiguratorForm_Toolbars_Dock_Area_Right, "_IpDeviceConfiguratorForm_Toolbars_Dock_Area_Right");
            this._IpDeviceConfiguratorForm_Toolbars_Dock_Area_Right.Name = "_IpDeviceConfiguratorForm_Toolbars_Dock_Area_Right";
            this._IpDeviceConfiguratorForm_Toolbars_Dock_Area_Right.ToolbarsManager = this.toolBar;
            // 
            // _IpDeviceConfiguratorForm_Toolbars_Dock_Area_Top
            // 
            this._IpDeviceConfiguratorForm_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._IpDeviceConfiguratorForm_Toolbars_Dock_Area_Top.BackColor = System.Drawing.Color.FromArgb(229, 229, 215);
            this._IpDeviceConfiguratorForm_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
            this._IpDeviceConfiguratorForm_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this._IpDeviceConfiguratorForm_Toolbars_Dock_Area_Top, "_IpDeviceConfiguratorForm_Toolbars_Dock_Area_Top");
            this._IpDeviceConfiguratorForm_Toolbars_Dock_Area_Top.Name = "_IpDeviceConfiguratorForm_Toolbars_Dock_Area_Top";
            this._IpDeviceConfiguratorForm_Toolbars_Dock_Area_Top.ToolbarsManager = this.toolBar;
            // 
            // _IpDeviceConfiguratorForm_Toolbars_Dock_Area_Bottom
            // 
            this._IpDeviceConfiguratorForm_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._IpDeviceConfiguratorForm_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.Color.FromArgb(229, 229, 215);
            this._IpDeviceConfiguratorForm_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
            this._IpDeviceConfiguratorForm_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this._IpDeviceConfiguratorForm_Toolbars_Dock_Area_Bottom, "_IpDeviceConfiguratorForm_Toolbars_Dock_Area_Bottom");
            this._IpDeviceConfiguratorForm_Toolbars_Dock_Area_Bottom.Name = "_IpDeviceConfiguratorForm_Toolbars_Dock_Area_Bottom";
            this._IpDeviceConfiguratorForm_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.toolBar;
            // 
            // devicesGrid
            // 
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.devicesGrid.DisplayLayout.Appearance = appearance1;
            this.devicesGrid.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            this.devicesGrid.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.devicesGrid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance2.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance2.BorderColor = System.Drawing.SystemColors.Window;
            this.devicesGrid.DisplayLayout.GroupByBox.Appearance = appearance2;
            appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
            this.devicesGrid.DisplayLayout.GroupByBox.BandLabelAppearance = appearance3;
            this.devicesGrid.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance4.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance4.BackColor2 = System.Drawing.SystemColors.Control;
            appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.Elliptical;
            appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
            this.devicesGrid.DisplayLayout.GroupByBox.PromptAppearance = appearance4;
            this.devicesGrid.DisplayLayout.MaxRowScrollRegions = 1;
            appearance5.BackColor = System.Drawing.SystemColors.Window;
            appearance5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.devicesGrid.DisplayLayout.Override.ActiveCellAppearance = appearance5;
            this.devicesGrid.DisplayLayout.Override.AllowColMoving = Infragistics.Win.UltraWinGrid.AllowColMoving.NotAllowed;
            this.devicesGrid.DisplayLayout.Override.AllowColSwapping = Infragistics.Win.UltraWinGrid.AllowColSwapping.NotAllowed;
            this.devicesGrid.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.devicesGrid.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance6.BackColor = System.Drawing.Color.Transparent;
            this.devicesGrid.DisplayLayout.Override.CardAreaAppearance = appearance6;
            appearance7.BorderColor = System.Drawing.Color.Silver;
            appearance7.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            resources.ApplyResources(appearance7, "appearance7");
            this.devicesGrid.DisplayLayout.Override.CellAppearance = appearance7;
            this.devicesGrid.DisplayLayout.Override.CellPadding = 2;
            appearance8.BackColor = System.Drawing.SystemColors.Control;
            appearance8.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance8.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance8.BackGradientStyle = Infragistics.Win.GradientStyle.Elliptical;
            appearance8.BorderColor = System.Drawing.SystemColors.Window;
            this.devicesGrid.DisplayLayout.Override.GroupByRowAppearance = appearance8;
            resources.ApplyResources(appearance9, "appearance9");
            this.devicesGrid.DisplayLayout.Override.HeaderAppearance = appearance9;
            this.devicesGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.devicesGrid.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance10.BackColor = System.Drawing.SystemColors.Window;
            appearance10.BorderColor = System.Drawing.Color.Silver;
            this.devicesGrid.DisplayLayout.Override.RowAppearance = appearance10;
            this.devicesGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.True;
            this.devicesGrid.DisplayLayout.Override.RowSelectorStyle = Infragistics.Win.HeaderStyle.Standard;
            appearance11.BackColor = System.Drawing.SystemColors.ControlLight;
            this.devicesGrid.DisplayLayout.Override.TemplateAddRowAppearance = appearance11;
            this.devicesGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.devicesGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            resources.ApplyResources(this.devicesGrid, "devicesGrid");
            this.devicesGrid.Name = "devicesGrid";
            // 
            // buttonPanel
            // 
            this.buttonPanel.Controls.Add(this.filterIndicatorLabel);
            this.buttonPanel.Controls.Add(this.deviceCountLabel);
            this.buttonPanel.Controls.Add(this.closeButton);
            resources.ApplyResources(this.buttonPanel, "buttonPanel");
            this.buttonPanel.Name = "buttonPanel";
            // 
            // filterIndicatorLabel
            // 
            resources.ApplyResources(this.filterIndicatorLabel, "filterIndicatorLabel");
            this.filterIndicatorLabel.Name = "filterIndicatorLabel";
            // 
            // deviceCountLabel
            // 
            resources.ApplyResources(this.deviceCountLabel, "deviceCountLabel");
            this.deviceCountLabel.Name = "deviceCountLabel";
            // 
            // closeButton
            // 
            resources.ApplyResources(this.closeButton, "closeButton");
            this.closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.closeButton.Name = "closeButton";
            this.closeButton.UseVisualStyleBackColor = true;
            // 
            // timeZoneWarningPanel
            // 
            this.timeZoneWarningPanel.Controls.Add(this.timeZoneWarningLabel);
            resources.ApplyResources(this.timeZoneWarningPanel, "timeZoneWarningPanel");
            this.timeZoneWarningPanel.Name = "timeZoneWarningPanel";
            // 
            // timeZoneWarningLabel
            // 
            resources.ApplyResources(this.timeZoneWarningLabel, "timeZoneWarningLabel");
            this.timeZoneWarningLabel.Name = "timeZoneWarningLabel";
            // 
            // DeviceCheckerDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.closeButton;
            this.Controls.Add(this.filterTextBox);
            this.Controls.Add(this.devicesGrid);
            this.Controls.Add(this.buttonPanel);
            this.Controls.Add(this.timeZoneWarningPanel);
            this.Controls.Add(this._IpDeviceConfiguratorForm_Toolbars_Dock_Area_Left);
            this.Controls.Add(this._IpDeviceConfiguratorForm_Toolbars_Dock_Area_Right);
            this.Controls.Add(this._IpDeviceConfiguratorForm_Toolbars_Dock_Area_Bottom);
            this.Controls.Add(this._IpDeviceConfiguratorForm_Toolbars_Dock_Area_Top);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DeviceCheckerDialog";
            ((System.ComponentModel.ISupportInitialize)(this.toolBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.devicesGrid)).EndInit();
            this.buttonPanel.ResumeLayout(false);
            this.timeZoneWarningPanel.ResumeLayout(false);
            this.timeZoneWarningPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
