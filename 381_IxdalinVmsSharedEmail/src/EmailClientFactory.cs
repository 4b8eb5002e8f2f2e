using System.Net;
using System.Net.Mail;
using ObjectRepository.Packages.Smtp;

namespace Ixdalin.Vms.Shared.Email
{
    /// <summary>
    /// Gap fill: makes the mail client of a configured e-mail server (108's SMTP editor tests the settings with it).
    /// </summary>
    public interface IEmailClientFactory
    {
        SmtpClient Create(SmtpDeviceDataObject smtpDevice);
    }

    /// <summary>
    /// The mail client of an e-mail server device: its host, port, SSL, timeout (seconds) and, unless the
    /// authentication method is 0 (none), its user name and password.
    /// </summary>
    public class EmailClientFactory : IEmailClientFactory
    {
        public SmtpClient Create(SmtpDeviceDataObject smtpDevice)
        {
            var client = new SmtpClient(smtpDevice.SmtpServerName, smtpDevice.PortNr)
            {
                EnableSsl = smtpDevice.UseSsl,
                Timeout = smtpDevice.Connectiontimeout * 1000,
            };
            if (smtpDevice.AuthentificationMethod != 0)
            {
                client.Credentials = new NetworkCredential(smtpDevice.UserName, smtpDevice.Password);
            }
            return client;
        }
    }
}
