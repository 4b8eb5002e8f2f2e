using Ixdalin.Controls.Toolkit;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Views;
using System.Windows.Forms;
namespace Ixdalin.Vms.Client.ConfigClient.ConfigPermissions.Imp
{
    /// <summary>
    /// Restricts a box of items depending on the permissions
    /// This MenuProvider is for the CreateBoxContextMenu only.
    /// </summary>
    internal class AreaMenuDecorator : MenuProvider, IMenuProviderWrapper
    {
        private readonly AreasEnum defaultArea;
        private readonly IPermissionsService permissionsService;
        /// <summary>
        /// general constructor.
        /// </summary>
        public AreaMenuDecorator(AreasEnum defaultArea, MenuProvider menuProvider, IPermissionsService permissionsService)
        {
            this.defaultArea = defaultArea;
            WrappedMenuProvider = menuProvider;
            this.permissionsService = permissionsService;
        }
        /// <summary>
        /// Call this guy for the menues
        /// </summary>
        /// <param name="tag">Tag of Box</param>
        /// <returns></returns>
        Menu MenuProvider.Menu(object tag)
        {
            AreasEnum containedArea = defaultArea;
            // The full menu is built first and then restricted as a whole, so items are disabled
            // rather than omitted.
            Menu addToTreeMenu = WrappedMenuProvider.Menu(tag);
            //disable menu depending on the permissions
            permissionsService.RestrictMenu(containedArea, addToTreeMenu);

            return addToTreeMenu;
        }
        /// <summary>
        /// WrappedMenuProvider of the decorator
        /// </summary>
        public MenuProvider WrappedMenuProvider { get; }
    }
}
