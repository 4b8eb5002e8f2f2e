/*
 * Wraps another grid context-menu builder and narrows its menu by permission: the wrapped builder
 * always builds the menu first, then the permissions service restricts it for the fixed area, but
 * only when that area is restricted and the cell under the pointer cannot be edited anyway.
 */
using Ixdalin.Controls.Toolkit;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using System;
using System.Windows.Forms;
namespace Ixdalin.Vms.Client.ConfigClient.ConfigPermissions.Imp
{
    internal class AreaGridMenuDecorator : IGridContextMenuBuilder
    {
        private readonly AreasEnum area;
        private readonly IGridContextMenuBuilder decorated;
        private readonly IPermissionsService permissionsService;
        public AreaGridMenuDecorator(AreasEnum area, IGridContextMenuBuilder decorated, IPermissionsService permissionsService)
        {
            this.area = area;
            this.decorated = decorated;
            this.permissionsService = permissionsService;
        }
        ContextMenu IGridContextMenuBuilder.BuildGridContextMenu(GridContext context)
        {
            if (context is null)
            {
                throw new ArgumentNullException(nameof(context));
            }
            ContextMenu menu = decorated.BuildGridContextMenu(context);
            // An editable column in an updatable grid keeps the full menu even in a restricted
            // area; a missing column, a disabled or no-edit column, or a grid with updates
            // switched off leads to restriction.
            if (permissionsService.IsRestricted(area))
            {
                if (context.Column is null ||
                    context.Column.CellActivation == Activation.Disabled ||
                    context.Column.CellActivation == Activation.NoEdit ||
                    context.Grid.DisplayLayout.Override.AllowUpdate == DefaultableBoolean.False)
                {
                    permissionsService.RestrictMenu(area, menu);
                }
            }
            return menu;
        }
    }
}
