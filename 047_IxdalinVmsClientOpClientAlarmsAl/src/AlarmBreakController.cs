/*
 * Clears the screen saver for incoming new alarms, but decides this only once, at application
 * start. The constructor subscribes to the application's Started event. When that fires, the
 * configuration flag is read, and only if it is set is the static alarm handler attached. The
 * handler filters on alarm state, then checks the screen saver before killing it.
 */
using Ixdalin.HostApplication.ApiHost;
using Ixdalin.Infrastructure.ArgumentGuard;
using Ixdalin.Vms.Client.Services.AlarmService;
using IAlarmService = Ixdalin.Vms.Client.Services.AlarmService.IAlarmService;
using Ixdalin.Vms.Core.ScreenSaverController;
using Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms;
using Ixdalin.Vms.Shared.WebServices.Contracts.AlarmService;
using ObjectRepository;

namespace Ixdalin.Vms.Client.OpClient.Alarms.AlarmBreakScreenSaver
{
    /// <summary>
    /// Ends a running screen saver whenever a new alarm arrives, so the operator sees it; this
    /// only happens when the alarm configuration allows it.
    /// </summary>
    public class AlarmBreakController
    {
        private readonly IAlarmService alarmService;
        private readonly IObjectBroker broker;
        private readonly IAlarmConfigurationProvider alarmConfigurationProvider;

        public AlarmBreakController(
            IAlarmService alarmService, 
            IApplication application,
            IObjectBroker broker,
            IAlarmConfigurationProvider alarmConfigurationProvider)
        {
            ArgumentGuard.VerifyNullObject(alarmService, nameof(alarmService));
            ArgumentGuard.VerifyNullObject(alarmConfigurationProvider, nameof(alarmConfigurationProvider));
            this.alarmService = alarmService;
            this.broker = broker;
            this.alarmConfigurationProvider = alarmConfigurationProvider;
            // Attaching the alarm handler waits for startup, so InterruptScreenSaver is read once;
            // changing it later neither adds nor removes the handler.
            application.Started += this.Application_Started;
        }

        private void Application_Started(object sender, System.EventArgs e)
        {
            if (!this.alarmConfigurationProvider.InterruptScreenSaver)
            {
                return;
            }

            // Skipped entirely when the flag is false, so alarms never reach the handler at all.
            this.alarmService.Alarm += alarmService_Alarm;
        }

        private static void alarmService_Alarm(IAlarmItem alarm)
        {
            // Only new alarms interrupt; any other state is ignored.
            if (alarm.State != AlarmState.New)
            {
                return;
            }
            // Checking first means KillScreenSaver is called only while a screen saver is actually
            // running.
            if (ScreenSaver.GetScreenSaverRunning())
            {
                ScreenSaver.KillScreenSaver();
            }
        }
    }
}
