/*
 * Builds the operator client's start-up UI from data held on the main server. Load first fetches
 * an optional custom logo, then an optional playback disclaimer document, then spreads the user's
 * monitor layouts across the physical monitors and creates their forms. All lookups go through the
 * main server's object broker, reached via the central server manager, and file resources are
 * turned into local paths by the file resource manager. The injected control manager, toolbar
 * factory, layout provider, GUI application and time zone service are only handed on to the
 * layout-to-monitor dispatcher, which does the monitor assignment and form creation.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.Api.Time;
using Ixdalin.HostApplication.Gui;
using Ixdalin.HostApplication.Gui.Layout;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Utilities;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Client.OpClient.Application.ClientSupport.Disclaimer;
using Ixdalin.Vms.Shared.FileResourceMgr.Imp;
using Ixdalin.Vms.Shared.UserService;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Shared.FileResourceMgr;
using log4net;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Resources;
using ObjectRepository.Packages.UserManagement;

namespace Ixdalin.Vms.Client.OpClient.Application.ClientSupport
{
    internal class ApplicationUILoader : IApplicationUILoader
    {
        #region fields
        
        private readonly IControlMgr controlManager;
        private readonly IToolbarFactory toolbarFactory;
        private readonly ILayoutProvider layoutProvider;
        private readonly IGuiApplication guiApplication;
        private readonly ITimeZoneService timeZoneService;
        private readonly ICentralServerManager centralServerManager;
        #endregion

        #region Properties

        private IControlMgr ControlManager
        {
            get
            {
                return controlManager;
            }
        }

        private IToolbarFactory ToolbarFactory
        {
            get { return toolbarFactory; }
        }

        private ILayoutProvider LayoutProvider
        {
            get { return layoutProvider; }
        }

        public IGuiApplication GuiApplication
        {
            get { return guiApplication; }
        }

        #endregion
        #region public methods

        /// <summary>
        /// Constructor
        /// </summary>
        public ApplicationUILoader(
            IControlMgr controlManager,
            IToolbarFactory toolbarFactory,
            ILayoutProvider layoutProvider,
            IGuiApplication guiApplication,
            ITimeZoneService timeZoneService,
            ICentralServerManager centralServerManager)
        {
            this.controlManager = controlManager;
            this.toolbarFactory = toolbarFactory;
            this.layoutProvider = layoutProvider;
            this.guiApplication = guiApplication;
            this.timeZoneService = timeZoneService;
            this.centralServerManager = centralServerManager;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Load the logo from the IXDALIN Video Management System server
        /// </summary>
        private void LoadCustomLogo()
        {
            // Takes the first resource whose display name matches the fixed file name; when none
            // exists nothing is assigned and the logo stays as it was.
            var logoResource = centralServerManager.MainServer.GetClient<IObjectBroker>()[typeof(ResourceDataObject)].Filter("DisplayName=$", "CustomIxdalinLogo.png").GetFirst<ResourceDataObject>();
            if (logoResource != null)
            {
                // The resource id and server id are resolved to a local file path, loaded into a
                // Bitmap and stored in the static CustomLogo property.
                IxdalinLogo.CustomLogo = new Bitmap(ServiceProvider.GetObject<IFileResourceMgr>().GetLocalFilePath(logoResource.Id, logoResource.ServerId));
            }
        }

        /// <summary>
        /// Loads the disclaimer document being shown when the user starts
        /// playback
        /// </summary>
        private void LoadDisclaimerDocument()
        {
            var objectBroker = centralServerManager.MainServer.GetClient<IObjectBroker>();
            // An .mht document is preferred; the .png resource is only queried when no document
            // resource has that display name, and if neither exists no disclaimer path is set
            // here.
            var mhtRes = objectBroker[typeof(DocumentResourceDataObject)].Filter("DisplayName=$", "Disclaimer_ForPlayback.mht").GetFirst<DocumentResourceDataObject>();
            if (mhtRes != null)
            {
                // Both branches wrap the found object in a ResourceDataObjectAdapter before asking
                // the file resource manager for its local path.
                DisclaimerForm.SetDisclaimerFilePath(ServiceProvider.GetObject<IFileResourceMgr>().GetLocalFilePath(new ResourceDataObjectAdapter(mhtRes)));
            }
            else
            {
                var pngRes = objectBroker[typeof(ResourceDataObject)].Filter("DisplayName=$", "Disclaimer_ForPlayback.png").GetFirst<ResourceDataObject>();
                if (pngRes != null)
                {
                    DisclaimerForm.SetDisclaimerFilePath(ServiceProvider.GetObject<IFileResourceMgr>().GetLocalFilePath(new ResourceDataObjectAdapter(pngRes)));
                }
            }
        }

        /// <summary>
        /// Create the other monitor forms for multi monitor usage
        /// </summary>
        private void CreateMultiMonitorForms()
        {
            // The monitor setup is chosen by the MonitorSetupId of the logged-in user's
            // permissions and fetched from the main server by id.
            var monitorSetup =
                centralServerManager.MainServer.GetClient<IObjectBroker>().GetObjectById(
                    ServiceProvider.GetObject<IUserPermissions>().MonitorSetupId, centralServerManager.MainServerId) as
                        MonitorSetupDataObject;

            // The same flag is passed to the dispatcher and logged together with the installation
            // type.
            bool isPowerViewerConfiguration = PowerViewerInformationProvider.IsPowerViewerConfiguration(centralServerManager.MainServer.GetClient<IObjectBroker>());

            var layoutToMonitorDispatcher = new LayoutToMonitorDispatcher(GuiApplication, ControlManager, ToolbarFactory, LayoutProvider, timeZoneService, isPowerViewerConfiguration);

            Ixdalin.Vms.Core.RegistryBasedInstallationTypeInfoProvider.LogInstallationAndConfigurationType(isPowerViewerConfiguration);

            // Monitor numbers are 1-based, as the loop below runs from 1 to monitorSetup.Count;
            // the control and alarm layouts are assigned before all others so they get first claim
            // on their configured monitors.
            int controlMonitorIndex = monitorSetup.ControlMonitorNr;
            string controlMonitorLayoutName = monitorSetup.GetMonitorLayoutName(controlMonitorIndex);
            int alarmMonitorIndex = monitorSetup.AlarmMonitorNr;
            string alarmMonitorLayoutName = monitorSetup.GetMonitorLayoutName(alarmMonitorIndex);

            // If the configured control monitor refuses the layout, the next free monitor is tried
            // once; if that fails too, the exception ends Load before any form is created.
            if (!layoutToMonitorDispatcher.Assign(controlMonitorIndex, controlMonitorLayoutName))
            {
                controlMonitorIndex = layoutToMonitorDispatcher.NextAvailable();
                if (!layoutToMonitorDispatcher.Assign(controlMonitorIndex, controlMonitorLayoutName))
                {
                    throw new Exception("No monitor available");
                }
            }

            // When the alarm layout has the same name as the control layout it is already placed,
            // so only a distinct alarm layout is assigned here.
            if (!alarmMonitorLayoutName.Equals(controlMonitorLayoutName))
            {
                if (!layoutToMonitorDispatcher.Assign(alarmMonitorIndex, alarmMonitorLayoutName))
                {
                    var index = layoutToMonitorDispatcher.NextAvailable();
                    // A result of 0 is treated here as no free monitor: the alarm layout is then
                    // not assigned and the control monitor's entry is overwritten with the name
                    // Control.
                    if (index != 0)
                    {
                        layoutToMonitorDispatcher.Assign(index, alarmMonitorLayoutName);
                    }
                    else
                    {
                        layoutToMonitorDispatcher.Overwrite(controlMonitorIndex, "Control");
                    }
                }
            }

            // Layouts whose configured monitor refused them are collected here and placed on any
            // free monitor in the next pass.
            var unhandledLayout = new List<string>();

            // Assign by name
            for (int monitorIndex = 1; monitorIndex <= monitorSetup.Count; monitorIndex++)
            {
                string layoutForMonitor = monitorSetup.GetMonitorLayoutName(monitorIndex);
                // Monitors whose layout name is empty or NONE are skipped.
                if ((layoutForMonitor != string.Empty) &&
                    (layoutForMonitor != "NONE"))
                {
                    // Control- or alarm-capable layouts were handled above, so this pass assigns
                    // only the other layouts; the layout is looked up through the service
                    // provider's LayoutProvider instance, not the injected one.
                    ILayout layout = ServiceProvider.GetObject<ILayoutProvider>("LayoutProvider")[layoutForMonitor];
                    if (!layout.IsControlCapable && !layout.IsAlarmCapable)
                    {
                        if (!layoutToMonitorDispatcher.Assign(monitorIndex, layoutForMonitor))
                        {
                            unhandledLayout.Add(layoutForMonitor);
                        }
                    }
                }
            }

            // Assign the remaining
            foreach (string layoutForMonitor in unhandledLayout)
            {
                var index = layoutToMonitorDispatcher.NextAvailable();
                // An index below 1 stops the pass, so later layouts in the list get no monitor;
                // for example, with three monitors all taken, every remaining unhandled layout is
                // left out.
                if (index < 1)
                {
                    break;
                }
                layoutToMonitorDispatcher.Assign(index, layoutForMonitor);
            }

            // Create all monitor and fullscreen forms
            layoutToMonitorDispatcher.CreateForms();
        }

        #endregion

        #region IApplicationUILoader members


        /// <summary>
        /// The logo and disclaimer are placed in static holders before any monitor form is built;
        /// an exception in either earlier step leaves all monitor forms uncreated.
        /// </summary>
        public void Load()
        {
            LoadCustomLogo();
            LoadDisclaimerDocument();
            CreateMultiMonitorForms();
        }
        #endregion
    }
}
