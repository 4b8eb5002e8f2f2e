/*
 * A content display that reports, through State and OnStateChanged, whether map content should be
 * offered. It is visible when at least one server it evaluates holds a map or a document. At
 * application start it chooses a mode: with multisite enabled it evaluates all servers with
 * available configuration and then follows any server's connection changes, otherwise it follows
 * only the main server. Connection callbacks that arrive off the UI thread are re-posted to it
 * before State is changed. On stop, the handler for the chosen mode is detached.
 */
using System;
using System.Linq;
using Ixdalin.HostApplication.Api.Support;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContentContainer;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using log4net;
using Ixdalin.HostApplication.ApiHost;
using ObjectRepository;

namespace Ixdalin.Vms.Client.OpClient.Maps.MapControllers
{
    internal class OptionalMapContentDisplay : ContentDisplay, IOptionalVisibility
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(OptionalMapContentDisplay));
        private readonly ICentralServerManager centralServerManager;
        private readonly IMultisiteStatusProvider multisiteStatusProvider;
        private bool isVisible;

        public bool State
        {
            get => isVisible;
            private set
            {
                // The event is raised on every assignment, even when the value is unchanged.
                isVisible = value;

                OnStateChanged?.Invoke(this, new VisibilityStateChangedEventArgs
                {
                    Visible = isVisible
                });
            }
        }

        public event VisibilityStateChangedHandler OnStateChanged;

        public OptionalMapContentDisplay(ICentralServerManager centralServerManager, IMultisiteStatusProvider multisiteStatusProvider)
        {
            this.centralServerManager = centralServerManager;
            this.multisiteStatusProvider = multisiteStatusProvider;

            // Both lifecycle handlers detach themselves on their first call, so start-up and
            // shutdown work runs once per instance.
            GuiHost.Application.Starting += ApplicationStarting;
            GuiHost.Application.Stopping += ApplicationStopping;
        }

        private void ApplicationStopping(object sender, ApplicationStopEventArgs e)
        {
            GuiHost.Application.Stopping -= ApplicationStopping;
            // Detaches whichever handler ApplicationStarting attached, chosen by the same
            // multisite check.
            if (multisiteStatusProvider.IsMultisiteEnabled)
            {
                centralServerManager.AnyServerConnectionStateChanged -= OnAnyServerConnectionStateChanged;
                return;
            }

            centralServerManager.MainServer.ServerStateChanged -= OnMainServerStateChanged;
        }

        private void ApplicationStarting(object sender, EventArgs e)
        {
            GuiHost.Application.Starting -= ApplicationStarting;

            if (multisiteStatusProvider.IsMultisiteEnabled)
            {
                // Show map if at least one server is connected
                State = centralServerManager.AllServersWithAvailableConfig.ToArray().Any(GetServerVisibility);
                centralServerManager.AnyServerConnectionStateChanged += OnAnyServerConnectionStateChanged;
                return;
            }

            var mainServer = centralServerManager.MainServer;
            Logger.InfoFormat("Server '{0}': {1}", mainServer.ServerDisplayName, mainServer.ServerConnectionState);

            // The main server is passed both as the changed server and as the only server to
            // evaluate.
            UpdateVisibility(mainServer, new[] { mainServer });
            mainServer.ServerStateChanged += OnMainServerStateChanged;
        }

        private void OnMainServerStateChanged(object sender, ServerConnectionStateChangedEventArgs e)
        {
            if (InvokeRequired)
            {
                // BeginInvoke queues the same call on the UI thread and returns at once; the
                // repeated call then passes the check and updates State there.
                BeginInvoke(new Action(() =>
                {
                    OnMainServerStateChanged(sender, e);
                }));
                return;
            }

            UpdateVisibility(centralServerManager.MainServer, new[] { centralServerManager.MainServer });
        }

        private void OnAnyServerConnectionStateChanged(object sender, ServerConnectionStateChangedEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() =>
                {
                    OnAnyServerConnectionStateChanged(sender, e);
                }));
                return;
            }

            // Changes from servers that are not among those with available configuration are
            // ignored.
            var changedServer = centralServerManager.AllServersWithAvailableConfig.FirstOrDefault(s => s.ServerId == e.ServerId);

            if (changedServer != null)
            {
                // Visibility is recomputed over all servers, so one server losing its map does not
                // hide the display while another server still has one.
                UpdateVisibility(changedServer, centralServerManager.AllServersWithAvailableConfig.ToArray());
            }
        }

        private void UpdateVisibility(ICentralServerProxy changedServer, ICentralServerProxy[] allServers)
        {
            Logger.InfoFormat("Server '{0}': state changed to {1}",
                changedServer.ServerDisplayName, changedServer.ServerConnectionState);

            // This loop only logs each server's visibility; Any then queries the brokers again.
            foreach (var server in allServers)
            {
                var visibility = GetServerVisibility(server);
                Logger.InfoFormat("Server '{0}': Visibility = {1}", server.ServerDisplayName, visibility);
            }

            var visible = allServers.Any(GetServerVisibility);

            State = visible;
        }

        private bool GetServerVisibility(ICentralServerProxy centralServerProxy)
        {
            // A server that yields no object broker client counts as having no map or document.
            var objectBroker = centralServerProxy.GetClient<IObjectBroker>();

            if (objectBroker == null)
                return false;

            var mapToFind = objectBroker.GetFirst<ObjectRepository.Packages.Maps.MapDataObject>();
            var documentToFind = objectBroker.GetFirst<ObjectRepository.Packages.Documents.DocumentDataObject>();

            // Either kind is enough: a server with no map but one document returns true.
            return mapToFind != null || documentToFind != null;
        }
    }
}
