namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DeviceControlService.Controllers.Managers
{
    using System;

    /// <summary>
    /// Finds the server's virtual inputs and sends data to them.
    /// </summary>
    public interface IVirtualInputManager
    {
        /// <summary>
        /// The virtual input with this id; a handle with IsNull set when there is none.
        /// </summary>
        VirtualInput GetVirtualInputById(Guid virtualInputId);

        void SendData(VirtualInput virtualInput, long externalId, string[] dataStrings);
    }

    /// <summary>
    /// Sends messages through the configured mail providers.
    /// </summary>
    public interface ISendManager
    {
        MailProvider GetMailProviderById(Guid mailProviderId);

        void Mail(MailProvider mailProvider, string receivers, string subject, string message);
    }
}
