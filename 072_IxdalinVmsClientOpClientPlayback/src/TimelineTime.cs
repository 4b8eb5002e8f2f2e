/*
 * Date-time editor that shows the media player's playback position in the time zone chosen by the
 * time zone service and lets the user type a new time. It keeps the position in UTC in one field.
 * The display is refreshed when the player reports a new time or the zone changes, and the
 * editor's value is converted back to UTC whenever it changes. Focusing the editor pauses the
 * player, and Backspace is reworked to skip over the mask's separator characters.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Ixdalin.Cctv.VideoApi.Streaming;
using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.Api.Time;
using Infragistics.Win.UltraWinMaskedEdit;
using Infragistics.Win.UltraWinEditors;

namespace Ixdalin.Vms.Client.OpClient.Playback.PlaybackTools
{
  public class TimelineTime : UltraDateTimeEditor, IToolContext
  {
    private readonly IMediaPlayer mediaPlayer;
    private readonly ITimeZoneService timeZoneService;
    private Control context;
    /// <summary>
    /// Tick zero in UTC equals DateTime.MinValue, which RefreshTimeInControl treats as no position
    /// yet, so the display is left alone.
    /// </summary>
    private DateTime currentTimeUtc = new DateTime(0, DateTimeKind.Utc);

    public TimelineTime(IMediaPlayer mediaPlayer, ITimeZoneService timeZoneService)
    {
      this.mediaPlayer = mediaPlayer;
      this.timeZoneService = timeZoneService;
      InitializeComponent();
      mediaPlayer.PlaybackTimeChanged += Timeline_TimeChangedEvent;
      CurrentPositionUtc = mediaPlayer.CurrentPositionUtc;
      this.timeZoneService.SelectedTimeZoneChanged += OnSelectedTimeZoneChanged;
      HostApplication.GuiHost.GuiHost.Application.Appearance.Changed += ApplyAppearance;
    }

    private void ApplyAppearance(HostApplication.Api.Appearance appearance)
    {
      appearance.ApplyTo(this);
    }

    private void Timeline_TimeChangedEvent(object sender, TimeChangedEventArgs e)
    {
      CurrentPositionUtc = e.CurrentTimeUtc;
    }

    public DateTime CurrentPositionUtc
    {
      get
      {
        return currentTimeUtc;
      }
      set
      {
        // An unchanged value returns early, so repeated player reports do not rewrite the editor.
        if (currentTimeUtc == value)
        {
          return;
        }
        currentTimeUtc = value;
        RefreshTimeInControl();
      }
    }

    private void InitializeComponent()
    {
      ((ISupportInitialize)(this)).BeginInit();
      this.SuspendLayout();
      // 
      // timelineTime
      // 
      this.AutoFillDate = AutoFillDate.MonthAndYear;
      this.AutoFillTime = AutoFillTime.CurrentTime;
      this.DateTime = new DateTime(2017, 10, 25, 0, 0, 0, 0);
      this.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Never;
      this.MaskInput = "{date} {longtime}";
      this.MinDate = new DateTime(1953, 1, 1, 0, 0, 0, 0);
      this.Size = new System.Drawing.Size(200, 21);
      this.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.OnMouseEnter;
      this.Value = new DateTime(2017, 10, 25, 0, 0, 0, 0);
      ((ISupportInitialize)(this)).EndInit();
      this.ResumeLayout(false);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        timeZoneService.SelectedTimeZoneChanged -= OnSelectedTimeZoneChanged;
        HostApplication.GuiHost.GuiHost.Application.Appearance.Changed -= ApplyAppearance;
      }
      base.Dispose(disposing);  
    }

    private void OnSelectedTimeZoneChanged(object sender, EventArgs e)
    {
      RefreshTimeInControl();
    }

    protected override void OnGotFocus(EventArgs e)
    {
      base.OnGotFocus(e);
      mediaPlayer.Pause();
    }

    protected override void OnValueChanged(EventArgs eventargs)
    {
      base.OnValueChanged(eventargs);
      // Writes the field directly rather than through CurrentPositionUtc, so the edited value is
      // not pushed back into the control.
      currentTimeUtc = TimeZoneUtil.SafeConvertTimeToUtc(DateTime, timeZoneService.SelectedTimeZone);
    }

    protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs args)
    {
      base.OnPreviewKeyDown(args);

      if (args.KeyCode != Keys.Back)
      {
        return;
      }

      if (this.SelectionLength == 0)
      {
        // After pressing Back, the character Back is deleted (default behavior) and every character until the first digit going from right to left.
        // Reverse the algorithm.
        var indexOfPreviousDigit = GetIndexOfPreviousDigit();
        // With no digit or AM/PM letter before the cursor, only the default Backspace handling
        // applies and no extra delete is done.
        if (indexOfPreviousDigit < 0)
        {
          return;
        }

        // When separators lie between the cursor and that character, the cursor moves just past
        // it; otherwise it moves onto it. For example, with the cursor at 6 and the last digit at
        // 4, the cursor goes to 5.
        if (this.SelectionStart - indexOfPreviousDigit > 1)
        {
          this.SelectionStart = indexOfPreviousDigit + 1;  // Need to set the cursor back, else following Back events after ':' character will open the DateTime picker.
        }
        else
        {
          this.SelectionStart = indexOfPreviousDigit;
        }
      }

      (this.Editor as Infragistics.Win.EditorWithMask)?.Delete();

      // Repaints at once so the masked text shows the deletion.
      this.Invalidate();
      Refresh();
    }

    private int GetIndexOfPreviousDigit()
    {
      // Searches only the text left of the cursor, counts AM/PM letters as well as digits, and
      // returns -1 when none is found.
      return Editor.CurrentEditText.Substring(0, this.SelectionStart).LastIndexOfAny("0123456789AMamPMpm".ToCharArray());
    }

    internal IMediaPlayer MediaPlayer => mediaPlayer;

    internal Control Context => context;

    public void SetContext(Control context)
    {
      this.context = context;
    }

    private void RefreshTimeInControl()
    {
      if (currentTimeUtc == DateTime.MinValue)
      {
        return;
      }
      // Converts the stored UTC time into the selected zone for display.
      Value = TimeZoneInfo.ConvertTimeFromUtc(currentTimeUtc, timeZoneService.SelectedTimeZone);
    }
  }
}
