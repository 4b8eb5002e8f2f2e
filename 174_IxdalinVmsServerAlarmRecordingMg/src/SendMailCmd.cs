using System;
using Ixdalin.Vms.Core.CommandExecutor;
using Ixdalin.Vms.Shared.Email;
using log4net;

namespace Ixdalin.Vms.Server.AlarmRecordingMgr
{
    /// <summary>Sends an alarm's notification text to its recipients (queued on the email executor).</summary>
    internal class SendMailCmd : ICmd
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(SendMailCmd));
        private readonly IEmailClient emailClient;
        private readonly string[] recipients;
        private readonly string message;

        public SendMailCmd(IEmailClient emailClient, string[] recipients, string message)
        {
            this.emailClient = emailClient;
            this.recipients = recipients;
            this.message = message;
        }

        public void Execute()
        {
            try
            {
                emailClient.Send(recipients, message);
            }
            catch (Exception ex)
            {
                Logger.Error("Sending the alarm email to " + string.Join(";", recipients) + " failed", ex);
            }
        }

        public override string ToString()
        {
            return string.Format("Send mail command | recipients = '{0}'", string.Join(";", recipients));
        }
    }
}
