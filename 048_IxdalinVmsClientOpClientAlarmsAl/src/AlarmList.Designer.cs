#region Using Directives

using System.ComponentModel;
using Infragistics.Win;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;

#endregion
namespace Ixdalin.Vms.Client.OpClient.Alarms.AlarmList.Impl
{
	internal partial class AlarmList
	{
		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn7 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("ColAlarmId");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn13 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("ColAlarmCategory");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn14 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("ColAlarmName");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn15 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("ColAlarmState");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn16 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("ColAlarmPrio");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn17 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("ColAlarmDateTime");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn18 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("ColAlarmObject");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn19 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("ColAlarmWorkflow");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn20 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("ColDeviceState");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn21 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("ColAlarmEventType");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn22 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("ColServerName");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn23 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("ColAlarmDateTimeUtc");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn1 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("ColMetaData");
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("bandAlarms", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn5 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ColAlarmId");
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlarmList));
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn13 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ColAlarmCategory");
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn14 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ColAlarmName");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn15 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ColAlarmState");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn16 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ColAlarmPrio");
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn7 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ColAlarmDateTime", -1, null, 0, Infragistics.Win.UltraWinGrid.SortIndicator.Descending, false);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn18 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ColAlarmObject");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn19 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ColAlarmWorkflow");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn20 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ColDeviceState");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn21 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ColAlarmEventType");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn22 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ColServerName");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn23 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ColAlarmDateTimeUtc");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ColMetaData");
            this.ultraDataSourceAlarms = new Infragistics.Win.UltraWinDataSource.UltraDataSource(this.components);
            this.ultraGridAlarms = new Infragistics.Win.UltraWinGrid.UltraGrid();
            ((System.ComponentModel.ISupportInitialize)(this.ultraDataSourceAlarms)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridAlarms)).BeginInit();
            this.SuspendLayout();
            // 
            // ultraDataSourceAlarms
            // 
            ultraDataColumn7.DataType = typeof(System.Guid);
            ultraDataColumn16.DataType = typeof(int);
            ultraDataColumn17.DataType = typeof(System.DateTime);
            ultraDataColumn23.DataType = typeof(System.DateTime);
            this.ultraDataSourceAlarms.Band.Columns.AddRange(new object[] {
            ultraDataColumn7,
            ultraDataColumn13,
            ultraDataColumn14,
            ultraDataColumn15,
            ultraDataColumn16,
            ultraDataColumn17,
            ultraDataColumn18,
            ultraDataColumn19,
            ultraDataColumn20,
            ultraDataColumn21,
            ultraDataColumn22,
            ultraDataColumn23,
            ultraDataColumn1});
            this.ultraDataSourceAlarms.Band.Key = "bandAlarms";
            // 
            // ultraGridAlarms
            // 
            this.ultraGridAlarms.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ultraGridAlarms.DataSource = this.ultraDataSourceAlarms;
            appearance4.BackColor = System.Drawing.Color.Transparent;
            this.ultraGridAlarms.DisplayLayout.Appearance = appearance4;
            ultraGridColumn5.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn5.Header.Caption = resources.GetString("resource.Caption");
            ultraGridColumn5.Header.VisiblePosition = 0;
            ultraGridColumn5.Hidden = true;
            ultraGridColumn13.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            appearance5.ImageHAlign = Infragistics.Win.HAlign.Center;
            ultraGridColumn13.CellAppearance = appearance5;
            resources.ApplyResources(ultraGridColumn13.Header, "ultraGridColumn13.Header");
            ultraGridColumn13.Header.VisiblePosition = 1;
            ultraGridColumn13.Width = 35;
            ultraGridColumn13.ForceApplyResources = "Header";
            ultraGridColumn14.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn14.Header.Caption = resources.GetString("resource.Caption1");
            ultraGridColumn14.Header.VisiblePosition = 2;
            ultraGridColumn14.Width = 140;
            ultraGridColumn15.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn15.Header.Caption = resources.GetString("resource.Caption2");
            ultraGridColumn15.Header.VisiblePosition = 3;
            ultraGridColumn15.Width = 87;
            ultraGridColumn16.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            resources.ApplyResources(appearance6, "appearance3");
            ultraGridColumn16.CellAppearance = appearance6;
            resources.ApplyResources(appearance8, "appearance4");
            ultraGridColumn16.Header.Appearance = appearance8;
            ultraGridColumn16.Header.Caption = resources.GetString("resource.Caption3");
            ultraGridColumn16.Header.VisiblePosition = 6;
            ultraGridColumn16.MaskDisplayMode = Infragistics.Win.UltraWinMaskedEdit.MaskMode.IncludeLiteralsWithPadding;
            resources.ApplyResources(ultraGridColumn16, "ultraGridColumn4");
            ultraGridColumn16.PadChar = '\u2002';
            ultraGridColumn16.Width = 53;
            ultraGridColumn16.ForceApplyResources = "";
            ultraGridColumn7.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            resources.ApplyResources(ultraGridColumn7, "ultraGridColumn5");
            ultraGridColumn7.Header.Caption = resources.GetString("resource.Caption4");
            ultraGridColumn7.Header.VisiblePosition = 5;
            ultraGridColumn7.Width = 85;
            ultraGridColumn7.ForceApplyResources = "";
            ultraGridColumn18.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn18.Header.Caption = resources.GetString("resource.Caption5");
            ultraGridColumn18.Header.VisiblePosition = 8;
            ultraGridColumn18.Width = 79;
            ultraGridColumn19.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn19.Header.Caption = resources.GetString("resource.Caption6");
            ultraGridColumn19.Header.VisiblePosition = 11;
            ultraGridColumn19.Width = 93;
            ultraGridColumn20.Header.Caption = resources.GetString("resource.Caption7");
            ultraGridColumn20.Header.VisiblePosition = 10;
            ultraGridColumn21.Header.Caption = resources.GetString("resource.Caption8");
            ultraGridColumn21.Header.VisiblePosition = 7;
            ultraGridColumn22.Header.Caption = resources.GetString("resource.Caption9");
            ultraGridColumn22.Header.VisiblePosition = 9;
            ultraGridColumn23.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn23.ExcludeFromColumnChooser = Infragistics.Win.UltraWinGrid.ExcludeFromColumnChooser.True;
            ultraGridColumn23.Header.VisiblePosition = 4;
            ultraGridColumn23.Hidden = true;
            ultraGridColumn1.Header.Caption = resources.GetString("resource.Caption10");
            ultraGridColumn1.Header.VisiblePosition = 12;
            ultraGridBand1.Columns.AddRange(new object[] {
            ultraGridColumn5,
            ultraGridColumn13,
            ultraGridColumn14,
            ultraGridColumn15,
            ultraGridColumn16,
            ultraGridColumn7,
            ultraGridColumn18,
            ultraGridColumn19,
            ultraGridColumn20,
            ultraGridColumn21,
            ultraGridColumn22,
            ultraGridColumn23,
            ultraGridColumn1});
            ultraGridBand1.Header.Caption = resources.GetString("resource.Caption11");
            ultraGridBand1.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            resources.ApplyResources(ultraGridBand1, "ultraGridBand1");
            this.ultraGridAlarms.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            this.ultraGridAlarms.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.ultraGridAlarms.DisplayLayout.Scrollbars = Infragistics.Win.UltraWinGrid.Scrollbars.Vertical;
            resources.ApplyResources(this.ultraGridAlarms, "ultraGridAlarms");
            this.ultraGridAlarms.Name = "ultraGridAlarms";
            this.ultraGridAlarms.AfterCellActivate += new System.EventHandler(this.UltraGridAlarmsAfterCellActivate);
            this.ultraGridAlarms.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.UltraGridAlarmsInitializeLayout);
            this.ultraGridAlarms.DoubleClickCell += new Infragistics.Win.UltraWinGrid.DoubleClickCellEventHandler(this.UltraGridAlarmsDoubleClickCell);
            this.ultraGridAlarms.DoubleClickRow += new Infragistics.Win.UltraWinGrid.DoubleClickRowEventHandler(this.UltraGridAlarmsDoubleClickRow);
            this.ultraGridAlarms.KeyDown += new System.Windows.Forms.KeyEventHandler(this.UltraGridAlarmsKeyDown);
            this.ultraGridAlarms.KeyUp += new System.Windows.Forms.KeyEventHandler(this.UltraGridAlarmsKeyUp);
            this.ultraGridAlarms.MouseUp += new System.Windows.Forms.MouseEventHandler(this.UltraGridAlarmsMouseUp);
            // 
            // AlarmList
            // 
            this.Controls.Add(this.ultraGridAlarms);
            this.Name = "AlarmList";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.ultraDataSourceAlarms)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridAlarms)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

		#region Component Designer generated code


		/// <summary>
		/// Required member fields for Designer support
		/// </summary>
		private IContainer components;

        private UltraDataSource ultraDataSourceAlarms;
        private UltraGrid ultraGridAlarms;
		#endregion //WindowsFormDesignerGenerated

    }
}
