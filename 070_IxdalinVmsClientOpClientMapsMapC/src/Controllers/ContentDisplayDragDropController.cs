/*
 * Lets a map or document be shown in a ContentDisplay, either by dropping dragged data onto the
 * display or by choosing a numbered display from a context menu. When forms are added, every
 * ContentDisplay found gets drag-over and drop handlers. Both handlers resolve the dragged data to
 * an IDisplayable by looking up the device and server ids carried in a DeviceDragAndDropFormat.
 * Whether it comes from a drop or a menu choice, placing content wraps the displayable in a cameo
 * displayable proxy, builds cameo content around it and assigns that to the display's
 * CameoContent.
 */
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Controls.Toolkit;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContentContainer;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.OpClient.DragAndDrop.DragAndDropFormats;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using ObjectRepository.Packages.Documents;
using ObjectRepository.Packages.Maps;
using System;
using System.Windows.Forms;
using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.GuiHost;

namespace Ixdalin.Vms.Client.OpClient.Maps.MapControllers.Controllers
{
    internal class ContentDisplayDragDropController : MenuProviderBase
    {
        private readonly IGuiApplication application;
        private readonly ICameoContentFactory cameoContentFactory;
        private readonly IObjectDiscoveryService objectDiscoveryService;
        private readonly IControlMgr controlMgr;
        private readonly ICameoDisplayableProxyFactory cameoDisplayableProxyFactory;

        private ContentDisplayDragDropController(IGuiApplication application, ICameoContentFactory cameoContentFactory, IObjectDiscoveryService objectDiscoveryService, IControlMgr controlMgr,
            ICameoDisplayableProxyFactory cameoDisplayableProxyFactory)
        {
            // Displays exist only after forms are added, so handlers are attached then; they are
            // removed first, so a display already hooked gets them only once.
            application.FormsAdded += Application_FormsAdded;
            
            this.application = application;
            this.cameoContentFactory = cameoContentFactory;
            this.controlMgr = controlMgr;
            this.cameoDisplayableProxyFactory = cameoDisplayableProxyFactory;
            this.objectDiscoveryService = objectDiscoveryService;
        }

        private void Application_FormsAdded(object sender, EventArgs e)
        {
            // Each call scans all ContentDisplay controls the manager knows, including displays
            // from forms that were added earlier.
            var containers = controlMgr.FindControlsByType(typeof (ContentDisplay));
            foreach (var control in containers)
            {
                control.DragDrop -= OnDragDrop;
                control.DragOver -= OnDragOver;
                control.DragDrop += OnDragDrop;
                control.DragOver += OnDragOver;
            }
        }

        private void OnDragOver(object sender, DragEventArgs e)
        {
            OnDragOverImp(sender, e);
        }

        private void OnDragOverImp(object sender, DragEventArgs e)
        {
            // Only drags over a ContentDisplay are handled; for any other sender, Effect is left
            // as it came.
            if (!(sender is ContentDisplay)) return;

            var displayable = CameoDisplayable(e);

            // Copy is offered only when the resolved object is a map or a document; any other
            // resolved object, or null when the data carries no DeviceDragAndDropFormat, gets
            // None.
            e.Effect = displayable is IMap || displayable is DocumentDataObject ? DragDropEffects.Copy : DragDropEffects.None;
        }

        private void OnDragDrop(object sender, DragEventArgs e)
        {
            OnDragDropImp(sender, e);
        }

        private IDisplayable CameoDisplayable(DragEventArgs e)
        {
            // Only data in DeviceDragAndDropFormat is understood, and the device and server ids it
            // carries are looked up through the discovery service; any other payload yields null.
            if (e.Data.GetDataPresent(typeof(DeviceDragAndDropFormat)))
            {
                var deviceDragAndDropFormat = (DeviceDragAndDropFormat)e.Data.GetData(typeof(DeviceDragAndDropFormat));
                {
                    var device = objectDiscoveryService.FindObject<IDisplayable>(deviceDragAndDropFormat.DeviceId, deviceDragAndDropFormat.ServerId);
                    return device;
                }
            }

            return null;
        }

        private void OnDragDropImp(object sender, DragEventArgs e)
        {
            if (!(sender is ContentDisplay)) return;

            var displayable = CameoDisplayable(e);

            // A drop is refused only when nothing could be resolved; otherwise the resolved object
            // replaces the display's current content.
            if (displayable == null)
            {
                e.Effect = DragDropEffects.None;
                return;
            }

            // Content is built in two steps: the proxy factory wraps the displayable, then the
            // cameo content factory builds content around that wrapper; ShowOnMapAndDocumentSpace
            // does the same.
            var cameoContent = cameoContentFactory.CreateCameoContent(cameoDisplayableProxyFactory.CreateCameoDisplayable(displayable));

            var container = sender as ContentDisplay;
            container.CameoContent = cameoContent;
        }

        public override Menu Menu(object tag)
        {
            // Menus are offered only for map or document objects, and null means no menu at all;
            // an empty ContextMenu is returned when no ContentDisplay exists.
            if (tag == null || (!(tag is MapDataObject) && !(tag is DocumentDataObject))) return null;

            var cameoDisplayable = tag as IDisplayable;

            var contextMenu = new ContextMenu();

            var mapControls = controlMgr.FindControlsByType(typeof(ContentDisplay));
            if (mapControls.Length == 0) return contextMenu;

            var menuItem = CreateMenuItem(Resources.IDS_SHOW_IN, -5);
            // Submenus are numbered from 1 in the order the controls are found, so three displays
            // give entries formatted with 1, 2 and 3. The loop-local container is captured, so
            // each entry targets its own display.
            for (var i = 0; i < mapControls.Length; i++)
            {
                var container = (ContentDisplay) mapControls[i];
                var subMenu = CreateMenuItem(
                    string.Format(Resources.IDS_MAP_DISPLAY_NAME, (i + 1)),
                    0,
                    () => ShowOnMapAndDocumentSpace(cameoDisplayable, container));
                menuItem.MenuItems.Add(subMenu);
            }

            contextMenu.MenuItems.Add(menuItem);
           
            return contextMenu;
        }

        private void ShowOnMapAndDocumentSpace(IDisplayable cameoDisplayable, ContentDisplay contentDisplay)
        {
            var cameoContent = cameoContentFactory.CreateCameoContent(cameoDisplayableProxyFactory.CreateCameoDisplayable(cameoDisplayable));

            contentDisplay.CameoContent = cameoContent;
            // Select moves focus to the display that now shows the chosen content.
            contentDisplay.Select();
        }
    }
}
