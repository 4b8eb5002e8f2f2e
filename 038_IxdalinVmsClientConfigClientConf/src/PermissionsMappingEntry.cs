/*
 * Immutable record that links a permission area with the getter that reads its permission and the
 * restrictor applied to controls in that area.
 */
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions;
namespace Ixdalin.Vms.Client.ConfigClient.ConfigPermissions.Imp
{
    internal class PermissionsMappingEntry
    {
        internal AreasEnum Area { get; }
        internal PermissionGetter PermissionGetter { get; }
        internal IControlRestrictor Restrictor { get; }
        internal PermissionsMappingEntry(AreasEnum area, PermissionGetter permissionGetter, IControlRestrictor restrictor)
        {
            Area = area;
            PermissionGetter = permissionGetter;
            Restrictor = restrictor;
        }
    }
}
