/*
 * Shows a modal dialog that edits one AlarmSettingItem across five tabs: cameras, notification,
 * workflow, analog monitors with on-screen-display options, and durations. The constructor runs
 * the designer layout and builds the cameras control and the analog-monitor page in code. It then
 * hands the same settings object and one AlarmOptionsDataProvider to every child control's
 * InitializeControl. Leaving a tab validates that tab's options control and can cancel the switch.
 * OK runs four validations in turn and closes with DialogResult.OK only if all pass, and a
 * stopwatch measures the time from construction until the dialog is shown.
 */
#region
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Vms.Client.ConfigClient.ConfigPermissions;
using Ixdalin.Vms.Config.AlarmConfiguration.UserControls;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions;
using Infragistics.Win.UltraWinTabControl;
using log4net;
using ObjectRepository.Packages.EventsAndAlarms;
using Res = Ixdalin.Vms.Config.AlarmConfiguration.Resources.Resources;
#endregion

namespace Ixdalin.Vms.Config.AlarmConfiguration
{
	/// <summary>
	/// Dialog containing all the various settings for an alarm
	/// </summary>
	internal class AlarmOptionsDlg : Form
	{
		#region Variables

		/// <summary>
		/// The one settings object shared by every tab control and the OSD check boxes; the OSD
		/// handlers and OnNoRecordingCameras write into it directly as the user works.
		/// </summary>
		private readonly AlarmSettingItem alarmSettings;
		private Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage ultraTabSharedControlsPage1;
		private Infragistics.Win.Misc.UltraButton btnOK;
		private Infragistics.Win.Misc.UltraButton btnCancel;
		private Infragistics.Win.UltraWinTabControl.UltraTabControl alarmOptionsTabControl;
		private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl1;
		private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl2;
		private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl3;
		private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl4;
		private WorkflowControl workflowControl;
		private CamerasControl alarmOptionsCamerasControl;
		private NotificationControl notificationControl;
		private AnalogMonitorControl analogMonitorControl;
		private Infragistics.Win.Misc.UltraButton btnClearAmgTable;
		private CheckBox alarmTitleAsOsd;
		private CheckBox alarmTimeAsOsd;
		private CheckBox alarmDateAsOsd;
		private CheckBox alarmCameraNameAsOsd;
		private CheckBox alarmCameraNrAsOsd;
		private CheckBox onlyOnFirstMonitor;
		private Infragistics.Win.Misc.UltraGroupBox osdGroupBox;
		/// <summary>
		/// Tab most recently reported by ActiveTabChanged; it stays null until the first change,
		/// and while null OnActiveTabChanging validates nothing.
		/// </summary>
		private UltraTab activeTab;
		private Panel amgPanel;
		private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl5;
		private AlarmDurationsControl alarmDurationsControl;
		/// <summary>
		/// Started in the constructor and stopped in the Shown handler to measure how long the
		/// dialog takes to open.
		/// </summary>
		private Stopwatch stopwatch = new Stopwatch();

		/// <summary>
		/// Required designer variable
		/// </summary>
		private Container components = null;

		/// <summary>
		/// The logger
		/// </summary>
		private static readonly ILog Logger = LogManager.GetLogger(typeof(AlarmOptionsDlg));
		#endregion

