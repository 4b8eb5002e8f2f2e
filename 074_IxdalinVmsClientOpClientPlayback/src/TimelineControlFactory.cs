/*
 * Builds the Windows Forms timeline control, passing the view model, context-menu manager and
 * time-zone service captured at construction to each new TimelineAdapterPanel.
 */
namespace Ixdalin.Vms.Client.OpClient.Playback.TimelineService.Nvr
{
    using Ixdalin.HostApplication.Api;
    using Ixdalin.HostApplication.Api.Time;
    using Ixdalin.Vms.Client.OpClient.Infrastructure.ContextMenu;
    using Ixdalin.Vms.Client.OpClient.Playback.TimelineControl;
    using System.Windows.Forms;

    internal class TimelineControlFactory : IControlFactory
    {
        /// <summary>
        /// Every panel this factory creates gets this same instance, since the field is readonly
        /// and set only once.
        /// </summary>
        private readonly TimelineViewModel timelineViewModel;
        private readonly IContextMenuProviderMgr contextMenuProviderMgr;
        private readonly ITimeZoneService timeZoneService;

        public TimelineControlFactory(
            TimelineViewModel timelineViewModel,
            IContextMenuProviderMgr contextMenuProviderMgr,
            ITimeZoneService timeZoneService)
        {
            this.timelineViewModel = timelineViewModel;
            this.contextMenuProviderMgr = contextMenuProviderMgr;
            this.timeZoneService = timeZoneService;
        }

        public Control Create(object context)
        {
            // The context argument is ignored, so each call returns a new panel with identical
            // dependencies.
            return new TimelineAdapterPanel(this.timelineViewModel, this.contextMenuProviderMgr, this.timeZoneService);
        }
    }
}
