namespace Ixdalin.Vms.Client.OpClient.ImageService
{
    /// <summary>Keeps the image providers of the panes' contents.</summary>
    public interface IImageProviderMgr
    {
    }
}
