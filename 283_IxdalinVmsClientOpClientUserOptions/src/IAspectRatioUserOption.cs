namespace Ixdalin.Vms.Client.OpClient.UserOptions
{
    /// <summary>
    /// The user's aspect ratio of the image panes of a monitor.
    /// </summary>
    public interface IAspectRatioUserOption
    {
        CameoAspectRatioEnum GetCameoAspectRatio(int monitorNumber);
    }
}
