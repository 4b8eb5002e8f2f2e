namespace Ixdalin.Vms.Client.OpClient.UserOptions
{
    /// <summary>
    /// The aspect ratio of the cameos (image panes) on a monitor.
    /// </summary>
    public enum CameoAspectRatioEnum
    {
        FourByThree = 0,
        SixteenByNine = 1,
    }
}
