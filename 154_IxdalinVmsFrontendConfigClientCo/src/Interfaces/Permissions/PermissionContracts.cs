using System;
using System.Windows.Forms;
using Ixdalin.Controls.Toolkit;

namespace Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions
{
    /// <summary>
    /// Gap fill: decides whether the current user may change an area and restricts menus of
    /// restricted areas (the members the config client parts call).
    /// </summary>
    public interface IPermissionsService
    {
        /// <summary>True when the current user may not change the area.</summary>
        bool IsRestricted(AreasEnum area);

        /// <summary>Disables the items of the menu when the area is restricted (items that carry their
        /// own area are decided by that area).</summary>
        void RestrictMenu(AreasEnum area, Menu menu);

        /// <summary>A menu provider whose menus are restricted by the area.</summary>
        MenuProvider Decorate(AreasEnum area, MenuProvider menuProvider);

        /// <summary>A path menu provider whose menus are restricted by the area.</summary>
        MenuProvider2 Decorate(AreasEnum area, MenuProvider2 menuProvider);

        /// <summary>A grid context menu builder whose menus are restricted by the area.</summary>
        IGridContextMenuBuilder Decorate(AreasEnum area, IGridContextMenuBuilder builder);
    }

    /// <summary>
    /// Gap fill: keeps the area each control belongs to; a control without an own area belongs to
    /// the area of its nearest registered parent.
    /// </summary>
    public interface IAreaService
    {
        void SetArea(Control control, AreasEnum area);

        AreasEnum GetArea(Control c);

        /// <summary>Raised for each control of a tracked form (and for a re-registered control's
        /// subtree), so listeners can apply the control's area.</summary>
        event EventHandler<ControlEventArgs> ControlsAdded;
    }

    /// <summary>
    /// Gap fill: a control or menu item that carries its own area.
    /// </summary>
    public interface IAreaRestrictedControl
    {
        AreasEnum Area { get; }
    }

    /// <summary>
    /// Gap fill: applies the restriction of a restricted area to one control.
    /// </summary>
    public interface IControlRestrictor
    {
        void Restrict(Control control);
    }

    /// <summary>
    /// Gap fill: a menu provider that asks an area provider for the area of each item it builds
    /// a menu for.
    /// </summary>
    public interface IAreaRestrictedMenuProvider
    {
        void SetAreaProvider(RestrictedAreaProvider areaProvider);
    }

    /// <summary>Gives the area of an item (a tree or list tag).</summary>
    public delegate AreasEnum RestrictedAreaProvider(object tag);

    /// <summary>Tells whether the current user holds the permission an area needs.</summary>
    public delegate bool PermissionGetter();
}
