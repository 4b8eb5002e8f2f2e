namespace Ixdalin.Vms.Config.RecordingSettings {
    partial class AuxCommandControl {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Ixdalin.Vms.Config.RecordingSettings.AuxCommandControl));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("Band 0", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(ColNr, -1, ((object)(null)), 0, Infragistics.Win.UltraWinGrid.SortIndicator.Ascending, false);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(ColName);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(ColCode);
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn1 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(ColNr);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn2 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(ColName);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn3 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(ColCode);
            this.auxCommandsGrid = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.auxCommandsDataSource = new Infragistics.Win.UltraWinDataSource.UltraDataSource(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.maxAuxCommands = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.auxCommandsGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.auxCommandsDataSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.maxAuxCommands)).BeginInit();
            this.SuspendLayout();
            // 
            // auxCommandsGrid
            // 
            resources.ApplyResources(this.auxCommandsGrid, "auxCommandsGrid");
            this.auxCommandsGrid.DataSource = this.auxCommandsDataSource;
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.auxCommandsGrid.DisplayLayout.Appearance = appearance1;
            this.auxCommandsGrid.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            ultraGridColumn1.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            resources.ApplyResources(ultraGridColumn1.Header, "ultraGridColumn1.Header");
            ultraGridColumn1.Header.VisiblePosition = 0;
            ultraGridColumn1.Width = 36;
            ultraGridColumn1.ForceApplyResources = "Header";
            resources.ApplyResources(ultraGridColumn2.Header, "ultraGridColumn2.Header");
            ultraGridColumn2.Header.VisiblePosition = 1;
            ultraGridColumn2.Width = 188;
            ultraGridColumn2.ForceApplyResources = "Header";
            resources.ApplyResources(ultraGridColumn3.Header, "ultraGridColumn3.Header");
            ultraGridColumn3.Header.VisiblePosition = 2;
            ultraGridColumn3.Width = 102;
            ultraGridColumn3.ForceApplyResources = "Header";
            ultraGridBand1.Columns.AddRange(new object[] {
            ultraGridColumn1,
            ultraGridColumn2,
            ultraGridColumn3});
            resources.ApplyResources(ultraGridBand1, "ultraGridBand1");
            this.auxCommandsGrid.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            this.auxCommandsGrid.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.auxCommandsGrid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance2.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance2.BorderColor = System.Drawing.SystemColors.Window;
            this.auxCommandsGrid.DisplayLayout.GroupByBox.Appearance = appearance2;
            appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
            this.auxCommandsGrid.DisplayLayout.GroupByBox.BandLabelAppearance = appearance3;
            this.auxCommandsGrid.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.auxCommandsGrid.DisplayLayout.GroupByBox.Hidden = true;
            this.auxCommandsGrid.DisplayLayout.GroupByBox.Prompt = resources.GetString("auxCommandsGrid.DisplayLayout.GroupByBox.Prompt");
            appearance4.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance4.BackColor2 = System.Drawing.SystemColors.Control;
            appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
            this.auxCommandsGrid.DisplayLayout.GroupByBox.PromptAppearance = appearance4;
            this.auxCommandsGrid.DisplayLayout.MaxColScrollRegions = 1;
            this.auxCommandsGrid.DisplayLayout.MaxRowScrollRegions = 1;
            this.auxCommandsGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.auxCommandsGrid.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.auxCommandsGrid.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance5.BackColor = System.Drawing.SystemColors.Window;
            this.auxCommandsGrid.DisplayLayout.Override.CardAreaAppearance = appearance5;
            appearance6.BorderColor = System.Drawing.Color.Silver;
            appearance6.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.auxCommandsGrid.DisplayLayout.Override.CellAppearance = appearance6;
            this.auxCommandsGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this.auxCommandsGrid.DisplayLayout.Override.CellPadding = 0;
            appearance7.BackColor = System.Drawing.SystemColors.Control;
            appearance7.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance7.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance7.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance7.BorderColor = System.Drawing.SystemColors.Window;
            this.auxCommandsGrid.DisplayLayout.Override.GroupByRowAppearance = appearance7;
            resources.ApplyResources(appearance8, "appearance8");
            this.auxCommandsGrid.DisplayLayout.Override.HeaderAppearance = appearance8;
            this.auxCommandsGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.auxCommandsGrid.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance9.BackColor = System.Drawing.SystemColors.Window;
            appearance9.BorderColor = System.Drawing.Color.Silver;
            this.auxCommandsGrid.DisplayLayout.Override.RowAppearance = appearance9;
            this.auxCommandsGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            appearance10.BackColor = System.Drawing.SystemColors.ControlLight;
            this.auxCommandsGrid.DisplayLayout.Override.TemplateAddRowAppearance = appearance10;
            this.auxCommandsGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.auxCommandsGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.auxCommandsGrid.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
            this.auxCommandsGrid.Name = "auxCommandsGrid";
            ultraDataColumn1.DataType = typeof(int);
            ultraDataColumn1.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            this.auxCommandsDataSource.Band.Columns.AddRange(new object[] {
            ultraDataColumn1,
            ultraDataColumn2,
            ultraDataColumn3});
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // maxAuxCommands
            // 
            resources.ApplyResources(this.maxAuxCommands, "maxAuxCommands");
            this.maxAuxCommands.Maximum = new decimal(new int[] {
            99,
            0,
            0,
            0});
            this.maxAuxCommands.Name = "maxAuxCommands";
            this.maxAuxCommands.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // AuxCommandControl
            // 
            this.Controls.Add(this.maxAuxCommands);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.auxCommandsGrid);
            this.Name = "AuxCommandControl";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.auxCommandsGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.auxCommandsDataSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.maxAuxCommands)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private Infragistics.Win.UltraWinGrid.UltraGrid auxCommandsGrid;
        private Infragistics.Win.UltraWinDataSource.UltraDataSource auxCommandsDataSource;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown maxAuxCommands;
    }
}