		#region Construction / destruction

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="alarmSettings">A reference to the <see cref="AlarmSettingItem"/> the user selected to configure his alarm</param>
		/// <param name="alarmOptionsText">The caption to show besides <see cref="Ixdalin.Vms.Config.AlarmConfiguration.Properties.Resources.AlarmOptionsCaption"/></param>
		/// <param name="broker">The object broker</param>
		/// <param name="isStateEvent">Whether the alarm is triggered by a state event</param>
		public AlarmOptionsDlg(AlarmSettingItem alarmSettings, string alarmOptionsText, ObjectRepository.ObjectBroker broker, bool isStateEvent)
		{
			// Started before InitializeComponent so the logged time also covers designer layout
			// and the initialization of every child control.
			this.stopwatch.Start();
			// Must run first: it creates the tab pages, amgPanel, btnOK and the child controls
			// that the following lines use.
			this.InitializeComponent();
			this.alarmSettings = alarmSettings;
			// The caption is the resource text, a space, then the caller's text, for example the
			// resource text followed by " Door 3".
			this.Text = Res.AlarmOptionsCaption + " " + alarmOptionsText;

			// cameras
			this.alarmOptionsCamerasControl = new CamerasControl();
			this.ultraTabPageControl1.Controls.Add(this.alarmOptionsCamerasControl);
			this.alarmOptionsCamerasControl.Dock = DockStyle.Fill;
			// Subscribed before InitializeControl, so the handler is already in place if the event
			// is raised during initialization.
			this.alarmOptionsCamerasControl.NoRecordingCameras += this.OnNoRecordingCameras;

			//Analog monitors
			this.CreateAnalogMonitorControl();

			// Set before workflowControl.InitializeControl so the flag is known when that control
			// initializes.
			this.workflowControl.IsStateEvent = isStateEvent;
			// One provider instance is shared by all five child controls.
			var alarmOptionsDataProvider = new AlarmOptionsDataProvider(broker);
			this.alarmOptionsCamerasControl.InitializeControl(this.alarmSettings, alarmOptionsDataProvider);
			this.notificationControl.InitializeControl(this.alarmSettings, alarmOptionsDataProvider);
			this.workflowControl.InitializeControl(this.alarmSettings, alarmOptionsDataProvider);
			this.analogMonitorControl.InitializeControl(this.alarmSettings,alarmOptionsDataProvider);
			this.alarmDurationsControl.InitializeControl(this.alarmSettings, alarmOptionsDataProvider);

			AreaServiceAccessor.SetArea(AreasEnum.AlarmOptions, this);
			AreaServiceAccessor.SetArea(AreasEnum.InteractionDialog, btnCancel);
		}

		/// <summary>
		/// Reacts when the cameras control raises NoRecordingCameras. It acts only if the alarm is
		/// record-only: it warns the user, clears the flag on the settings and updates the workflow
		/// tab's check box so the UI matches the settings.
		/// </summary>
		private void OnNoRecordingCameras(object sender, EventArgs e)
		{
			if (this.alarmSettings.IsRecordOnly)
			{
				GuiHost.MessageBox.ShowExclamation(Res.NoRecordingCameras);
				this.alarmSettings.IsRecordOnly = false;
				this.workflowControl.UpdateIsRecordOnlyBox(false);
			}
		}

