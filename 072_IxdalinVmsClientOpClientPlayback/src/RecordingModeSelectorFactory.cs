/*
 * Tool control factory that builds each RecordingModeSelector over the one view model it holds, so
 * all created selectors share one selected mode; the requested name is ignored.
 */
using System.Windows.Forms;
using Ixdalin.HostApplication.GuiHost.Tools;

namespace Ixdalin.Vms.Client.OpClient.Playback.PlaybackTools
{
    internal class RecordingModeSelectorFactory : IToolControlFactory
    {
        private readonly TimelineGotoRecordingViewModel viewModel;

        public RecordingModeSelectorFactory(TimelineGotoRecordingViewModel viewModel)
        {
            this.viewModel = viewModel;
        }

        public string Name
        {
            get { return typeof(RecordingModeSelector).Name; }
        }

        public Control MakeControl(string name)
        {
            return new RecordingModeSelector(viewModel);
        }
    }

}
