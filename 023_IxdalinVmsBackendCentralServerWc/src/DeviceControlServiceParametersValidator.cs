using System;
using System.Net.Mail;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DeviceControlService
{
    internal static class DeviceControlServiceParametersValidator
    {
        /// <summary>
        /// A list of ids must hold at least one id.
        /// </summary>
        public static bool ValidateIds(Guid[] ids)
        {
            return ids != null && ids.Length > 0;
        }

        /// <summary>
        /// A single address, as in "name@host", and nothing else.
        /// </summary>
        public static bool ValidateEmailAddress(string address)
        {
            try
            {
                return !string.IsNullOrEmpty(address) && new MailAddress(address).Address == address;
            }
            catch (FormatException)
            {
                return false;
            }
        }
    }
}
