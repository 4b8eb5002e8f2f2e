using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinGrid;
using System.Drawing;

namespace Ixdalin.Vms.Config.SnmpTrapUiControls
{
    partial class SnmpTrapReceiverEditor
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SnmpTrapReceiverEditor));
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand5 = new Infragistics.Win.UltraWinGrid.UltraGridBand("Band 0", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn17 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("RangeFrom", -1, null, 0, Infragistics.Win.UltraWinGrid.SortIndicator.Ascending, false);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn18 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("RangeTo");
            Infragistics.Win.Appearance appearance45 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance46 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance47 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance48 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance49 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance50 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance51 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance52 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance53 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance54 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance55 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn1 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("RangeFrom");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn2 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("RangeTo");
            Infragistics.Win.Appearance appearance56 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand6 = new Infragistics.Win.UltraWinGrid.UltraGridBand("Band 0", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn21 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("OID");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Value", -1, null, 0, Infragistics.Win.UltraWinGrid.SortIndicator.None, false);
            Infragistics.Win.Appearance appearance57 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance58 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance59 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance60 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance61 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance62 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance63 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance64 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance65 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance66 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance67 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn3 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("OID");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn4 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Value");
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab1 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            this.snmpTraputsTab = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.label2 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.btnDeleteRangeFrom = new Infragistics.Win.Misc.UltraButton();
            this.btnAddRangeFrom = new Infragistics.Win.Misc.UltraButton();
            this.btnDeleteFilterRule = new Infragistics.Win.Misc.UltraButton();
            this.btnAddFilterRule = new Infragistics.Win.Misc.UltraButton();
            this.label1 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.gridIpRanges = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.dataSourceIpRanges = new Infragistics.Win.UltraWinDataSource.UltraDataSource(this.components);
            this.btnTrapLogger = new Infragistics.Win.Misc.UltraButton();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.gridFilterrules = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.dataSourceFilterrules = new Infragistics.Win.UltraWinDataSource.UltraDataSource(this.components);
            this.snmpTrapTabControl = new Infragistics.Win.UltraWinTabControl.UltraTabControl();
            this.ultraTabSharedControlsPage1 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
            this.snmpTraputsTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridIpRanges)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSourceIpRanges)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridFilterrules)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSourceFilterrules)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.snmpTrapTabControl)).BeginInit();
            this.snmpTrapTabControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // snmpTraputsTab
            // 
            this.snmpTraputsTab.Controls.Add(this.label2);
            this.snmpTraputsTab.Controls.Add(this.label6);
            this.snmpTraputsTab.Controls.Add(this.btnDeleteRangeFrom);
            this.snmpTraputsTab.Controls.Add(this.btnAddRangeFrom);
            this.snmpTraputsTab.Controls.Add(this.btnDeleteFilterRule);
            this.snmpTraputsTab.Controls.Add(this.btnAddFilterRule);
            this.snmpTraputsTab.Controls.Add(this.label1);
            this.snmpTraputsTab.Controls.Add(this.label5);
            this.snmpTraputsTab.Controls.Add(this.gridIpRanges);
            this.snmpTraputsTab.Controls.Add(this.btnTrapLogger);
            this.snmpTraputsTab.Controls.Add(this.label4);
            this.snmpTraputsTab.Controls.Add(this.label3);
            this.snmpTraputsTab.Controls.Add(this.gridFilterrules);
            resources.ApplyResources(this.snmpTraputsTab, "snmpTraputsTab");
            this.snmpTraputsTab.Name = "snmpTraputsTab";
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label6
            // 
            this.label6.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // btnDeleteRangeFrom
            // 
            resources.ApplyResources(this.btnDeleteRangeFrom, "btnDeleteRangeFrom");
            this.btnDeleteRangeFrom.Name = "btnDeleteRangeFrom";
            this.btnDeleteRangeFrom.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            // 
            // btnAddRangeFrom
            // 
            resources.ApplyResources(this.btnAddRangeFrom, "btnAddRangeFrom");
            this.btnAddRangeFrom.Name = "btnAddRangeFrom";
            this.btnAddRangeFrom.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            // 
            // btnDeleteFilterRule
            // 
            resources.ApplyResources(this.btnDeleteFilterRule, "btnDeleteFilterRule");
            this.btnDeleteFilterRule.Name = "btnDeleteFilterRule";
            this.btnDeleteFilterRule.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            // 
            // btnAddFilterRule
            // 
            resources.ApplyResources(this.btnAddFilterRule, "btnAddFilterRule");
            this.btnAddFilterRule.Name = "btnAddFilterRule";
            this.btnAddFilterRule.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label5
            // 
            this.label5.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // gridIpRanges
            // 
            this.gridIpRanges.DataSource = this.dataSourceIpRanges;
            appearance3.BackColor = System.Drawing.SystemColors.Window;
            appearance3.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.gridIpRanges.DisplayLayout.Appearance = appearance3;
            this.gridIpRanges.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            ultraGridColumn17.Header.Caption = resources.GetString("resource.Caption");
            ultraGridColumn17.Header.VisiblePosition = 0;
            ultraGridColumn17.Width = 216;
            ultraGridColumn18.Header.Caption = resources.GetString("resource.Caption1");
            ultraGridColumn18.Header.VisiblePosition = 1;
            ultraGridColumn18.Width = 248;
            ultraGridBand5.Columns.AddRange(new object[] {
            ultraGridColumn17,
            ultraGridColumn18});
            this.gridIpRanges.DisplayLayout.BandsSerializer.Add(ultraGridBand5);
            this.gridIpRanges.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.gridIpRanges.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance45.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance45.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance45.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance45.BorderColor = System.Drawing.SystemColors.Window;
            this.gridIpRanges.DisplayLayout.GroupByBox.Appearance = appearance45;
            appearance46.ForeColor = System.Drawing.SystemColors.GrayText;
            this.gridIpRanges.DisplayLayout.GroupByBox.BandLabelAppearance = appearance46;
            this.gridIpRanges.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance47.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance47.BackColor2 = System.Drawing.SystemColors.Control;
            appearance47.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance47.ForeColor = System.Drawing.SystemColors.GrayText;
            this.gridIpRanges.DisplayLayout.GroupByBox.PromptAppearance = appearance47;
            this.gridIpRanges.DisplayLayout.MaxColScrollRegions = 1;
            this.gridIpRanges.DisplayLayout.MaxRowScrollRegions = 1;
            appearance48.BackColor = System.Drawing.SystemColors.Window;
            appearance48.ForeColor = System.Drawing.SystemColors.ControlText;
            this.gridIpRanges.DisplayLayout.Override.ActiveCellAppearance = appearance48;
            appearance49.BackColor = System.Drawing.SystemColors.Highlight;
            appearance49.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.gridIpRanges.DisplayLayout.Override.ActiveRowAppearance = appearance49;
            this.gridIpRanges.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this.gridIpRanges.DisplayLayout.Override.AllowColMoving = Infragistics.Win.UltraWinGrid.AllowColMoving.NotAllowed;
            this.gridIpRanges.DisplayLayout.Override.AllowColSizing = Infragistics.Win.UltraWinGrid.AllowColSizing.None;
            this.gridIpRanges.DisplayLayout.Override.AllowColSwapping = Infragistics.Win.UltraWinGrid.AllowColSwapping.NotAllowed;
            this.gridIpRanges.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.gridIpRanges.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
            this.gridIpRanges.DisplayLayout.Override.AllowRowSummaries = Infragistics.Win.UltraWinGrid.AllowRowSummaries.False;
            this.gridIpRanges.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.True;
            this.gridIpRanges.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.gridIpRanges.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance50.BackColor = System.Drawing.SystemColors.Window;
            this.gridIpRanges.DisplayLayout.Override.CardAreaAppearance = appearance50;
            appearance51.BorderColor = System.Drawing.Color.Silver;
            appearance51.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.gridIpRanges.DisplayLayout.Override.CellAppearance = appearance51;
            this.gridIpRanges.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this.gridIpRanges.DisplayLayout.Override.CellPadding = 0;
            this.gridIpRanges.DisplayLayout.Override.FixedRowIndicator = Infragistics.Win.UltraWinGrid.FixedRowIndicator.None;
            appearance52.BackColor = System.Drawing.SystemColors.Control;
            appearance52.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance52.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance52.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance52.BorderColor = System.Drawing.SystemColors.Window;
            this.gridIpRanges.DisplayLayout.Override.GroupByRowAppearance = appearance52;
            resources.ApplyResources(appearance53, "appearance10");
            this.gridIpRanges.DisplayLayout.Override.HeaderAppearance = appearance53;
            this.gridIpRanges.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.gridIpRanges.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance54.BackColor = System.Drawing.SystemColors.Window;
            appearance54.BorderColor = System.Drawing.Color.Silver;
            this.gridIpRanges.DisplayLayout.Override.RowAppearance = appearance54;
            this.gridIpRanges.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.True;
            this.gridIpRanges.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Fixed;
            this.gridIpRanges.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.gridIpRanges.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.gridIpRanges.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            appearance55.BackColor = System.Drawing.SystemColors.ControlLight;
            this.gridIpRanges.DisplayLayout.Override.TemplateAddRowAppearance = appearance55;
            this.gridIpRanges.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.gridIpRanges.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            resources.ApplyResources(this.gridIpRanges, "gridIpRanges");
            this.gridIpRanges.Name = "gridIpRanges";
            ultraDataColumn1.AllowDBNull = Infragistics.Win.DefaultableBoolean.False;
            ultraDataColumn1.DefaultValue = "";
            ultraDataColumn2.AllowDBNull = Infragistics.Win.DefaultableBoolean.False;
            ultraDataColumn2.DefaultValue = "";
            this.dataSourceIpRanges.Band.Columns.AddRange(new object[] {
            ultraDataColumn1,
            ultraDataColumn2});
            this.dataSourceIpRanges.UseBindingSource = true;
            // 
            // btnTrapLogger
            // 
            resources.ApplyResources(this.btnTrapLogger, "btnTrapLogger");
            this.btnTrapLogger.Name = "btnTrapLogger";
            this.btnTrapLogger.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            this.btnTrapLogger.Click += new System.EventHandler(this.OnButtonTrapLoggerClick);
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // gridFilterrules
            // 
            this.gridFilterrules.DataSource = this.dataSourceFilterrules;
            appearance56.BackColor = System.Drawing.SystemColors.Window;
            appearance56.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.gridFilterrules.DisplayLayout.Appearance = appearance56;
            this.gridFilterrules.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ExtendLastColumn;
            ultraGridColumn21.Header.Caption = resources.GetString("resource.Caption3");
            ultraGridColumn21.Header.VisiblePosition = 0;
            ultraGridColumn3.Header.Caption = resources.GetString("resource.Caption4");
            ultraGridColumn3.Header.VisiblePosition = 1;
            ultraGridBand6.Columns.AddRange(new object[] {
            ultraGridColumn21,
            ultraGridColumn3});
            this.gridFilterrules.DisplayLayout.BandsSerializer.Add(ultraGridBand6);
            this.gridFilterrules.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.gridFilterrules.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance57.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance57.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance57.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance57.BorderColor = System.Drawing.SystemColors.Window;
            this.gridFilterrules.DisplayLayout.GroupByBox.Appearance = appearance57;
            appearance58.ForeColor = System.Drawing.SystemColors.GrayText;
            this.gridFilterrules.DisplayLayout.GroupByBox.BandLabelAppearance = appearance58;
            this.gridFilterrules.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance59.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance59.BackColor2 = System.Drawing.SystemColors.Control;
            appearance59.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance59.ForeColor = System.Drawing.SystemColors.GrayText;
            this.gridFilterrules.DisplayLayout.GroupByBox.PromptAppearance = appearance59;
            this.gridFilterrules.DisplayLayout.MaxColScrollRegions = 1;
            this.gridFilterrules.DisplayLayout.MaxRowScrollRegions = 1;
            appearance60.BackColor = System.Drawing.SystemColors.Window;
            appearance60.ForeColor = System.Drawing.SystemColors.ControlText;
            this.gridFilterrules.DisplayLayout.Override.ActiveCellAppearance = appearance60;
            appearance61.BackColor = System.Drawing.SystemColors.Highlight;
            appearance61.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.gridFilterrules.DisplayLayout.Override.ActiveRowAppearance = appearance61;
            this.gridFilterrules.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this.gridFilterrules.DisplayLayout.Override.AllowColMoving = Infragistics.Win.UltraWinGrid.AllowColMoving.NotAllowed;
            this.gridFilterrules.DisplayLayout.Override.AllowColSwapping = Infragistics.Win.UltraWinGrid.AllowColSwapping.NotAllowed;
            this.gridFilterrules.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.gridFilterrules.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
            this.gridFilterrules.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.True;
            this.gridFilterrules.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.gridFilterrules.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance62.BackColor = System.Drawing.SystemColors.Window;
            this.gridFilterrules.DisplayLayout.Override.CardAreaAppearance = appearance62;
            appearance63.BorderColor = System.Drawing.Color.Silver;
            appearance63.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.gridFilterrules.DisplayLayout.Override.CellAppearance = appearance63;
            this.gridFilterrules.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this.gridFilterrules.DisplayLayout.Override.CellPadding = 0;
            this.gridFilterrules.DisplayLayout.Override.ColumnSizingArea = Infragistics.Win.UltraWinGrid.ColumnSizingArea.HeadersOnly;
            appearance64.BackColor = System.Drawing.SystemColors.Control;
            appearance64.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance64.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance64.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance64.BorderColor = System.Drawing.SystemColors.Window;
            this.gridFilterrules.DisplayLayout.Override.GroupByRowAppearance = appearance64;
            resources.ApplyResources(appearance65, "appearance22");
            this.gridFilterrules.DisplayLayout.Override.HeaderAppearance = appearance65;
            this.gridFilterrules.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
            this.gridFilterrules.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            this.gridFilterrules.DisplayLayout.Override.MergedCellStyle = Infragistics.Win.UltraWinGrid.MergedCellStyle.OnlyWhenSorted;
            appearance66.BackColor = System.Drawing.SystemColors.Window;
            appearance66.BorderColor = System.Drawing.Color.Silver;
            this.gridFilterrules.DisplayLayout.Override.RowAppearance = appearance66;
            this.gridFilterrules.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.True;
            this.gridFilterrules.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Fixed;
            this.gridFilterrules.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this.gridFilterrules.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.gridFilterrules.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            appearance67.BackColor = System.Drawing.SystemColors.ControlLight;
            this.gridFilterrules.DisplayLayout.Override.TemplateAddRowAppearance = appearance67;
            this.gridFilterrules.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.gridFilterrules.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            resources.ApplyResources(this.gridFilterrules, "gridFilterrules");
            this.gridFilterrules.Name = "gridFilterrules";
            ultraDataColumn3.AllowDBNull = Infragistics.Win.DefaultableBoolean.False;
            ultraDataColumn3.DefaultValue = "";
            ultraDataColumn4.AllowDBNull = Infragistics.Win.DefaultableBoolean.False;
            ultraDataColumn4.DefaultValue = "";
            this.dataSourceFilterrules.Band.Columns.AddRange(new object[] {
            ultraDataColumn3,
            ultraDataColumn4});
            this.dataSourceFilterrules.UseBindingSource = true;
            // 
            // snmpTrapTabControl
            // 
            resources.ApplyResources(this.snmpTrapTabControl, "snmpTrapTabControl");
            this.snmpTrapTabControl.Controls.Add(this.ultraTabSharedControlsPage1);
            this.snmpTrapTabControl.Controls.Add(this.snmpTraputsTab);
            this.snmpTrapTabControl.Name = "snmpTrapTabControl";
            this.snmpTrapTabControl.SharedControlsPage = this.ultraTabSharedControlsPage1;
            ultraTab1.TabPage = this.snmpTraputsTab;
            resources.ApplyResources(ultraTab1, "ultraTab1");
            this.snmpTrapTabControl.Tabs.AddRange(new Infragistics.Win.UltraWinTabControl.UltraTab[] {
            ultraTab1});
            // 
            // ultraTabSharedControlsPage1
            // 
            resources.ApplyResources(this.ultraTabSharedControlsPage1, "ultraTabSharedControlsPage1");
            this.ultraTabSharedControlsPage1.Name = "ultraTabSharedControlsPage1";
            // 
            // SnmpTrapReceiverEditor
            // 
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.snmpTrapTabControl);
            this.Name = "SnmpTrapReceiverEditor";
            resources.ApplyResources(this, "$this");
            this.snmpTraputsTab.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridIpRanges)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSourceIpRanges)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridFilterrules)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSourceFilterrules)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.snmpTrapTabControl)).EndInit();
            this.snmpTrapTabControl.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private UltraGrid gridFilterrules;
        private UltraGrid gridIpRanges;
        private Infragistics.Win.UltraWinDataSource.UltraDataSource dataSourceFilterrules;
        private Infragistics.Win.UltraWinDataSource.UltraDataSource dataSourceIpRanges;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private UltraButton btnTrapLogger;
        private UltraButton btnDeleteRangeFrom;
        private UltraButton btnAddRangeFrom;
        private UltraButton btnDeleteFilterRule;
        private UltraButton btnAddFilterRule;
        private Infragistics.Win.UltraWinTabControl.UltraTabControl snmpTrapTabControl;
        private Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage ultraTabSharedControlsPage1;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl snmpTraputsTab;
    }
}
