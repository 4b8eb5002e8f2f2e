namespace Ixdalin.Vms.Client.OpClient.Application.ClientSupport
{

    /// <summary>Whether a user may close the application.</summary>
    public interface IClosingPermissionValidator
    {
        bool HasClosingPermission(string userName);
    }
}
