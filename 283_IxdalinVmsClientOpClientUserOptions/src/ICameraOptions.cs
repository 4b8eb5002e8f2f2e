namespace Ixdalin.Vms.Client.OpClient.UserOptions
{
    /// <summary>
    /// The operator's options for showing cameras (handed to the panes' stream menu); no member of it is read
    /// anywhere yet.
    /// </summary>
    public interface ICameraOptions
    {
    }
}
