/*
 * Turns a configured SMTP server into an IEmailClient. The provider casts the device to
 * SmtpDeviceDataObject and wraps it. Each Send builds one message from the configured sender
 * address, adds every recipient that is not empty, and sends it through a client that
 * EmailClientFactory makes from the same settings. Nothing is cached, and the message and client
 * are disposed after each send.
 */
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
            // A device of any other type throws InvalidCastException here, before any mail is
            // built.
            return new SmtpEmailClient((SmtpDeviceDataObject)smtpServer);
        }

        private sealed class SmtpEmailClient : IEmailClient
        {
            private readonly SmtpDeviceDataObject settings;

            public SmtpEmailClient(SmtpDeviceDataObject settings)
            {
                this.settings = settings;
            }

            public void Send(string[] recipients, string message)
            {
                using (var mail = new MailMessage { From = new MailAddress(settings.SmtpSenderAddress), Body = message })
                using (var client = new EmailClientFactory().Create(settings))
                {
                    // A null recipients array throws NullReferenceException; null or empty entries
                    // are skipped.
                    foreach (var recipient in recipients)
                    {
                        if (!string.IsNullOrEmpty(recipient))
                        {
                            mail.To.Add(recipient);
                        }
                    }

                    client.Send(mail);
                }
            }
        }
    }
}
