using System.Windows.Controls;
using System.Windows.Input;

namespace Ixdalin.Vms.Client.OpClient.Playback.TimelineControl
{
    /// <summary>
    /// The WPF timeline; its data context is the <see cref="TimelineViewModel"/>. A right click is handed to the view model.
    /// </summary>
    public class TimelineView : UserControl
    {
        protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonUp(e);
            (this.DataContext as TimelineViewModel)?.OnRightClick();
        }
    }
}
