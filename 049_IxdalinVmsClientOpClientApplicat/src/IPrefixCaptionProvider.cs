namespace Ixdalin.Vms.Client.OpClient.Application.ClientSupport
{

    /// <summary>The prefix put before an object's display name (e.g. its server's mapping).</summary>
    public interface IPrefixCaptionProvider
    {
        string Prefix(object testObject);
    }
}
