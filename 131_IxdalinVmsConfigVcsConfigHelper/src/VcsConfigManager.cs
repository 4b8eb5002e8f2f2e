/*
 * Lazily creates the single configuration control once it has been enabled. Creation picks a UI
 * language, sets an exclude filter outside PowerViewer configurations, disposes the control when
 * the application stops, and listens for long-activity events. A counter of overlapping long
 * activities suspends the inactivity logoff monitor when the first one starts and restarts it when
 * the last one ends.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Ixdalin.HostApplication.ApiHost;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.IoCServiceProvider;
using Ixdalin.StoreManagerUI;
using Ixdalin.Vms.Config.InactivityLogoffConfig;
using log4net;
using ObjectRepository;
using ObjectRepository.Packages;
using Vcs.VidosLite.ConfigManager.LayoutManagement;
using Vcs.VidosLite.ConfigManager.Resources.Iscsi;
using MessageBox = Ixdalin.HostApplication.GuiHost.MessageBox;

namespace Ixdalin.Vms.Config.VcsConfigHelper
{
    public class VcsConfigManager : IConfigControlProvider
    {
        /// <summary>
        /// For these cultures the full culture name is passed as the language, rather than the
        /// two-letter code.
        /// </summary>
        private static readonly List<CultureInfo> SpecificCultures = new List<CultureInfo>
        {
            new CultureInfo("zh-TW"),
            new CultureInfo("ar-EG")
        };
        
        private static readonly ILog Logger = LogManager.GetLogger(typeof (VcsConfigManager));
        /// <summary>
        /// The number of long activities currently running. It must never go below zero.
        /// </summary>
        private static int InactivitySuspendCounter;
        private static bool enable;
        private static IConfigControl configManagerControl;
        
        /// <summary>
        /// Returns null until Enable has been set to true. If ConfigControl.Create throws, the
        /// field stays null, so every later access tries again and shows the error again. The event
        /// subscriptions are made only on a creation that reaches them.
        /// </summary>
        public static IConfigControl ConfigManagerControl
        {
            get
            {
                if (enable && configManagerControl == null)
                {
                    var language = ResolveLanguage();
                    Logger.InfoFormat("Language: {0}", language);
                    try
                    {
                        configManagerControl = ConfigControl.Create(
                            new ConfigControl(GuiHost.Application.MainForm),
                            new GARTEVODeviceConfigDatabase(),
                            language, ColorSchemeEn.Standard, null);
                        var broker = ServiceProvider.GetObject<ObjectBroker>("LatestBroker");
                        var isNotPv = !PowerViewerInformationProvider.IsPowerViewerConfiguration(broker);
                        if (isNotPv)
                        {
                            // Outside a PowerViewer configuration, entries matching "gartevo" are
                            // filtered out.
                            configManagerControl.ExcludeFilter = "gartevo";
                        }
                        GuiHost.Application.Stopping += Application_Stopping;
                        configManagerControl.ccLongActivityChangedEvent += OnLongActivityChangedEvent;
                    }
                    catch (Exception ex)
                    {
                        Logger.ErrorFormat("{0}. Exception Message is: {1}", Resources.IDS_VCS_INIT_FAILED, ex);
                        MessageBox.ShowError(Resources.IDS_VCS_INIT_FAILED);
                    }
                }

                return configManagerControl;
            }
        }

        /// <summary>
        /// Examples: a zh-TW UI culture returns "zh-TW" and ar-EG returns "ar-EG", while zh-CN
        /// returns "zh" and de-DE returns "de".
        /// </summary>
        private static string ResolveLanguage()
        {
            var currentUiCulture = Thread.CurrentThread.CurrentUICulture;
            if (SpecificCultures.FirstOrDefault(ci => ci.Equals(currentUiCulture)) != null)
            {
                return currentUiCulture.Name;
            }
            return currentUiCulture.TwoLetterISOLanguageName;
        }

        /// <summary>
        /// Disposes the control when the host application stops. The field is not cleared, so later
        /// reads return the disposed instance.
        /// </summary>
        private static void Application_Stopping(object sender, ApplicationStopEventArgs e)
        {
            if (configManagerControl != null)
            {
                configManagerControl.Dispose(true);
            }
        }

        /// <summary>
        /// Write-only. It must be set to true before the first read of ConfigManagerControl, or no
        /// control is ever created.
        /// </summary>
        internal static bool Enable
        {
            set { enable = value; }
        }

        IConfigControl IConfigControlProvider.GetConfigControl()
        {
            return ConfigManagerControl;
        }

        /// <summary>
        /// Maps each statically supported iSCSI type to its DbType string.
        /// </summary>
        public Dictionary<ISCSIDeviceType, string> GetSupportedStorages()
        {
            return ConfigControl.SupportedIscsiTypesStatic.ToDictionary(x => x.Key, y => y.Value.DbType);
        }

        /// <summary>
        /// Example: two overlapping activities start, and the counter goes to 1, which suspends the
        /// monitor and queues a notice, then to 2, which does nothing. As they end the counter goes
        /// to 1, then to 0, which restarts the monitor. If the monitor was already suspended at
        /// count 1, neither the suspend nor the notice happens. An end with no matching start
        /// throws InvalidOperationException.
        /// </summary>
        private static void OnLongActivityChangedEvent(string name, bool active)
        {
            if (active)
            {
                InactivitySuspendCounter++;
                if ((InactivitySuspendCounter == 1) && (!InactivityEntryPoint.IsSuspended))
                {
                    InactivityEntryPoint.SuspendInactivityMonitor();
                    MessageBox.BeginInvokeShowInformation(Resources.DeactivateInactivityLogoffWarning);
                }
            }
            else
            {
                if (InactivitySuspendCounter > 0)
                {
                    InactivitySuspendCounter--;
                    if (InactivitySuspendCounter == 0)
                    {
                        InactivityEntryPoint.RestartInactivityMonitor();
                    }
                }
                else
                {
                    throw new InvalidOperationException("InactivitySuspendCounter = " + InactivitySuspendCounter + " on active == false");
                }
            }
        }
    }
}
