namespace Ixdalin.Vms.Client.OpClient.Application.ClientSupport
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using Ixdalin.HostApplication.Api;
    using Ixdalin.HostApplication.Api.Time;
    using Ixdalin.HostApplication.Gui;
    using Ixdalin.HostApplication.Gui.Layout;
    using Ixdalin.HostApplication.GuiHost;

    /// <summary>
    /// Puts the configured layouts on the machine's monitors (numbered from 1): each monitor takes one layout,
    /// and each assigned monitor gets a full-screen form of its layout (its panes and the controls the control
    /// manager makes for them; a control that asks for a context gets the monitor's number), with the application's
    /// toolbar, added to the application.
    /// </summary>
    public class LayoutToMonitorDispatcher
    {
        private readonly IGuiApplication guiApplication;
        private readonly IControlMgr controlManager;
        private readonly IToolbarFactory toolbarFactory;
        private readonly ILayoutProvider layoutProvider;
        private readonly ITimeZoneService timeZoneService;
        private readonly bool isPowerViewerConfiguration;
        private readonly SortedDictionary<int, string> layoutOfMonitor = new SortedDictionary<int, string>();

        public LayoutToMonitorDispatcher(IGuiApplication guiApplication, IControlMgr controlManager, IToolbarFactory toolbarFactory, ILayoutProvider layoutProvider, ITimeZoneService timeZoneService, bool isPowerViewerConfiguration)
        {
            this.guiApplication = guiApplication;
            this.controlManager = controlManager;
            this.toolbarFactory = toolbarFactory;
            this.layoutProvider = layoutProvider;
            this.timeZoneService = timeZoneService;
            this.isPowerViewerConfiguration = isPowerViewerConfiguration;
        }

        private static int MonitorCount => Screen.AllScreens.Length;

        /// <summary>Gives the monitor the layout; false where there is no such monitor or it has one already.</summary>
        public bool Assign(int monitorIndex, string layoutName)
        {
            if (monitorIndex < 1 || monitorIndex > MonitorCount || layoutOfMonitor.ContainsKey(monitorIndex))
            {
                return false;
            }

            layoutOfMonitor[monitorIndex] = layoutName;
            return true;
        }

        /// <summary>The first monitor without a layout, 0 where all have one.</summary>
        public int NextAvailable()
        {
            return Enumerable.Range(1, MonitorCount).FirstOrDefault(index => !layoutOfMonitor.ContainsKey(index));
        }

        public void Overwrite(int monitorIndex, string layoutName)
        {
            layoutOfMonitor[monitorIndex] = layoutName;
        }

        public void CreateForms()
        {
            var layoutMgrFactory = new LayoutMgrFactory(guiApplication, controlManager, isPowerViewerConfiguration);
            foreach (var assignment in layoutOfMonitor)
            {
                var form = new IxdalinForm
                {
                    Text = guiApplication.Name + " - " + assignment.Value,
                    StartPosition = FormStartPosition.Manual,
                    Bounds = Screen.AllScreens[assignment.Key - 1].Bounds,
                    Icon = guiApplication.Icon,
                };
                using (var layout = layoutProvider[assignment.Value].CreateReader())
                {
                    layoutMgrFactory.Create(form, layout, assignment.Key);
                }

                toolbarFactory?.Create(form, isPowerViewerConfiguration);
                guiApplication.AddForm(form);
            }
        }
    }
}
