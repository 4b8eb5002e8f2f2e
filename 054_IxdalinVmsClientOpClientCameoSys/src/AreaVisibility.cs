namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video
{
    /// <summary>
    /// None means the additional data area is not shown; the other two values give the
    /// orientation of the visible area.
    /// </summary>
    public enum AreaVisibility
    {
        None,
        RightSide,
        Below,
    }
}