        /// <summary>
        /// Builds the analog-monitor tab in code: a monitor table at the top, a Clear button, and
        /// an OSD group with six check boxes. It reads the sizes of amgPanel and btnOK and the
        /// values in alarmSettings, so it must run after InitializeComponent and after the settings
        /// field is assigned.
        /// </summary>
        private void CreateAnalogMonitorControl()
        {
			this.analogMonitorControl = new AnalogMonitorControl();
			this.analogMonitorControl.Dock = DockStyle.Top;
			// Leaves 120 pixels at the bottom of the panel for the button and the OSD group.
			this.analogMonitorControl.Size = new Size(this.amgPanel.Width, this.amgPanel.Height - 120);
			this.amgPanel.Controls.Add(this.analogMonitorControl);

			//btnClearAmgTable
			this.btnClearAmgTable = new Infragistics.Win.Misc.UltraButton();
			this.btnClearAmgTable.Text = Res.ClearTable;
			this.btnClearAmgTable.Size = new Size(this.btnOK.Width*2, this.btnOK.Height);
			// The button is twice the OK button's width, right-aligned with the monitor table and
			// 90 pixels above the bottom of the panel.
			this.btnClearAmgTable.Location = new Point(this.analogMonitorControl.Right- this.btnClearAmgTable.Width,this.amgPanel.Height- 90);
			this.amgPanel.Controls.Add(this.btnClearAmgTable);

			this.btnClearAmgTable.Click += this.OnButtonClearClick;


			//osd groupbox
			this.osdGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
			this.osdGroupBox.Text = Res.Osd;
			this.osdGroupBox.Location = new Point(this.amgPanel.Padding.Left,this.amgPanel.Height-100);
			// The width keeps the same margin on both sides of the group. With a left padding of 3
			// and the button at X 400, the width is 400 - 2*3 = 394.
			this.osdGroupBox.Size = new Size(this.btnClearAmgTable.Location.X- 2*this.osdGroupBox.Location.X,90);
			this.amgPanel.Controls.Add(this.osdGroupBox);

			this.alarmTitleAsOsd = new CheckBox();
			this.alarmTitleAsOsd.Text = Res.AlarmTitleAsOsd;
			this.alarmTitleAsOsd.Location = new Point(15,20);
			// The boxes sit in two columns. Each box is half the group width minus 10; the left
			// column starts at x 15 and the right column at 20 plus that width.
			this.alarmTitleAsOsd.Size = new Size(this.osdGroupBox.Width/ 2 - 10,20);
			this.alarmTitleAsOsd.Checked = this.alarmSettings.AlarmTitleAsOsd;
			this.alarmTitleAsOsd.CheckedChanged += this.OnCheckedChanged;
			this.alarmTitleAsOsd.BackColor = Color.Transparent;

			this.alarmTimeAsOsd = new CheckBox();
			this.alarmTimeAsOsd.Text = Res.AlarmTimeAsOsd;
			this.alarmTimeAsOsd.Location = new Point(15,40);
			this.alarmTimeAsOsd.Size = this.alarmTitleAsOsd.Size;
			// A dependent box shows as checked only if the title OSD is also on, and it is
			// disabled while the title is off. This is the same rule OnCheckedChanged keeps.
			this.alarmTimeAsOsd.Checked = this.alarmSettings.AlarmTitleAsOsd && this.alarmSettings.AlarmTimeAsOsd;
			this.alarmTimeAsOsd.Enabled = this.alarmSettings.AlarmTitleAsOsd;
			this.alarmTimeAsOsd.CheckedChanged += this.OnCheckedChanged;
			this.alarmTimeAsOsd.BackColor = Color.Transparent;

			this.alarmDateAsOsd = new CheckBox();
			this.alarmDateAsOsd.Text = Res.AlarmDateAsOsd;
			this.alarmDateAsOsd.Location = new Point(15, 60);
			this.alarmDateAsOsd.Size = this.alarmTitleAsOsd.Size;
			this.alarmDateAsOsd.Checked = this.alarmSettings.AlarmTitleAsOsd && this.alarmSettings.AlarmDateAsOsd;
			this.alarmDateAsOsd.Enabled = this.alarmSettings.AlarmTitleAsOsd;
			this.alarmDateAsOsd.CheckedChanged += this.OnCheckedChanged;
			this.alarmDateAsOsd.BackColor = Color.Transparent;

			this.alarmCameraNameAsOsd = new CheckBox();
			this.alarmCameraNameAsOsd.Text = Res.AlarmCameraNameAsOsd;
			this.alarmCameraNameAsOsd.Location = new Point(20+this.alarmTitleAsOsd.Size.Width, 20);
			this.alarmCameraNameAsOsd.Size = this.alarmTitleAsOsd.Size;
			this.alarmCameraNameAsOsd.Checked = this.alarmSettings.AlarmTitleAsOsd && this.alarmSettings.AlarmCameraNameAsOsd;
			this.alarmCameraNameAsOsd.Enabled = this.alarmSettings.AlarmTitleAsOsd;
			this.alarmCameraNameAsOsd.CheckedChanged += this.OnCheckedChanged;
			this.alarmCameraNameAsOsd.BackColor = Color.Transparent;

			this.alarmCameraNrAsOsd = new CheckBox();
			this.alarmCameraNrAsOsd.Text = Res.AlarmCameraNrAsOsd;
			this.alarmCameraNrAsOsd.Location = new Point(20 + this.alarmTitleAsOsd.Size.Width, 40);
			this.alarmCameraNrAsOsd.Size = this.alarmTitleAsOsd.Size;
			this.alarmCameraNrAsOsd.Checked = this.alarmSettings.AlarmTitleAsOsd && this.alarmSettings.AlarmCameraNrAsOsd;
			this.alarmCameraNrAsOsd.Enabled = this.alarmSettings.AlarmTitleAsOsd;
			this.alarmCameraNrAsOsd.CheckedChanged += this.OnCheckedChanged;
			this.alarmCameraNrAsOsd.BackColor = Color.Transparent;

			this.onlyOnFirstMonitor = new CheckBox();
			this.onlyOnFirstMonitor.Text = Res.OnlyOnFirstMonitor;
			this.onlyOnFirstMonitor.Location = new Point(20 + this.alarmTitleAsOsd.Size.Width, 60);
			this.onlyOnFirstMonitor.Size = this.alarmTitleAsOsd.Size;
			this.onlyOnFirstMonitor.Checked = this.alarmSettings.AlarmTitleAsOsd && this.alarmSettings.OsdOnlyOnFirstMonitor;
			this.onlyOnFirstMonitor.Enabled = this.alarmSettings.AlarmTitleAsOsd;
			this.onlyOnFirstMonitor.CheckedChanged += this.OnCheckedChanged;
			this.onlyOnFirstMonitor.BackColor = Color.Transparent;

			this.osdGroupBox.Controls.Add(this.alarmTitleAsOsd);
			this.osdGroupBox.Controls.Add(this.alarmTimeAsOsd);
			this.osdGroupBox.Controls.Add(this.alarmDateAsOsd);
			this.osdGroupBox.Controls.Add(this.alarmCameraNameAsOsd);
			this.osdGroupBox.Controls.Add(this.alarmCameraNrAsOsd);
			this.osdGroupBox.Controls.Add(this.onlyOnFirstMonitor);

		}

