namespace Ixdalin.Vms.Client.OpClient.Ptz.DigitalZoomService
{
    using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;

    /// <summary>The digital zoom of the contents a service works with, and whether it is zoomed in.</summary>
    public interface IDigitalZoomService
    {
        bool WorksWith(ICameoContent content);

        IDigitalZoom DigitalZoom(ICameoContent content);

        bool DigitalZoomActivated(ICameoContent content);

        int DigitalZoomStep(ICameoContent content);
    }
}
