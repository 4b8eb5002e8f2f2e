/*
 * Hosts the WPF timeline view inside a Windows Forms panel by adding a StyleableElementHost that
 * fills the panel, with the timeline view model as the view's data context. The view starts
 * hidden, and its visibility then follows the panel's Visible state. A right click reported by the
 * view model opens the context menu manager's menu at the mouse position. The view model's time
 * zone is kept equal to the time zone service's selection, and the archive header width is saved
 * and restored through user preferences.
 */
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Ixdalin.Frontend.Framework.Support.Wpf;
using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.Api.Time;
using Ixdalin.Vms.Client.OpClient.Playback.TimelineControl;
using Ixdalin.Vms.Client.OpClient.Infrastructure.ContextMenu;

namespace Ixdalin.Vms.Client.OpClient.Playback.TimelineService.Nvr
{
  /// <summary>
  /// Adapter class to host timeline wpf UI inside windows forms panel.
  /// </summary>
  internal sealed class TimelineAdapterPanel : Panel, IUserPreferences
  {
    private const string ArchiveHeaderWidthKey = "ArchiveHeaderWidth";
    private readonly TimelineViewModel timelineViewModel;
    private readonly IContextMenuProviderMgr contextMenuProviderMgr;
    private readonly ITimeZoneService timeZoneService;

    /// <summary>
    /// Initializes a new instance of the <see cref="TimelineAdapterPanel" /> class.
    /// </summary>
    /// <param name="timelineViewModel">Timeline view model.</param>
    /// <param name="contextMenuProviderMgr">Context menu provider manager.</param>
    /// <param name="timeZoneService">Time zone showing service.</param>
    public TimelineAdapterPanel(TimelineViewModel timelineViewModel, IContextMenuProviderMgr contextMenuProviderMgr, ITimeZoneService timeZoneService)
    {
      this.timelineViewModel = timelineViewModel;
      this.contextMenuProviderMgr = contextMenuProviderMgr;
      this.timeZoneService = timeZoneService;
      // The view is created Hidden, so it only shows once the VisibleChanged handler below sees
      // the panel become visible.
      Controls.Add(new StyleableElementHost
      {
        Dock = DockStyle.Fill,
        Child = new TimelineView
        {
          Visibility = Visibility.Hidden,
          DataContext = timelineViewModel,
        },
      });
      Dock = DockStyle.Fill;
      // Register RMB action.
      timelineViewModel.RightClick += OnRightClick;
      // Applies the current time zone now and follows later changes until the panel is disposed.
      timelineViewModel.ViewTimeZone = timeZoneService.SelectedTimeZone;
      timeZoneService.SelectedTimeZoneChanged += OnSelectedTimeZoneChanged;
      VisibleChanged += (sender, args) =>
      {
        // Looks up the host added above; if it is no longer in Controls, the visibility change is
        // ignored.
        var stylableElementHost = Controls.OfType<StyleableElementHost>().FirstOrDefault();
        if (stylableElementHost != null)
        {
          stylableElementHost.Child.Visibility = Visible ? Visibility.Visible : Visibility.Hidden;
        }
      };
    }

    private void OnRightClick(object sender, System.EventArgs args)
    {
      // Control.MousePosition is in screen coordinates and is read when the handler runs, so the
      // menu opens wherever the pointer is at that moment.
      contextMenuProviderMgr.Trigger(this, Control.MousePosition);
    }

    private void OnSelectedTimeZoneChanged(object sender, TimeZoneChangedEventArgs args)
    {
      timelineViewModel.ViewTimeZone = args.CurrentTimeZone;
    }

    /// <inheritdoc />
    protected override void Dispose(bool disposing)
    {
      // Event handlers are detached only on explicit disposal, so the view model and the time zone
      // service no longer call into a disposed panel.
      if (disposing)
      {
        timelineViewModel.RightClick -= OnRightClick;
        timeZoneService.SelectedTimeZoneChanged -= OnSelectedTimeZoneChanged;
      }

      base.Dispose(disposing);
    }

    /// <inheritdoc />
    public UserPreferences UserPreferences
    {
      get
      {
        var userPreferences = new UserPreferences();
        // Only the archive header width is stored, as a double under ArchiveHeaderWidthKey.
        UserPreferencesExtensions.OfTypeDouble(userPreferences)[ArchiveHeaderWidthKey] = timelineViewModel.ArchiveHeaderWidth;
        return userPreferences;
      }
      // The current width is passed as the second index argument, so a preference set without
      // ArchiveHeaderWidthKey leaves the width as it is.
      set => timelineViewModel.ArchiveHeaderWidth = UserPreferencesExtensions.OfTypeDouble(value)[ArchiveHeaderWidthKey, timelineViewModel.ArchiveHeaderWidth];
    }
  }
}