        /// <summary>
        /// Shared handler for all six OSD boxes. For the title box it stores the new state; on
        /// unchecking it clears the other five boxes and their flags, then enables or disables
        /// them. For every sender it then recomputes the five dependent flags as the title flag AND
        /// the box state, so no dependent flag can stay true while the title is off.
        /// </summary>
        private void OnCheckedChanged(object sender, EventArgs e)
        {
	        if (sender == this.alarmTitleAsOsd)
	        {
		        this.alarmSettings.AlarmTitleAsOsd = this.alarmTitleAsOsd.Checked;
		        if (!this.alarmSettings.AlarmTitleAsOsd)
		        {
			        // Unchecking a checked box here raises CheckedChanged again. Those nested
			        // calls see the title flag already false and only rewrite the dependent flags
			        // as false.
			        this.alarmTimeAsOsd.Checked = false;
			        this.alarmDateAsOsd.Checked = false;
			        this.alarmCameraNameAsOsd.Checked = false;
			        this.alarmCameraNrAsOsd.Checked = false;
			        this.alarmSettings.AlarmTimeAsOsd      = false;
			        this.alarmSettings.AlarmDateAsOsd      = false;
			        this.alarmSettings.AlarmCameraNameAsOsd = false;
			        this.alarmSettings.AlarmCameraNrAsOsd   = false;
			        this.alarmSettings.OsdOnlyOnFirstMonitor = false;
			        this.onlyOnFirstMonitor.Checked = false;
		        }
		        this.alarmTimeAsOsd.Enabled = this.alarmSettings.AlarmTitleAsOsd;
		        this.alarmDateAsOsd.Enabled = this.alarmSettings.AlarmTitleAsOsd;
		        this.alarmCameraNameAsOsd.Enabled = this.alarmSettings.AlarmTitleAsOsd;
		        this.alarmCameraNrAsOsd.Enabled = this.alarmSettings.AlarmTitleAsOsd;
		        this.onlyOnFirstMonitor.Enabled = this.alarmSettings.AlarmTitleAsOsd;
	        }
	        // Runs for every sender, including the title box, so the stored flags always match the
	        // visible boxes.
	        this.alarmSettings.AlarmTimeAsOsd            = this.alarmSettings.AlarmTitleAsOsd && this.alarmTimeAsOsd.Checked;
	        this.alarmSettings.AlarmDateAsOsd            = this.alarmSettings.AlarmTitleAsOsd && this.alarmDateAsOsd.Checked;
	        this.alarmSettings.AlarmCameraNameAsOsd      = this.alarmSettings.AlarmTitleAsOsd && this.alarmCameraNameAsOsd.Checked;
	        this.alarmSettings.AlarmCameraNrAsOsd        = this.alarmSettings.AlarmTitleAsOsd && this.alarmCameraNrAsOsd.Checked;
	        this.alarmSettings.OsdOnlyOnFirstMonitor     = this.alarmSettings.AlarmTitleAsOsd && this.onlyOnFirstMonitor.Checked;
        }

