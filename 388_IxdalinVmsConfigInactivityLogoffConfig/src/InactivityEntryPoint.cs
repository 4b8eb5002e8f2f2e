namespace Ixdalin.Vms.Config.InactivityLogoffConfig
{
    using System;
    using Ixdalin.HostApplication.ApiHost;
    using Ixdalin.HostApplication.GuiHost;
    using Ixdalin.RuntimeExtension;
    using Ixdalin.RuntimeExtension.Attributes;
    using Ixdalin.Vms.InactivityLogoff;
    using ObjectRepository;
    using ObjectRepository.Packages.SystemSettings;
    using ObjectRepository.Vms;

    /// <summary>
    /// The configuration client's inactivity logoff: when the system settings enforce it (options dialog), the
    /// user is logged off after the set number of minutes without keyboard or mouse input. Long activities of
    /// the device configuration control suspend it; saving the options restarts it with the saved settings.
    /// </summary>
    public class InactivityEntryPoint : EntryPoint
    {
        private static readonly InactivityEntryPoint instance = new InactivityEntryPoint();

        private static readonly InactivityMessageFilter filter = new InactivityMessageFilter();

        private static InactivityMonitor monitor;

        private InactivityEntryPoint()
        {
        }

        /// <summary>True between <see cref="SuspendInactivityMonitor"/> and the next restart.</summary>
        public static bool IsSuspended { get; private set; }

        [RxEntryPoint]
        public static bool Entry(Message msg, object data)
        {
            return instance.ProcessEntryPoint(msg, data);
        }

        public static void SuspendInactivityMonitor()
        {
            IsSuspended = true;
            if (monitor != null)
            {
                monitor.Suspend();
            }
        }

        /// <summary>Starts the monitor over with the system settings as they are stored now.</summary>
        public static void RestartInactivityMonitor()
        {
            IsSuspended = false;
            if (monitor != null)
            {
                monitor.Dispose();
                monitor = null;
            }

            var settings = ObjectRepositoryAccess.Latest.GetFirst<SystemSettingsDataObject>();
            if (settings != null && settings.AutoLogoffEnforce)
            {
                IApplication application = GuiHost.Application;
                monitor = new InactivityMonitor(settings.AutoLogoffInactivityTimeInMin * 60, filter, application, application as IInactivityApplicationHandler, false);
            }
        }

        protected override bool OnLoad(object data)
        {
            GuiHost.Application.Started += Started;
            GuiHost.Application.Stopping += Stopping;
            return true;
        }

        protected override bool OnUnload(object data)
        {
            return true;
        }

        private static void Started(object sender, EventArgs e)
        {
            System.Windows.Forms.Application.AddMessageFilter(filter);
            RestartInactivityMonitor();
        }

        private static void Stopping(object sender, ApplicationStopEventArgs e)
        {
            System.Windows.Forms.Application.RemoveMessageFilter(filter);
            if (monitor != null)
            {
                monitor.Dispose();
                monitor = null;
            }
        }
    }
}
