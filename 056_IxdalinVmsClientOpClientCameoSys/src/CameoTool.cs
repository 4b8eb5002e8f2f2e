using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;

namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoSpace
{
    /// <summary>A tool of a pane: its state as the controllers set it; a click is reported with the pane.</summary>
    internal class CameoTool : ICameoTool
    {
        private readonly ICameo cameo;

        public CameoTool(ICameo cameo)
        {
            this.cameo = cameo;
        }

        public CameoToolState State { get; set; } = CameoToolState.Stopped;

        public bool IsVisible => true;

        public event CameoToolClickHandler Click;

        public void OnClick()
        {
            Click?.Invoke(cameo);
        }
    }
}