        /// <summary>
        /// Empties the analog monitor table.
        /// </summary>
        private void OnButtonClearClick(object sender, EventArgs e)
        {
	        this.analogMonitorControl.ClearTable();
        }

        /// <summary>
        /// Disposes the designer components container when disposing, then lets the base form
        /// dispose its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for designer support
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(AlarmOptionsDlg));
			UltraTab ultraTab1 = new UltraTab();
			UltraTab ultraTab2 = new UltraTab();
			UltraTab ultraTab3 = new UltraTab();
			UltraTab ultraTab4 = new UltraTab();
			UltraTab ultraTab5 = new UltraTab();
			this.ultraTabPageControl1 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
			this.ultraTabPageControl2 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
			this.notificationControl = new NotificationControl();
			this.ultraTabPageControl3 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
			this.workflowControl = new WorkflowControl();
			this.ultraTabPageControl4 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
			this.amgPanel = new Panel();
			this.ultraTabPageControl5 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
			this.alarmDurationsControl = new AlarmDurationsControl();
			this.alarmOptionsTabControl = new Infragistics.Win.UltraWinTabControl.UltraTabControl();
			this.ultraTabSharedControlsPage1 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
			this.btnOK = new Infragistics.Win.Misc.UltraButton();
			this.btnCancel = new Infragistics.Win.Misc.UltraButton();
			this.ultraTabPageControl2.SuspendLayout();
			this.ultraTabPageControl3.SuspendLayout();
			this.ultraTabPageControl4.SuspendLayout();
			this.ultraTabPageControl5.SuspendLayout();
			((ISupportInitialize)this.alarmOptionsTabControl).BeginInit();
			this.alarmOptionsTabControl.SuspendLayout();
			this.SuspendLayout();
			// 
			// ultraTabPageControl1
			// 
			resources.ApplyResources(this.ultraTabPageControl1, "ultraTabPageControl1");
			this.ultraTabPageControl1.Name = "ultraTabPageControl1";
			// 
			// ultraTabPageControl2
			// 
			this.ultraTabPageControl2.Controls.Add(this.notificationControl);
			resources.ApplyResources(this.ultraTabPageControl2, "ultraTabPageControl2");
			this.ultraTabPageControl2.Name = "ultraTabPageControl2";
			// 
			// notificationControl
			// 
			resources.ApplyResources(this.notificationControl, "notificationControl");
			this.notificationControl.Name = "notificationControl";
			// 
			// ultraTabPageControl3
			// 
			this.ultraTabPageControl3.Controls.Add(this.workflowControl);
			resources.ApplyResources(this.ultraTabPageControl3, "ultraTabPageControl3");
			this.ultraTabPageControl3.Name = "ultraTabPageControl3";
			// 
			// workflowControl
			// 
			resources.ApplyResources(this.workflowControl, "workflowControl");
			this.workflowControl.Name = "workflowControl";
			// 
			// ultraTabPageControl4
			// 
			this.ultraTabPageControl4.Controls.Add(this.amgPanel);
			resources.ApplyResources(this.ultraTabPageControl4, "ultraTabPageControl4");
			this.ultraTabPageControl4.Name = "ultraTabPageControl4";
			// 
			// amgPanel
			// 
			resources.ApplyResources(this.amgPanel, "amgPanel");
			this.amgPanel.Name = "amgPanel";
			// 
			// ultraTabPageControl5
			// 
			this.ultraTabPageControl5.Controls.Add(this.alarmDurationsControl);
			resources.ApplyResources(this.ultraTabPageControl5, "ultraTabPageControl5");
			this.ultraTabPageControl5.Name = "ultraTabPageControl5";
			// 
			// alarmDurationsControl
			// 
			resources.ApplyResources(this.alarmDurationsControl, "alarmDurationsControl");
			this.alarmDurationsControl.Name = "alarmDurationsControl";
			// 
			// alarmOptionsTabControl
			// 
			resources.ApplyResources(this.alarmOptionsTabControl, "alarmOptionsTabControl");
			this.alarmOptionsTabControl.Controls.Add(this.ultraTabSharedControlsPage1);
			this.alarmOptionsTabControl.Controls.Add(this.ultraTabPageControl1);
			this.alarmOptionsTabControl.Controls.Add(this.ultraTabPageControl2);
			this.alarmOptionsTabControl.Controls.Add(this.ultraTabPageControl3);
			this.alarmOptionsTabControl.Controls.Add(this.ultraTabPageControl4);
			this.alarmOptionsTabControl.Controls.Add(this.ultraTabPageControl5);
			this.alarmOptionsTabControl.Name = "alarmOptionsTabControl";
			this.alarmOptionsTabControl.SharedControlsPage = this.ultraTabSharedControlsPage1;
			ultraTab1.TabPage = this.ultraTabPageControl1;
			resources.ApplyResources(ultraTab1, "ultraTab1");
			ultraTab2.TabPage = this.ultraTabPageControl2;
			resources.ApplyResources(ultraTab2, "ultraTab2");
			ultraTab3.TabPage = this.ultraTabPageControl3;
			resources.ApplyResources(ultraTab3, "ultraTab3");
			ultraTab4.TabPage = this.ultraTabPageControl4;
			resources.ApplyResources(ultraTab4, "ultraTab4");
			ultraTab5.TabPage = this.ultraTabPageControl5;
			resources.ApplyResources(ultraTab5, "ultraTab5");
			this.alarmOptionsTabControl.Tabs.AddRange(new UltraTab[] { ultraTab1, ultraTab2, ultraTab3, ultraTab4, ultraTab5 });
			this.alarmOptionsTabControl.ActiveTabChanging += new ActiveTabChangingEventHandler(this.OnActiveTabChanging);
			this.alarmOptionsTabControl.ActiveTabChanged += new ActiveTabChangedEventHandler(this.OnActiveTabChanged);
			// 
			// ultraTabSharedControlsPage1
			// 
			resources.ApplyResources(this.ultraTabSharedControlsPage1, "ultraTabSharedControlsPage1");
			this.ultraTabSharedControlsPage1.Name = "ultraTabSharedControlsPage1";
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.Name = "btnOK";
			this.btnOK.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
			this.btnOK.Click += new EventHandler(this.OnButtonOkClick);
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
			// 
			// AlarmOptionsDlg
			// 
			this.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.alarmOptionsTabControl);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AlarmOptionsDlg";
			this.Shown += new EventHandler(this.OnAlarmOptionsDlgShown);
			this.ultraTabPageControl2.ResumeLayout(false);
			this.ultraTabPageControl3.ResumeLayout(false);
			this.ultraTabPageControl4.ResumeLayout(false);
			this.ultraTabPageControl5.ResumeLayout(false);
			((ISupportInitialize)this.alarmOptionsTabControl).EndInit();
			this.alarmOptionsTabControl.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		#region Event handlers

		#region Ok / cancel

		/// <summary>
		/// The click handler for the ok button
		/// </summary>
		/// <param name="sender">The button</param>
		/// <param name="e">The event args</param>
		private void OnButtonOkClick(object sender, EventArgs e)
		{
			// The checks run in a fixed order: cameras, notification, workflow, durations. The
			// first one that fails returns and keeps the dialog open; the analog monitor tab has
			// no check in this chain.
			if (!this.alarmOptionsCamerasControl.ValidateSettings())
			{
				return;
			}

			if (!this.notificationControl.ValidateSettings())
			{
				return;
			}

			if (!this.workflowControl.ValidateSettings())
			{
				return;
			}

			if (!this.alarmDurationsControl.ValidateSettings())
			{
				return;
			}

			// Reached only when all four validations pass.
			this.DialogResult = DialogResult.OK;
			this.Close();
		}
		#endregion

		/// <summary>
		/// Validate settings as soon the user switches to another tab
		/// </summary>
		/// <param name="sender">The source of the event</param>
		/// <param name="e">the event</param>
		private void OnActiveTabChanging(object sender, Infragistics.Win.UltraWinTabControl.ActiveTabChangingEventArgs e)
		{
			// activeTab still holds the tab being left, because ActiveTabChanged updates it only
			// after this event. A failed validation cancels the switch. A null activeTab, or a tab
			// with no IOptionsControl child, never blocks it.
			IOptionsControl control = GetOptionsControl(this.activeTab);
			if (control != null)
			{
				e.Cancel = !control.ValidateSettings();
			}
		}

		/// <summary>
		/// Get the children of a tab page that implements the options control interface
		/// </summary>
		/// <param name="tab">The tab</param>
		/// <returns>The options control; null when tab is not handled by a control that implements the options control interface</returns>
		private static IOptionsControl GetOptionsControl(UltraTab tab)
		{
			// Only the direct children of the tab page are searched, and the first IOptionsControl
			// found is returned. On the analog-monitor tab the only direct child is amgPanel, a
			// plain Panel, so this returns null there.
			if (tab != null)
			{
				foreach (Control childControl in tab.TabPage.Controls)
				{
					if (childControl is IOptionsControl)
					{
						return (IOptionsControl)childControl;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Activeate/update the ui of the options control whose tab is selected
		/// </summary>
		/// <param name="sender">The source of the event</param>
		/// <param name="e">The event</param>
		private void OnActiveTabChanged(object sender, Infragistics.Win.UltraWinTabControl.ActiveTabChangedEventArgs e)
		{
			// Stored before UpdateState so that the next ActiveTabChanging validates this tab.
			this.activeTab = e.Tab;
			IOptionsControl control = GetOptionsControl(this.activeTab);
			if (control != null)
			{
				control.UpdateState();
			}
		}

		/// <summary>
		/// Log duration from construction to show to get an indicator of the shown delay
		/// </summary>
		/// <param name="sender">The source of the event</param>
		/// <param name="e">the event</param>
		private void OnAlarmOptionsDlgShown(object sender, EventArgs e)
		{
			this.stopwatch.Stop();
			// Logged at debug level as a rough measure of how long the dialog takes to open.
			Logger.DebugFormat("Duration to show alarm options {0} msec", this.stopwatch.ElapsedMilliseconds);
		}
		#endregion
	}
}
