/*
 * Connects the selected map view with the map overview control so the overview shows the currently
 * selected map. Each time the host adds forms, it searches the host's controls for the overview
 * control and, once found, listens for changes of the selected map content. On each change the
 * previous map content loses its PreviewWindow and the new one receives the overview control.
 */
using System;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;

namespace Ixdalin.Vms.Client.OpClient.Maps.MapControllers.Controllers
{
    internal class MapOverviewController
    {
        private readonly SelectedMapCameoContentService selectedMapcameoContentService;
        private MapOverviewControl mapOverviewControl;
        private IMapCameoContent currentMapCameoContent;

        /// <summary>
        /// Stores the service and subscribes to FormsAdded. No selection handling starts until an
        /// overview control is found.
        /// </summary>
        private MapOverviewController(IGuiApplication application, SelectedMapCameoContentService selectedMapcameoContentService)
        {
            this.selectedMapcameoContentService = selectedMapcameoContentService;
            application.FormsAdded += Application_FormsAdded;
        }

        private void Application_FormsAdded(object sender, EventArgs e)
        {
            mapOverviewControl = FindOverviewControl();
            if (mapOverviewControl == null)
            {
                return;
            }
            // Removing the handler before adding it keeps a single subscription when FormsAdded
            // fires several times after the control is found.
            selectedMapcameoContentService.SelectedMapCameoContentChanged -= Instance_SelectedMapCameoContentChanged;
            selectedMapcameoContentService.SelectedMapCameoContentChanged += Instance_SelectedMapCameoContentChanged;
        }

        /// <summary>
        /// Returns the first MapOverviewControl in the host's control list, or null if there is
        /// none.
        /// </summary>
        private static MapOverviewControl FindOverviewControl()
        {
            foreach (var control in GuiHost.ControlMgr.Controls)
            {
                if (control is MapOverviewControl)
                {
                    return (MapOverviewControl)control;
                }
            }

            return null;
        }

        private void SelectMap(IMapCameoContent newMapCameoContent)
        {
            if (newMapCameoContent == null)
            {
                return;
            }
            currentMapCameoContent = newMapCameoContent;
            currentMapCameoContent.PreviewWindow = mapOverviewControl;
        }

        private void DeSelectMap()
        {
            if (currentMapCameoContent == null)
            {
                return;
            }
            currentMapCameoContent.PreviewWindow = null;
            currentMapCameoContent = null;
        }
        /// <summary>
        /// Deselecting runs first, so the old content's PreviewWindow is cleared even when the new
        /// content is null.
        /// </summary>
        private void Instance_SelectedMapCameoContentChanged(IMapCameoContent newMapCameoContent, IMapCameoContent oldMapCameoContent)
        {
            DeSelectMap();
            SelectMap(newMapCameoContent);
        }
    }
}
