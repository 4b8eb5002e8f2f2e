namespace Ixdalin.Vms.Config.AlarmConfiguration.Events
{
    using Infragistics.Win.Misc;

    partial class EventsCtrl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
                this.allSchedulesList.Dispose();
                this.scheduleList.Dispose();
                this.scriptList.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("Band 0", -1);
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EventsCtrl));
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(ColEventDataCondition, -1, null, 92211438, 0, 0);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(ColDeviceName, -1, null, 92211438, 1, 0);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(ColNetworkAddress, -1, null, 92211442, 0, 0);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn4 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(ColAlarmSchedule, -1, null, 92211440, 0, 0);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn5 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(ColLogSchedule, -1, null, 92211439, 0, 0);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn6 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(ColScriptSchedule, -1, null, 92211441, 1, 0, 0, Infragistics.Win.UltraWinGrid.SortIndicator.Ascending, false);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn7 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(ColScriptName, -1, null, 92211441, 0, 0);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn8 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(ColAdditionalData, -1, null, 92211443, 0, 0);
            Infragistics.Win.UltraWinGrid.UltraGridGroup ultraGridGroup1 = new Infragistics.Win.UltraWinGrid.UltraGridGroup(GrpDevice, 92211438);
            Infragistics.Win.UltraWinGrid.UltraGridGroup ultraGridGroup2 = new Infragistics.Win.UltraWinGrid.UltraGridGroup(GrpLog, 92211439);
            Infragistics.Win.UltraWinGrid.UltraGridGroup ultraGridGroup3 = new Infragistics.Win.UltraWinGrid.UltraGridGroup(GrpAlarm, 92211440);
            Infragistics.Win.UltraWinGrid.UltraGridGroup ultraGridGroup4 = new Infragistics.Win.UltraWinGrid.UltraGridGroup(GrpScript, 92211441);
            Infragistics.Win.UltraWinGrid.UltraGridGroup ultraGridGroup5 = new Infragistics.Win.UltraWinGrid.UltraGridGroup(GrpNetwork, 92211442);
            Infragistics.Win.UltraWinGrid.UltraGridGroup ultraGridGroup6 = new Infragistics.Win.UltraWinGrid.UltraGridGroup(GrpEventOptions, 92211443);
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn1 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(ColEventDataCondition);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn2 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(ColDeviceName);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn3 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(ColNetworkAddress);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn4 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(ColAlarmSchedule);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn5 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(ColLogSchedule);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn6 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(ColScriptSchedule);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn7 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(ColScriptName);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn8 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(ColAdditionalData);

            this.eventGrid = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.eventDataSource = new Infragistics.Win.UltraWinDataSource.UltraDataSource(this.components);
            this.advancedStateDisplayGroupBox = new UltraGroupBox();
            this.enableColorStatesCheckBox = new System.Windows.Forms.CheckBox();
            this.priorityOnMapLabel = new System.Windows.Forms.Label();
            this.priorityOnMapNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.backGroundColorLabel = new System.Windows.Forms.Label();
            this.backGroundColorPictureBox = new System.Windows.Forms.PictureBox();
            this.backGroundColorButton = new System.Windows.Forms.Button();
            this.blinkingCheckBox = new System.Windows.Forms.CheckBox();
            this.hintInformationTextLabel = new Infragistics.Win.Misc.UltraLabel();
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            ((System.ComponentModel.ISupportInitialize)(this.eventGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.eventDataSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.advancedStateDisplayGroupBox)).BeginInit();
            this.advancedStateDisplayGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.priorityOnMapNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.backGroundColorPictureBox)).BeginInit();
            this.SuspendLayout();

            // 
            // eventGrid
            // 
            this.eventGrid.DataSource = this.eventDataSource;
            appearance9.BackColor = System.Drawing.SystemColors.Window;
            appearance9.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.eventGrid.DisplayLayout.Appearance = appearance9;
            this.eventGrid.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            ultraGridColumn1.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
            ultraGridColumn1.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn1.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownList;
            ultraGridColumn1.Width = 110;
            ultraGridColumn2.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
            ultraGridColumn2.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn2.Width = 163;
            ultraGridColumn3.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
            ultraGridColumn3.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn3.Width = 129;
            ultraGridColumn4.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
            ultraGridColumn4.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownList;
            ultraGridColumn4.Width = 141;
            ultraGridColumn5.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
            ultraGridColumn5.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownList;
            ultraGridColumn5.Width = 120;
            ultraGridColumn6.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
            ultraGridColumn6.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownList;
            ultraGridColumn6.Width = 93;
            ultraGridColumn7.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
            ultraGridColumn7.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownList;
            ultraGridColumn7.Width = 73;
            ultraGridColumn8.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn8.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.EditButton;
            ultraGridColumn8.Width = 89;
            ultraGridBand1.Columns.AddRange(new object[] {
            ultraGridColumn1,
            ultraGridColumn2,
            ultraGridColumn3,
            ultraGridColumn4,
            ultraGridColumn5,
            ultraGridColumn6,
            ultraGridColumn7,
            ultraGridColumn8});
            ultraGridGroup1.Key = GrpDevice;
            ultraGridGroup2.Header.VisiblePosition = 3;
            ultraGridGroup2.Key = GrpLog;
            ultraGridGroup3.Key = GrpAlarm;
            ultraGridGroup4.Header.VisiblePosition = 4;
            ultraGridGroup4.Key = GrpScript;
            ultraGridGroup5.Header.VisiblePosition = 1;
            ultraGridGroup5.Key = GrpNetwork;
            ultraGridGroup6.Key = GrpEventOptions;
            ultraGridBand1.Groups.AddRange(new Infragistics.Win.UltraWinGrid.UltraGridGroup[] { ultraGridGroup1, ultraGridGroup2, ultraGridGroup3, ultraGridGroup4, ultraGridGroup5, ultraGridGroup6 });
            this.eventGrid.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            this.eventGrid.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.eventGrid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance1.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance1.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance1.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance1.BorderColor = System.Drawing.SystemColors.Window;
            this.eventGrid.DisplayLayout.GroupByBox.Appearance = appearance1;
            appearance2.ForeColor = System.Drawing.SystemColors.GrayText;
            this.eventGrid.DisplayLayout.GroupByBox.BandLabelAppearance = appearance2;
            this.eventGrid.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance3.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance3.BackColor2 = System.Drawing.SystemColors.Control;
            appearance3.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
            this.eventGrid.DisplayLayout.GroupByBox.PromptAppearance = appearance3;
            this.eventGrid.DisplayLayout.MaxColScrollRegions = 1;
            this.eventGrid.DisplayLayout.MaxRowScrollRegions = 1;
            appearance4.BackColor = System.Drawing.SystemColors.Window;
            appearance4.ForeColor = System.Drawing.SystemColors.ControlText;
            this.eventGrid.DisplayLayout.Override.ActiveCellAppearance = appearance4;
            appearance5.BackColor = System.Drawing.SystemColors.Highlight;
            appearance5.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.eventGrid.DisplayLayout.Override.ActiveRowAppearance = appearance5;
            this.eventGrid.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.eventGrid.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance6.BackColor = System.Drawing.SystemColors.Window;
            this.eventGrid.DisplayLayout.Override.CardAreaAppearance = appearance6;
            appearance7.BorderColor = System.Drawing.Color.Silver;
            appearance7.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.eventGrid.DisplayLayout.Override.CellAppearance = appearance7;
            this.eventGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this.eventGrid.DisplayLayout.Override.CellPadding = 0;
            appearance8.BackColor = System.Drawing.SystemColors.Control;
            appearance8.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance8.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance8.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance8.BorderColor = System.Drawing.SystemColors.Window;
            this.eventGrid.DisplayLayout.Override.GroupByRowAppearance = appearance8;
            resources.ApplyResources(appearance10, "appearance10");
            this.eventGrid.DisplayLayout.Override.HeaderAppearance = appearance10;
            this.eventGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.eventGrid.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance11.BackColor = System.Drawing.SystemColors.Window;
            appearance11.BorderColor = System.Drawing.Color.Silver;
            this.eventGrid.DisplayLayout.Override.RowAppearance = appearance11;
            this.eventGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            appearance12.BackColor = System.Drawing.SystemColors.ControlLight;
            this.eventGrid.DisplayLayout.Override.TemplateAddRowAppearance = appearance12;
            this.eventGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.eventGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.eventGrid.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            resources.ApplyResources(this.eventGrid, "eventGrid");
            this.eventGrid.Name = "eventGrid";
            this.eventGrid.AfterCellUpdate += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.OnAfterCellUpdate);
            this.eventGrid.AfterExitEditMode += new System.EventHandler(this.OnAfterExitEditMode);
            this.eventGrid.CellChange += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.OnCellChange);
            this.eventGrid.ClickCellButton += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.OnAdditonalDataClick);
            this.eventGrid.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.OnAfterSelectChange);
            this.eventGrid.ClickCell += new Infragistics.Win.UltraWinGrid.ClickCellEventHandler(this.EventGridOnClickCell);

            // 
            // eventDataSource
            // 
            ultraDataColumn1.DataType = typeof(object);
            ultraDataColumn1.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            ultraDataColumn4.DataType = typeof(object);
            ultraDataColumn5.DataType = typeof(object);
            ultraDataColumn6.DataType = typeof(object);
            ultraDataColumn7.DataType = typeof(object);
            ultraDataColumn8.DataType = typeof(System.Drawing.Bitmap);
            this.eventDataSource.Band.Columns.AddRange(new object[] {
            ultraDataColumn1,
            ultraDataColumn2,
            ultraDataColumn3,
            ultraDataColumn4,
            ultraDataColumn5,
            ultraDataColumn6,
            ultraDataColumn7,
            ultraDataColumn8});

            // 
            // advancedStateDisplayGroupBox
            // 
            this.advancedStateDisplayGroupBox.Controls.Add(this.enableColorStatesCheckBox);
            this.advancedStateDisplayGroupBox.Controls.Add(this.priorityOnMapLabel);
            this.advancedStateDisplayGroupBox.Controls.Add(this.priorityOnMapNumericUpDown);
            this.advancedStateDisplayGroupBox.Controls.Add(this.backGroundColorLabel);
            this.advancedStateDisplayGroupBox.Controls.Add(this.backGroundColorPictureBox);
            this.advancedStateDisplayGroupBox.Controls.Add(this.backGroundColorButton);
            this.advancedStateDisplayGroupBox.Controls.Add(this.blinkingCheckBox);
            this.advancedStateDisplayGroupBox.Controls.Add(this.hintInformationTextLabel);
            resources.ApplyResources(this.advancedStateDisplayGroupBox, "advancedStateDisplayGroupBox");
            this.advancedStateDisplayGroupBox.Name = "advancedStateDisplayGroupBox";

            // 
            // enableColorStatesCheckBox
            // 
            resources.ApplyResources(this.enableColorStatesCheckBox, "enableColorStatesCheckBox");
            this.enableColorStatesCheckBox.Name = "enableColorStatesCheckBox";
            this.enableColorStatesCheckBox.UseVisualStyleBackColor = true;
            this.enableColorStatesCheckBox.CheckStateChanged += this.OnEnableColorStatesChanged;

            // 
            // priorityOnMapLabel
            // 
            resources.ApplyResources(this.priorityOnMapLabel, "priorityOnMapLabel");
            this.priorityOnMapLabel.Name = "priorityOnMapLabel";

            // 
            // priorityOnMapNumericUpDown
            // 
            resources.ApplyResources(this.priorityOnMapNumericUpDown, "priorityOnMapNumericUpDown");
            this.priorityOnMapNumericUpDown.Maximum = new decimal(new int[] {
            99,
            0,
            0,
            0});
            this.priorityOnMapNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.priorityOnMapNumericUpDown.Name = "priorityOnMapNumericUpDown";
            this.priorityOnMapNumericUpDown.Value = new decimal(new int[] {
            99,
            0,
            0,
            0});

            // 
            // backGroundColorLabel
            // 
            resources.ApplyResources(this.backGroundColorLabel, "backGroundColorLabel");
            this.backGroundColorLabel.Name = "backGroundColorLabel";

            // 
            // backGroundColorPictureBox
            // 
            this.backGroundColorPictureBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.backGroundColorPictureBox, "backGroundColorPictureBox");
            this.backGroundColorPictureBox.Name = "backGroundColorPictureBox";
            this.backGroundColorPictureBox.TabStop = false;

            // 
            // backGroundColorButton
            // 
            resources.ApplyResources(this.backGroundColorButton, "backGroundColorButton");
            this.backGroundColorButton.Name = "backGroundColorButton";
            this.backGroundColorButton.UseVisualStyleBackColor = true;

            // 
            // blinkingCheckBox
            // 
            resources.ApplyResources(this.blinkingCheckBox, "blinkingCheckBox");
            this.blinkingCheckBox.Name = "blinkingCheckBox";
            this.blinkingCheckBox.UseVisualStyleBackColor = true;

            // 
            // hintInformationTextLabel
            // 
            resources.ApplyResources(this.hintInformationTextLabel, "hintInformationTextLabel");
            this.hintInformationTextLabel.Name = "hintInformationTextLabel";

            // 
            // EventsCtrl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.eventGrid);
            this.Controls.Add(this.advancedStateDisplayGroupBox);
            this.Name = "EventsCtrl";
            ((System.ComponentModel.ISupportInitialize)(this.eventGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.eventDataSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.advancedStateDisplayGroupBox)).EndInit();
            this.advancedStateDisplayGroupBox.ResumeLayout(false);
            this.advancedStateDisplayGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.priorityOnMapNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.backGroundColorPictureBox)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private Infragistics.Win.Misc.UltraGroupBox advancedStateDisplayGroupBox;
        private Infragistics.Win.Misc.UltraLabel hintInformationTextLabel;
        private Infragistics.Win.UltraWinGrid.UltraGrid eventGrid;
        private Infragistics.Win.UltraWinDataSource.UltraDataSource eventDataSource;
        private System.Windows.Forms.ColorDialog colorDialog1;
        private System.Windows.Forms.Label priorityOnMapLabel;
        private System.Windows.Forms.NumericUpDown priorityOnMapNumericUpDown;
        private System.Windows.Forms.Label backGroundColorLabel;
        private System.Windows.Forms.CheckBox blinkingCheckBox;
        private System.Windows.Forms.CheckBox enableColorStatesCheckBox;
        private System.Windows.Forms.Button backGroundColorButton;
        private System.Windows.Forms.PictureBox backGroundColorPictureBox;
    }
}
