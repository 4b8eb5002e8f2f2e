using System;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;

namespace Ixdalin.Vms.Client.OpClient.RefImage.Command.Environment
{
    /// <summary>The selected pane, and when its content changes.</summary>
    public interface ISelectedCameoService
    {
        ICameo SelectedCameo { get; }

        event EventHandler<EventArgs> SelectedCameoContentChanged;
    }
}
