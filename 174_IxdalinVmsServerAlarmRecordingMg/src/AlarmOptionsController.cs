/*
 * Turns an active alarm's configured options into queued commands. Each camera item with a preset
 * position or aux command gets a dome command, and an email command follows when notifications are
 * configured with email enabled. Dome and email commands go to two separate AsyncCommandExecutor
 * queues, each sized at twice the alarm list size, so the two kinds are queued independently. Stop
 * disposes both queues.
 */
using System;
using Ixdalin.Vms.Server.AlarmRecordingMgr.Resources;
using Ixdalin.Vms.Shared.Alarms.AlarmInterfaces;
using Ixdalin.Vms.Shared.Email;
using ObjectRepository.Packages.EventsAndAlarms;
namespace Ixdalin.Vms.Server.AlarmRecordingMgr
{
    /// <summary>
    /// Maintains the alarm actions to execute for the given alarm state change messages received. 
    /// </summary>
    public class AlarmOptionsController
    {
        private readonly IEmailClientProvider emailClientProvider;
        private readonly AsyncCommandExecutor asyncCommandExecutorForDome;
        private readonly AsyncCommandExecutor asyncCommandExecutorForEmail;
        private const int SafetyFactor = 2;
        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmOptionsController"/> class.
        /// </summary>
        /// <param name="emailClientProvider">Email client provider interface.</param>
        /// <param name="maxAlarmsInList">Alarm list size - max. number of alarms in alarm list.</param>
        public AlarmOptionsController(IEmailClientProvider emailClientProvider, int maxAlarmsInList)
        {
            this.emailClientProvider = emailClientProvider;
            // Example: maxAlarmsInList 100 gives each queue a capacity of 200 commands.
            asyncCommandExecutorForDome = new AsyncCommandExecutor("AlarmOptionsControllerForDome", maxAlarmsInList * SafetyFactor);
            asyncCommandExecutorForEmail = new AsyncCommandExecutor("AlarmOptionsControllerForEmail", maxAlarmsInList * SafetyFactor);
        }
        public void Start()
        {
        }
        public void Stop()
        {
            // Each Dispose waits up to 5 seconds for queued commands, so Stop can block for about
            // 10 seconds in total.
            this.asyncCommandExecutorForDome.Dispose();
            this.asyncCommandExecutorForEmail.Dispose();
        }
        public void ProcessAlarmOptions(IAlarm alarm)
        {
            foreach (var cameraItem in alarm.AlarmSettingItem.AlarmCameraSettings)
            {
                ExecuteDomeControl(cameraItem);
            }
            // Dome commands are queued before this check, so they run even when no notification
            // settings exist.
            var alarmOptions = alarm.AlarmSettingItem.AlarmNotificationSettings;
            if (alarmOptions == null)
            {
                return;
            }
            ExecuteSendMail(alarm, alarmOptions);
        }
        private void ExecuteSendMail(IAlarm alarm, AlarmNotificationItem alarmOptions)
        {
            if (alarmOptions.Email)
            {
                var message = CreateMessage(alarm, alarmOptions);
                var smtpRecipients = GetEmailRecipients(alarmOptions.EmailRecipients);
                // A null or empty recipient string yields null and no mail is queued, although the
                // message text has already been built.
                if (null != smtpRecipients)
                {
                    var emailClient = this.emailClientProvider.GetClient(alarmOptions.SmtpServer);
                    this.asyncCommandExecutorForEmail.EnqueueCommand(new SendMailCmd(emailClient, smtpRecipients, message));
                }
            }
        }
        private void ExecuteDomeControl(AlarmCameraItem cameraItem)
        {
            if (cameraItem.PredefinedPosition != null || cameraItem.AuxCommand != null)
            {
                this.asyncCommandExecutorForDome.EnqueueCommand(new DomeCmd(cameraItem));
            }
        }
        /// <summary>
        /// Splits on ';' without trimming or dropping blanks, so "a;b;" gives the three entries
        /// "a", "b" and an empty one.
        /// </summary>
        private static string[] GetEmailRecipients(string emailRecipients)
        {
            if (!string.IsNullOrEmpty(emailRecipients))
            {
                if (emailRecipients.IndexOf(';') != -1)
                    return emailRecipients.Split(new[] { ';' });
                return new[] { emailRecipients };
            }
            return null;
        }
        private static string CreateMessage(IAlarm alarm, AlarmNotificationItem alarmOptions)
        {
            // Lines end in CRLF; the free notification text, if any, comes first and is followed
            // by a blank line, then each enabled field gets its own line.
            string str = string.Empty;
            if (!string.IsNullOrEmpty(alarmOptions.NotificationText))
                str = str + alarmOptions.NotificationText + "\r\n\r\n";
            if (alarmOptions.AlarmTitle)
                str = str + Resources.Resources.AlarmTitle + " " + alarm.AlarmSettingItem.Title + "\r\n";
            if (alarmOptions.Date)
                str = str + Resources.Resources.AlarmDate + " " + alarm.TriggeringEvent.TimeUtc.ToLocalTime().ToString("G") + " " + Resources.Resources.AlarmDateSuffix + "\r\n";
            if (alarmOptions.Priority)
                str = str + Resources.Resources.AlarmPriority + " " + alarm.AlarmSettingItem.Priority.ToString() + "\r\n";
            if (alarmOptions.Device)
                str = str + Resources.Resources.AlarmDevice + " " + GetDeviceName(alarm.TriggeringEvent.Device) + "\r\n";
            return str;
        }
        private static string GetDeviceName(Ixdalin.Vms.Shared.Infrastructure.Services.IDevice device)
        {
            // Returns an empty string instead of null so that the device line still renders.
            if (device == null || device.Name == null)
            {
                return string.Empty;
            }

            return device.Name;
        }
    }
}
