using System.Net;
using System.Net.Mail;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.Smtp;

namespace Ixdalin.Vms.Shared.Email
{
    /// <summary>Sends a text to recipients over one SMTP server.</summary>
    public interface IEmailClient
    {
        void Send(string[] recipients, string message);
    }

    /// <summary>Gives the email client of a configured SMTP server.</summary>
    public interface IEmailClientProvider
    {
        IEmailClient GetClient(DeviceDataObject smtpServer);
    }

    /// <summary>Email clients on the SMTP server settings of the configuration (SmtpDeviceDataObject).</summary>
    public class EmailClientProvider : IEmailClientProvider
    {
        public IEmailClient GetClient(DeviceDataObject smtpServer)
        {
            return new SmtpEmailClient((SmtpDeviceDataObject)smtpServer);
        }

        private sealed class SmtpEmailClient : IEmailClient
        {
            private readonly string host;
            private readonly int port;
            private readonly bool useSsl;
            private readonly int timeoutSeconds;
            private readonly string userName;
            private readonly string password;
            private readonly string sender;

            public SmtpEmailClient(SmtpDeviceDataObject settings)
            {
                host = settings.SmtpServerName;
                port = settings.PortNr;
                useSsl = settings.UseSsl;
                timeoutSeconds = settings.Connectiontimeout;
                userName = settings.UserName;
                password = settings.Password;
                sender = settings.SmtpSenderAddress;
            }

            public void Send(string[] recipients, string message)
            {
                using (var mail = new MailMessage { From = new MailAddress(sender), Body = message })
                using (var client = new SmtpClient(host, port) { EnableSsl = useSsl })
                {
                    foreach (var recipient in recipients)
                    {
                        if (!string.IsNullOrEmpty(recipient))
                        {
                            mail.To.Add(recipient);
                        }
                    }

                    if (timeoutSeconds > 0)
                    {
                        client.Timeout = timeoutSeconds * 1000;
                    }

                    if (!string.IsNullOrEmpty(userName))
                    {
                        client.Credentials = new NetworkCredential(userName, password);
                    }

                    client.Send(mail);
                }
            }
        }
    }
}
