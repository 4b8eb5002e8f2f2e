namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video
{
    /// <summary>
    /// Marks a content that shows its camera's video transcoded.
    /// </summary>
    public interface ITranscodedVideoCameoContent
    {
    }
}
