/*
 * Shows a dialog where the user picks a scanned VRM from a grid or types a network address, and
 * passes that address to AddFailoverVrmViewModel. The grid is bound to the view model's
 * ScannedVrms and the text box to its NetworkAddress, so both sides stay in sync through the view
 * model. Selecting a row writes the row's address into the view model, which updates the text box
 * through the binding. Typing in the text box selects the matching row, or clears the selection
 * when no row matches. Each change of the view model's WarningMessage refreshes the message label
 * and the OK button.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Ixdalin.Controls.Toolkit;
using Infragistics.Win.UltraWinGrid;
using log4net;
using Ixdalin.Vms.DataModels.Binding;
using GridHelper = Ixdalin.Controls.Toolkit.GridHelper;


namespace Ixdalin.Vms.Config.Failover
    {
  internal class AddFailoverVrmDialog : Form
    {
    private static readonly ILog Logger = LogManager.GetLogger(typeof(AddFailoverVrmDialog));
    private readonly AddFailoverVrmViewModel viewModel;
    /// <summary>
    /// Column keys equal the ScannedVrmEntry property names, so the binding helper can fill each
    /// column from the property of the same name.
    /// </summary>
    private static readonly string ColumnKeyDisplayName = ScannedVrmEntry.DisplayNamePropertyName;
    private static readonly string ColumnKeyNetworkAddress = ScannedVrmEntry.NetworkAddressPropertyName;
    /// <summary>
    /// Last warning shown; it is only used to log a message when the warning changes.
    /// </summary>
    private string previousWarningMessage;

    public AddFailoverVrmDialog(AddFailoverVrmViewModel viewModel)
      {
      this.viewModel = viewModel;
      InitializeComponent();

      AppearanceHelper.InitAppearance(devicesGrid);
      // Clears the active-cell and active-row appearances that InitializeComponent assigned, so
      // the active row is not styled on its own, apart from the selection.
      devicesGrid.DisplayLayout.Override.ActiveCellAppearance.Reset();
      devicesGrid.DisplayLayout.Override.ActiveRowAppearance.Reset();

      var helper = new UltraGridColumnHelper(devicesGrid);
      var networkAddress = helper.AddColumn(ColumnKeyNetworkAddress, Resource.ColumnNameNetworkAddress, 60);
      helper.AddColumn(ColumnKeyDisplayName, Resource.ColumnNameDisplayName, 60);
      networkAddress.SortIndicator = SortIndicator.Ascending;
      // The address column starts sorted ascending, and its cells are compared as strings by
      // IpAddressStringComparer rather than by the grid's default comparison.
      networkAddress.SortComparer = new UltraGridCellComparer<string>(IpAddressStringComparer.Instance);

      UltraGridBindingHelper.Bind(devicesGrid, viewModel.ScannedVrms, helper.ColumnKeys);
      // OnPropertyChanged pushes every keystroke into the view model at once, so the warning and
      // the OK button follow the typing instead of waiting for focus to leave the box.
      networkAddressTextBox.DataBindings.Add("Text", viewModel, AddFailoverVrmViewModel.NetworkAddressPropertyName, false, DataSourceUpdateMode.OnPropertyChanged);

      devicesGrid.AfterSelectChange += OnGridRowSelectionChanged;
      devicesGrid.DoubleClickRow += OnGridRowDoubleClicked;
      networkAddressTextBox.TextChanged += OnNetworkAddressChanged;

      this.viewModel.PropertyChanged += OnViewModelPropertyChanged;

      // Applies the warning the view model computed in its constructor, because no PropertyChanged
      // event has fired yet at this point.
      UpdateStates();
      }

    private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
      {
      if (e.PropertyName == AddFailoverVrmViewModel.WarningMessagePropertyName)
        {
        UpdateStates();
        }
      }

    private void UpdateStates()
      {
      messageLabel.Text = viewModel.WarningMessage;
      messageLabel.Visible = !string.IsNullOrEmpty(viewModel.WarningMessage);
      // Only a null warning means the address is valid. An empty warning, which the view model
      // returns while no address is set, hides the label but keeps OK disabled.
      okButton.Enabled = viewModel.WarningMessage == null;

      if (string.CompareOrdinal(previousWarningMessage, viewModel.WarningMessage) != 0)
        {
        Logger.Debug("Message changed to: '" + viewModel.WarningMessage + "'");
        }

      previousWarningMessage = viewModel.WarningMessage;
      }

    private void OnGridRowSelectionChanged(object sender, AfterSelectChangeEventArgs e)
      {
      var selectedRow = GridHelper.GetSelectedRow(devicesGrid);
      if (selectedRow != null)
        {
        var selectedEntry = UltraGridBindingHelper.GetModel<ScannedVrmEntry>(selectedRow);
        viewModel.NetworkAddress = selectedEntry.NetworkAddress;
        Logger.Debug("New selection: network address: " + selectedEntry.NetworkAddress + "; display name: " + selectedEntry.DisplayName);
        }
      }

    private void OnGridRowDoubleClicked(object sender, DoubleClickRowEventArgs e)
      {
      // OK is enabled only for a valid address, so a double-click on an unusable row is logged
      // instead of accepting the dialog.
      if (okButton.Enabled)
        {
        okButton.PerformClick();
        }
      else
        {
        Logger.InfoFormat("Double-click action is not possible, due to following issue with selected row with network address {0}: '{1}'", viewModel.NetworkAddress, viewModel.WarningMessage);
        }
      }

    private void OnNetworkAddressChanged(object sender, EventArgs e)
      {
      string newAddress = networkAddressTextBox.Text;

      string oldAddress = null;
      var selectedRow = GridHelper.GetSelectedRow(devicesGrid);
      if (selectedRow != null)
        {
        ScannedVrmEntry selectedEntry = UltraGridBindingHelper.GetModel<ScannedVrmEntry>(selectedRow);
        oldAddress = selectedEntry.NetworkAddress;
        }

      // Leaves the grid alone when the text already equals the selected row's address. This is the
      // case when the text changed because a row was selected, so the selection handler and this
      // handler do not keep triggering each other.
      if (!string.Equals(newAddress, oldAddress))
        {
        var newScannedEntry = viewModel.ScannedVrms.FirstOrDefault(x => x.NetworkAddress == newAddress);
        if (newScannedEntry != null)
          {
          Logger.Debug("Changing grid selection to row with network address " + newScannedEntry.NetworkAddress);
          GridHelper.SetSelectedRow(devicesGrid, UltraGridBindingHelper.GetRow(devicesGrid, newScannedEntry));
          }
        else
          {
          if (selectedRow != null)
            {
            Logger.Debug("Clearing grid selection because entered address " + newAddress + " does not match any row.");
            }

          GridHelper.SetSelectedRow(devicesGrid, null);
          }
        }
      }

    protected override void Dispose(bool disposing)
      {
      if (disposing && (components != null))
        {
        components.Dispose();
        }

      // We need to call base.Dispose to dispose the windows handle. Otherwise created windows handles may hang around forever
      // and block other code that will use the handles (the window manager will 'freeze') at some point. This is get visible if
      // too much windows handles a pending. See explanation: http://blogs.msdn.com/b/ptorr/archive/2007/12/10/hidden-gotcha-winforms-form-designer-handler-leak.aspx
      base.Dispose(disposing);
      }

    /// <summary>
    /// Builds the controls and their layout: the address label and text box in rows 0–1, the grid
    /// label and grid in rows 2–3, and the warning label in row 4. Grid columns and bindings are
    /// added afterwards by the constructor. Because OK is the AcceptButton, pressing Enter accepts
    /// the dialog only while OK is enabled.
    /// </summary>
    private void InitializeComponent()
      {
      Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
      Infragistics.Win.UltraWinGrid.ColScrollRegion ultraGridScrollRegion6 = new Infragistics.Win.UltraWinGrid.ColScrollRegion(312);
      Infragistics.Win.UltraWinGrid.ColScrollRegion ultraGridScrollRegion7 = new Infragistics.Win.UltraWinGrid.ColScrollRegion(598);
      Infragistics.Win.UltraWinGrid.ColScrollRegion ultraGridScrollRegion8 = new Infragistics.Win.UltraWinGrid.ColScrollRegion(337);
      Infragistics.Win.UltraWinGrid.ColScrollRegion ultraGridScrollRegion9 = new Infragistics.Win.UltraWinGrid.ColScrollRegion(143);
      Infragistics.Win.UltraWinGrid.ColScrollRegion ultraGridScrollRegion10 = new Infragistics.Win.UltraWinGrid.ColScrollRegion(338);
      Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance71 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance72 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance73 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance75 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance77 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddFailoverVrmDialog));
      Infragistics.Win.Appearance appearance78 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance79 = new Infragistics.Win.Appearance();
      this.devicesGrid = new Infragistics.Win.UltraWinGrid.UltraGrid();
      this.networkAddressLabel = new System.Windows.Forms.Label();
      this.scannedVrmsLabel = new System.Windows.Forms.Label();
      this.okButton = new System.Windows.Forms.Button();
      this.cancelButton = new System.Windows.Forms.Button();
      this.networkAddressTextBox = new System.Windows.Forms.TextBox();
      this.layoutPanel = new System.Windows.Forms.TableLayoutPanel();
      this.messageLabel = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this.devicesGrid)).BeginInit();
      this.layoutPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // devicesGrid
      // 
      this.devicesGrid.AllowDrop = true;
      appearance7.BackColor = System.Drawing.SystemColors.Window;
      appearance7.BorderColor = System.Drawing.SystemColors.InactiveCaption;
      this.devicesGrid.DisplayLayout.Appearance = appearance7;
      this.devicesGrid.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
      this.devicesGrid.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
      this.devicesGrid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
      this.devicesGrid.DisplayLayout.ColScrollRegions.Add(ultraGridScrollRegion6);
      this.devicesGrid.DisplayLayout.ColScrollRegions.Add(ultraGridScrollRegion7);
      this.devicesGrid.DisplayLayout.ColScrollRegions.Add(ultraGridScrollRegion8);
      this.devicesGrid.DisplayLayout.ColScrollRegions.Add(ultraGridScrollRegion9);
      this.devicesGrid.DisplayLayout.ColScrollRegions.Add(ultraGridScrollRegion10);
      appearance1.BackColor = System.Drawing.SystemColors.ActiveBorder;
      appearance1.BackColor2 = System.Drawing.SystemColors.ControlDark;
      appearance1.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
      appearance1.BorderColor = System.Drawing.SystemColors.Window;
      this.devicesGrid.DisplayLayout.GroupByBox.Appearance = appearance1;
      appearance11.ForeColor = System.Drawing.SystemColors.GrayText;
      this.devicesGrid.DisplayLayout.GroupByBox.BandLabelAppearance = appearance11;
      this.devicesGrid.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
      appearance3.BackColor = System.Drawing.SystemColors.ControlLightLight;
      appearance3.BackColor2 = System.Drawing.SystemColors.Control;
      appearance3.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
      appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
      this.devicesGrid.DisplayLayout.GroupByBox.PromptAppearance = appearance3;
      this.devicesGrid.DisplayLayout.MaxColScrollRegions = 1;
      this.devicesGrid.DisplayLayout.MaxRowScrollRegions = 1;
      appearance71.BackColor = System.Drawing.SystemColors.Window;
      appearance71.ForeColor = System.Drawing.SystemColors.ControlText;
      this.devicesGrid.DisplayLayout.Override.ActiveCellAppearance = appearance71;
      appearance72.BackColor = System.Drawing.SystemColors.Highlight;
      appearance72.ForeColor = System.Drawing.SystemColors.HighlightText;
      this.devicesGrid.DisplayLayout.Override.ActiveRowAppearance = appearance72;
      this.devicesGrid.DisplayLayout.Override.AllowColSwapping = Infragistics.Win.UltraWinGrid.AllowColSwapping.NotAllowed;
      this.devicesGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.True;
      this.devicesGrid.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
      this.devicesGrid.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
      appearance73.BackColor = System.Drawing.SystemColors.Window;
      this.devicesGrid.DisplayLayout.Override.CardAreaAppearance = appearance73;
      appearance75.BorderColor = System.Drawing.Color.Silver;
      appearance75.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
      this.devicesGrid.DisplayLayout.Override.CellAppearance = appearance75;
      this.devicesGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
      this.devicesGrid.DisplayLayout.Override.CellPadding = 0;
      appearance77.BackColor = System.Drawing.SystemColors.Control;
      appearance77.BackColor2 = System.Drawing.SystemColors.ControlDark;
      appearance77.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
      appearance77.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
      appearance77.BorderColor = System.Drawing.SystemColors.Window;
      this.devicesGrid.DisplayLayout.Override.GroupByRowAppearance = appearance77;
      resources.ApplyResources(appearance10, "appearance10");
      this.devicesGrid.DisplayLayout.Override.HeaderAppearance = appearance10;
      this.devicesGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
      this.devicesGrid.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
      appearance78.BackColor = System.Drawing.SystemColors.Window;
      appearance78.BorderColor = System.Drawing.Color.Silver;
      this.devicesGrid.DisplayLayout.Override.RowAppearance = appearance78;
      this.devicesGrid.DisplayLayout.Override.RowSelectorHeaderStyle = Infragistics.Win.UltraWinGrid.RowSelectorHeaderStyle.SeparateElement;
      this.devicesGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
      this.devicesGrid.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.AutoFixed;
      this.devicesGrid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
      this.devicesGrid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
      this.devicesGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
      appearance79.BackColor = System.Drawing.SystemColors.ControlLight;
      this.devicesGrid.DisplayLayout.Override.TemplateAddRowAppearance = appearance79;
      this.devicesGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToLastItem;
      this.devicesGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
      resources.ApplyResources(this.devicesGrid, "devicesGrid");
      this.devicesGrid.Name = "devicesGrid";
      // 
      // networkAddressLabel
      // 
      resources.ApplyResources(this.networkAddressLabel, "networkAddressLabel");
      this.networkAddressLabel.Name = "networkAddressLabel";
      // 
      // scannedVrmsLabel
      // 
      resources.ApplyResources(this.scannedVrmsLabel, "scannedVrmsLabel");
      this.scannedVrmsLabel.Name = "scannedVrmsLabel";
      // 
      // okButton
      // 
      resources.ApplyResources(this.okButton, "okButton");
      this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.okButton.Name = "okButton";
      this.okButton.UseVisualStyleBackColor = true;
      // 
      // cancelButton
      // 
      resources.ApplyResources(this.cancelButton, "cancelButton");
      this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.cancelButton.Name = "cancelButton";
      this.cancelButton.UseVisualStyleBackColor = true;
      // 
      // networkAddressTextBox
      // 
      resources.ApplyResources(this.networkAddressTextBox, "networkAddressTextBox");
      this.networkAddressTextBox.Name = "networkAddressTextBox";
      // 
      // layoutPanel
      // 
      resources.ApplyResources(this.layoutPanel, "layoutPanel");
      this.layoutPanel.Controls.Add(this.messageLabel, 0, 4);
      this.layoutPanel.Controls.Add(this.networkAddressTextBox, 0, 1);
      this.layoutPanel.Controls.Add(this.networkAddressLabel, 0, 0);
      this.layoutPanel.Controls.Add(this.scannedVrmsLabel, 0, 2);
      this.layoutPanel.Controls.Add(this.devicesGrid, 0, 3);
      this.layoutPanel.Name = "layoutPanel";
      // 
      // messageLabel
      // 
      this.messageLabel.BackColor = System.Drawing.SystemColors.Info;
      this.messageLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      resources.ApplyResources(this.messageLabel, "messageLabel");
      this.messageLabel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.messageLabel.Name = "messageLabel";
      // 
      // AddFailoverVrmDialog
      // 
      this.AcceptButton = this.okButton;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.cancelButton;
      this.Controls.Add(this.layoutPanel);
      this.Controls.Add(this.cancelButton);
      this.Controls.Add(this.okButton);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "AddFailoverVrmDialog";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      ((System.ComponentModel.ISupportInitialize)(this.devicesGrid)).EndInit();
      this.layoutPanel.ResumeLayout(false);
      this.layoutPanel.PerformLayout();
      this.ResumeLayout(false);

      }

    private System.ComponentModel.IContainer components;
    private Infragistics.Win.UltraWinGrid.UltraGrid devicesGrid;
    private Label networkAddressLabel;
    private Label scannedVrmsLabel;
    private Button okButton;
    private Button cancelButton;
    private TextBox networkAddressTextBox;
    private TableLayoutPanel layoutPanel;
    private Label messageLabel;
    }
  }
