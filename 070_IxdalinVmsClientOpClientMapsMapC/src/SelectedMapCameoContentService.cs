/*
 * Tracks which map cameo content is selected and raises SelectedMapCameoContentChanged with the
 * new and old values, plus MapCameoContentClosed when map content leaves a display. It hooks into
 * CameoService and every ContentDisplay only once the application has started. From then on the
 * selection follows cameo selection, new content placed in a display, and left mouse presses on a
 * display or on a map. All these paths funnel through SelectMap.
 */
using System;
using System.Windows.Forms;
using Ixdalin.Controls.Toolkit;
using Ixdalin.HostApplication.ApiHost;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContentContainer;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Frontend.OpClient.Communication;

namespace Ixdalin.Vms.Client.OpClient.Maps.MapControllers
{
    internal class SelectedMapCameoContentService
    {
        public delegate void SelectedMapCameoContentChangedDelegate(IMapCameoContent newMapCameoContent, IMapCameoContent oldMapCameoContent);

        public delegate void MapCameoContentClosedDelegate(IMapCameoContent closedMapCameoContent);

        private readonly IMultisiteConnectionMonitor connectionMonitor;
        private bool mapConversionMessageShown;
        private IMapCameoContent selectedMapCameoContent;

        public SelectedMapCameoContentService(IApplication application, IMultisiteConnectionMonitor connectionMonitor)
        {
            this.connectionMonitor = connectionMonitor;
            
            // Started handles the CameoService and display wiring, while connection changes are
            // followed from construction on.
            application.Started += OnApplicationStarted;
            this.connectionMonitor.AnyServerConnectionStateChanged += OnServerConnectionStateChanged;
        }

        private void OnApplicationStarted(object sender, EventArgs args)
        {
            CameoService.CameoContentChanged += CameoService_CameoContentChanged;
            CameoService.SelectedCameoContentChanged += CameoService_SelectedCameoContentChanged;

            // A map that is already selected when the application starts is adopted without
            // waiting for a change event.
            if (CameoService.SelectedCameo?.Content is IMapCameoContent) 
                SelectMap(CameoService.SelectedCameo.Content as IMapCameoContent);

            var containers = GuiHost.ControlMgr.FindControlsByType(typeof(ContentDisplay));
            foreach (var control in containers)
            {
                var container = (ContentDisplay)control;
                container.NewCameoContent += container_NewCameoContent;
                container.MouseDown += container_MouseDown;
            }

            ShowMapConversionMessage();
        }

        private void OnServerConnectionStateChanged(object sender, ServerConnectionStateChangedEventArgs e)
        {
            // The message check runs when a server moves out of the Unknown state.
            if (e.OldState == ServerConnectionState.Unknown)
                ShowMapConversionMessage();

            // The handler unsubscribes itself once the flag is set, so later connection changes
            // are no longer watched.
            if (mapConversionMessageShown)
                connectionMonitor.AnyServerConnectionStateChanged -= OnServerConnectionStateChanged;
        }

        private void ShowMapConversionMessage()
        {
            if (GuiHost.InvokeRequired)
            {
                // Invoke runs this method synchronously on the GUI thread, so the flag is only
                // checked there.
                GuiHost.Invoke(new Action(ShowMapConversionMessage), null);
                return;
            }

            if (mapConversionMessageShown) 
                return;
        }

        private void SelectMap(IMapCameoContent newMap)
        {
            var oldMap = selectedMapCameoContent;

            // The field is updated before the event fires, so handlers that read
            // SelectedMapCameoContent see the new map. No equality check is made here, so callers
            // that must avoid repeat events compare first.
            selectedMapCameoContent = newMap;

            if (SelectedMapCameoContentChanged != null)
                SelectedMapCameoContentChanged(newMap, oldMap);
        }

        public IMapCameoContent SelectedMapCameoContent => selectedMapCameoContent;

        public event SelectedMapCameoContentChangedDelegate SelectedMapCameoContentChanged;

        public event MapCameoContentClosedDelegate MapCameoContentClosed;

        #region Event handlers

        #region CameoService

        private void CameoService_CameoContentChanged(ICameo cameo, ICameoContent oldContent)
        {
            var oldMapContent = oldContent as IMapCameoContent;
            if (oldMapContent == null) return; // Map is not the old content of the display window

            if (MapCameoContentClosed != null)
                MapCameoContentClosed(oldMapContent);
            // Unhooks the mouse handler that was attached when this content was selected.
            oldMapContent.MouseDown -= mapCameoContent_MouseDown;

            // Only a closed map that was the selected one clears the selection; closing any other
            // map leaves it untouched.
            if (oldMapContent == selectedMapCameoContent)
                SelectMap(null);
        }

        private void CameoService_SelectedCameoContentChanged(ICameo cameo, ICameoContent oldContent)
        {
            var mapContent = cameo.Content as IMapCameoContent;
            if (mapContent == null) return;

            mapContent.MouseDown += mapCameoContent_MouseDown;

            SelectMap(mapContent);
        }

        #endregion CameoService

        #region ContentDisplay

        private void container_NewCameoContent(ContentDisplay container, ICameoContent newCameoContent, ICameoContent oldCameoContent)
        {
            // Replacing map content with anything raises MapCameoContentClosed for the old map.
            if (oldCameoContent is IMapCameoContent && MapCameoContentClosed != null)
                MapCameoContentClosed((IMapCameoContent) oldCameoContent);

            // Example: a display showing the selected map M receives camera content, so
            // MapCameoContentClosed(M) fires and then SelectMap(null) raises a change from M to
            // null.
            if (newCameoContent is IMapCameoContent)
                SelectMap((IMapCameoContent) newCameoContent);
            else if (oldCameoContent == selectedMapCameoContent) SelectMap(null);
        }

        private void container_MouseDown(object sender, MouseEventArgs e)
        {
            // Only a left press selects; other buttons leave the selection as it is.
            if (e.Button != MouseButtons.Left) return;
            var cameoContent = ((ContentDisplay) sender).CameoContent;
            if (cameoContent is IMapCameoContent && cameoContent != selectedMapCameoContent)
            {
                SelectMap((IMapCameoContent) cameoContent);
            }
        }

        #endregion ContentDisplay

        private void mapCameoContent_MouseDown(object sender, MouseEventArgs e)
        {
            var mapCameoContent = sender as IMapCameoContent;
            // Senders that are not map content are ignored.
            if (mapCameoContent == null) return;

            if (mapCameoContent != selectedMapCameoContent)
            {
                SelectMap(mapCameoContent);
            }
        }

        #endregion Event handlers
    }
}
