/*
 * Wraps a MenuProvider2 and applies permission restrictions to each menu it builds. The area comes
 * either from a fixed default or from a caller-supplied RestrictedAreaProvider, and the first
 * constructor emulates such a provider with a lambda that returns the default. When the wrapped
 * provider is area-aware, it receives the same area provider before it builds, so its items and
 * the final restriction agree on the area. The menu is then built from the full tag path and
 * restricted as a whole.
 */
using Ixdalin.Controls.Toolkit;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Views;
using System;
using System.Windows.Forms;
namespace Ixdalin.Vms.Client.ConfigClient.ConfigPermissions.Imp
{
    /// <summary>
    /// Restricts a box of items depending on the permissions
    /// This MenuProvider2 is for the CreateBoxContextMenu only.
    /// </summary>
    internal class AreaMenuDecorator2 : MenuProvider2, IMenuProviderWrapper
    {
        private readonly AreasEnum defaultArea;
        private readonly IPermissionsService permissionsService;
        private readonly MenuProvider2 menuProvider2;
        private readonly RestrictedAreaProvider areaProvider;

        public AreaMenuDecorator2(AreasEnum defaultArea, MenuProvider2 menuProvider, IPermissionsService permissionsService)
        {
            if (menuProvider is null)
            {
                throw new ArgumentNullException(nameof(menuProvider));
            }

            if (permissionsService is null)
            {
                throw new ArgumentNullException(nameof(permissionsService));
            }

            this.defaultArea = defaultArea;
            menuProvider2 = menuProvider;
            this.permissionsService = permissionsService;
            // With a fixed default area, the provider always yields the default area, so only the default area
            // decides restrictions.
            areaProvider = (object _) => defaultArea;
        }

        /// <summary>
        /// Leaves defaultArea at its type's default value; that value is used only when the wrapped
        /// provider is not area-aware.
        /// </summary>
        public AreaMenuDecorator2(RestrictedAreaProvider areaProvider, MenuProvider2 menuProvider, IPermissionsService permissionsService)
        {
            if (areaProvider is null)
            {
                throw new ArgumentNullException(nameof(areaProvider));
            }

            if (menuProvider is null)
            {
                throw new ArgumentNullException(nameof(menuProvider));
            }

            if (permissionsService is null)
            {
                throw new ArgumentNullException(nameof(permissionsService));
            }

            this.areaProvider = areaProvider;
            menuProvider2 = menuProvider;
            this.permissionsService = permissionsService;
        }
        /// <summary>
        /// A single tag is treated as a path of length one, so both entry points share the logic
        /// below.
        /// </summary>
        Menu MenuProvider.Menu(object tag)
        {
            return Menu(new object[] { tag });
        }
        /// <summary>
        /// Call this guy for the menues
        /// </summary>
        /// <param name="tagPath">tagPath[tagPath.Length - 1] is the selected item</param>
        /// <returns></returns>
        public Menu Menu(object[] tagPath)
        {
            if (tagPath == null || tagPath.Length == 0)
            {
                return null;
            }
            // Only the last element decides the area; e.g. for {root, folder, wrapper around a
            // camera} the area provider sees the camera object, not the wrapper.
            var tag = tagPath[tagPath.Length - 1];
            if (tag is Utilities.IWrapperObject wrapperObject)
            {
                tag = wrapperObject.WrappedObject;
            }

            AreasEnum containedArea = defaultArea;
            if (WrappedMenuProvider is IAreaRestrictedMenuProvider restrictedMenuProvider)
            {
                var substitutiveAreaProvider = areaProvider ?? new RestrictedAreaProvider((object _) => AreasEnum.NONE);
                restrictedMenuProvider.SetAreaProvider(substitutiveAreaProvider);

                //create menu with permission restrictions
                containedArea = substitutiveAreaProvider(tag);
            }
            // The original path, including ancestors and any wrapper, goes to the wrapped
            // provider, while the area was derived from the unwrapped last element.
            Menu addToTreeMenu = menuProvider2.Menu(tagPath);
            permissionsService.RestrictMenu(containedArea, addToTreeMenu);

            return addToTreeMenu;
        }
        /// <summary>
        /// WrappedMenuProvider of the decorator
        /// </summary>
        public MenuProvider WrappedMenuProvider => menuProvider2;
    }
}
