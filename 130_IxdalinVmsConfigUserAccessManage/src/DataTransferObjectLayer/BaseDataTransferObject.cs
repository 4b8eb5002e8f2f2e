namespace Ixdalin.Vms.Config.UserAccessManagement.DataTransferObjectLayer
{
    /// <summary>Base of the objects the permission models edit.</summary>
    internal abstract class BaseDataTransferObject
    {
    }
}
