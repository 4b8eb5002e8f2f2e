namespace Ixdalin.Vms.Client.OpClient.ImageService
{
    /// <summary>
    /// Makes the image provider (saving and printing a pane's picture) of a video content; the contents get it on
    /// creation. No file calls a member of it.
    /// </summary>
    public interface ICameoContentImageProviderFactory
    {
    }
}
