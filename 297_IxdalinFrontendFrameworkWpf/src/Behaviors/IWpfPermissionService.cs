namespace Ixdalin.Frontend.Framework.Wpf.Behaviors
{
    /// <summary>
    /// Gap fill: the permission check WPF views consult for the permission area a control is bound
    /// to (the area is given by name; an empty name means unrestricted).
    /// </summary>
    public interface IWpfPermissionService
    {
        bool HasPermission(string area);
    }
}
