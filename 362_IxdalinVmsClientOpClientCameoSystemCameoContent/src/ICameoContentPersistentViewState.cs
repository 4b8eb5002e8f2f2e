namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent
{
    /// <summary>
    /// A content whose view (e.g. a map's centre and zoom) is saved with the pane and restored when the pane shows it again.
    /// </summary>
    public interface ICameoContentPersistentViewState
    {
        CameoViewState CameoViewState { get; set; }
    }
}
