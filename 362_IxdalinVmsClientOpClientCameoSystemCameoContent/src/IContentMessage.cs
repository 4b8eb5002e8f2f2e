namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent
{
    /// <summary>A content that can have a message shown over its pane (e.g. while its stream is not available).</summary>
    public interface IContentMessage
    {
    }
}
