/*
 * Builds a tab strip with one tab per recording schedule, each holding a RecordingSettingCtlr
 * filled with the encoder's stream choices and the given qualities. Each tab's Tag keeps its
 * ScheduleData, and the schedule's OrderBy number links tabs to callers. SetData and
 * ChangeRecording pass each call on to every settings control. GetSelectedSchedule and
 * SetSelectedSchedule convert between the selected tab and that OrderBy number.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model;
using ObjectRepository.Packages.RecordingSettings;
using System.ComponentModel;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Config.DeviceFactory;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi;

namespace Ixdalin.Vms.Config.Controls
{
  internal class RecordingScheduleTabsCtlr : UserControl
  {
    #region Private Fields
    /// <summary>
    /// Settings controls in the order their tabs were added, so the public methods can reach all of
    /// them.
    /// </summary>
    private readonly List<RecordingSettingCtlr> settingControls = new List<RecordingSettingCtlr>();
    private readonly EncoderType encoderType;

    #endregion

    #region Contructor

    internal RecordingScheduleTabsCtlr(
      EncoderType encoderType,
      IEnumerable<ScheduleData> schedules,
      IEnumerable<QualityData> qualities,
      IRecordingSettingChanged changesController)
    {
      this.encoderType = encoderType;
      // ultraTabControl1 is created here, so InitTabs must run afterwards.
      InitializeComponent();

      InitTabs(schedules, qualities, changesController);
    }

    private void InitTabs(IEnumerable<ScheduleData> schedules, IEnumerable<QualityData> qualities, IRecordingSettingChanged changesController)
    {
      foreach (ScheduleData schedule in schedules)
      {
        // Tag keeps the schedule so the selection methods can read its OrderBy later.
        var tab = new Infragistics.Win.UltraWinTabControl.UltraTab { Visible = true, Text = schedule.DisplayName, Tag = schedule, Appearance = {Image = GetRecordingBitmap(schedule)} };
        ultraTabControl1.Tabs.Add(tab);

        var control = new RecordingSettingCtlr(encoderType, schedule.OrderBy, GetStreamList(false), GetStreamList(false), qualities, changesController);
        settingControls.Add(control);
        AddControl(tab, control);
      }
    }

    private static void AddControl(Infragistics.Win.UltraWinTabControl.UltraTab tabPage, UserControl control)
    {
      // Clearing first leaves the page with just this control, docked to fill it.
      tabPage.TabPage.Controls.Clear();
      control.Dock = DockStyle.Fill;
      tabPage.TabPage.Controls.Add(control);
    }

    private System.Drawing.Bitmap GetRecordingBitmap(ScheduleData schedule)
    {
      // A schedule with time intervals gets a numbered image: OrderBy 0 gives
      // "RecordingSettings01_24" and OrderBy 9 gives "RecordingSettings10_24". Other schedules use
      // the generic icon.
      if (schedule.HasTimeIntervals)
        return (System.Drawing.Bitmap) (Resource.ResourceManager.GetObject(string.Format("RecordingSettings{0:00}_24", schedule.OrderBy + 1), Resource.Culture));

      return Resource.RecordingSettings_24_i;
    }

    /// <summary>
    /// Builds a new list on each call, wrapping each RecordingStreamEnum the encoder type reports
    /// in a StreamValue.
    /// </summary>
    private List<StreamValue> GetStreamList(bool includesOff)
    {
      var streams = new List<StreamValue>();

      foreach( RecordingStreamEnum item in encoderType.GetStreamList ( includesOff ) )
        streams.Add(new StreamValue(item));

      return streams;
    }

    #endregion

    #region Public Methods

    public void SetData(IScheduledSettingData data)
    {
      foreach (var control in settingControls)
        control.SetData(data);
    }

    public void ChangeRecording(int scheduleNum, bool recording)
    {
      foreach (var control in settingControls)
        control.ChangeRecording(scheduleNum, recording);
    }

    public int GetSelectedSchedule()
    {
      foreach (var tab in ultraTabControl1.Tabs)
      {
        // Returns the OrderBy of the first selected tab.
        if (tab.Selected)
          return ((ScheduleData)tab.Tag).OrderBy;
      }
      // Also returned when no tab is selected, so it can't be told apart from schedule 0.
      return 0;
    }

    public void SetSelectedSchedule(int scheduleNum)
    {
      foreach (var tab in ultraTabControl1.Tabs)
      {
        // If no tab has this OrderBy, the selection stays as it was.
        if (((ScheduleData)tab.Tag).OrderBy == scheduleNum)
        {
          tab.Selected = true;
          tab.Active = true;
          break;
        }
      }
    }

    #endregion

    #region Disposable

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #endregion

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RecordingScheduleTabsCtlr));
      this.ultraTabControl1 = new Infragistics.Win.UltraWinTabControl.UltraTabControl();
      this.ultraTabSharedControlsPage1 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
      ((System.ComponentModel.ISupportInitialize)(this.ultraTabControl1)).BeginInit();
      this.ultraTabControl1.SuspendLayout();
      this.SuspendLayout();
      // 
      // ultraTabControl1
      // 
      this.ultraTabControl1.Controls.Add(this.ultraTabSharedControlsPage1);
      resources.ApplyResources(this.ultraTabControl1, "ultraTabControl1");
      this.ultraTabControl1.MinTabWidth = 100;
      this.ultraTabControl1.Name = "ultraTabControl1";
      this.ultraTabControl1.SharedControlsPage = this.ultraTabSharedControlsPage1;
      // 
      // ultraTabSharedControlsPage1
      // 
      resources.ApplyResources(this.ultraTabSharedControlsPage1, "ultraTabSharedControlsPage1");
      this.ultraTabSharedControlsPage1.Name = "ultraTabSharedControlsPage1";
      // 
      // RecordingScheduleTabsCtlr
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.ultraTabControl1);
      this.Name = "RecordingScheduleTabsCtlr";
      ((System.ComponentModel.ISupportInitialize)(this.ultraTabControl1)).EndInit();
      this.ultraTabControl1.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    private System.ComponentModel.IContainer components;
    private Infragistics.Win.UltraWinTabControl.UltraTabControl ultraTabControl1;
    private Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage ultraTabSharedControlsPage1;


    #endregion


  }
}
