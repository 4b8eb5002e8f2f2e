using Vcs.RcpPlus;

namespace Ixdalin.Vms.Config.VcsConfigHelper
{
    /// <summary>
    /// Raised without arguments; subscribers learn only success or failure, not which device or
    /// level.
    /// </summary>
    public delegate void PasswordSetterHandler();

    public class PasswordSetter
    {
        /// <summary>
        /// Opcode used for camera password requests; the callback matches on it to pick out its own
        /// replies.
        /// </summary>
        private const OpCode SetPasswordOpCode = (OpCode)0x028B1031;

        private const OpCode DestinationPasswordOpCode = (OpCode)0x010C1031;

        /// <summary>
        /// Authorization level passed to the client for decoder destination requests, in place of a
        /// PasswordLevel value.
        /// </summary>
        private const ushort DestinationPasswordLevel = 10;

        private readonly string deviceConnectionUri;

        public event PasswordSetterHandler PasswordSetSuccessfulEvent;
        public event PasswordSetterHandler PasswordSetFailedEvent;

        public PasswordSetter(string deviceConnectionUri)
        {
            this.deviceConnectionUri = deviceConnectionUri;
        }

        /// <summary>
        ///     Sets the password on a device by using the service level password built into the device.
        /// </summary>
        /// <param name="newPassword">Password to set.</param>
        public void SetServiceLevelPassword(string newPassword)
        {
            SetPassword(newPassword, PasswordLevel.service);
        }

        /// <summary>
        ///     Sets the password on a device by using the user level password built into the device.
        /// </summary>
        /// <param name="newPassword">Password to set.</param>
        public void SetUserLevelPassword(string newPassword)
        {
            SetPassword(newPassword, PasswordLevel.user);
        }

        /// <summary>
        ///     Sets the password on a device by using the device's live level password.
        /// </summary>
        /// <param name="newPassword">Password to set.</param>
        public void SetLiveLevelPassword(string newPassword)
        {
            SetPassword(newPassword, PasswordLevel.live);
        }

        /// <summary>
        ///     Sets the decoder destination password.
        /// </summary>
        /// <param name="newPassword">Password to set.</param>
        public void SetDecoderDestinationPassword(string newPassword)
        {
            // Each call opens a new client; a request is sent, and the result arrives later
            // through the callback rather than as a return value.
            var rcpClient = new RcpClient(deviceConnectionUri, 0, DestinationPasswordLevel);
            var outputStream = new RcpOutputStream();
            outputStream.writeString(newPassword);
            rcpClient.sendRequest(3000, DestinationPasswordOpCode, outputStream, RcpPasswordCallback, this);
        }

        /// <summary>
        /// The level cast to ushort selects which built-in password authorizes the request, not
        /// which password is changed.
        /// </summary>
        private void SetPassword(string newPassword, PasswordLevel passwordwLevel)
        {
            var rcpClient = new RcpClient(deviceConnectionUri, 0, (ushort) passwordwLevel);
            var outputStream = new RcpOutputStream();
            outputStream.writeString(newPassword);
            // Timeout of 3000 is passed to the client with the request; expiry or a transport
            // error is reported to the callback via its header.
            rcpClient.sendRequest(3000, SetPasswordOpCode, outputStream, RcpPasswordCallback, this);
        }

        private void RcpPasswordCallback(object @object, RcpHeader hdr, RcpInputStream payload)
        {
            // Replies with any other opcode are ignored and raise neither event.
            if (hdr.opCode == SetPasswordOpCode ||
                hdr.opCode == DestinationPasswordOpCode)
            {
                // Status 0 means the device accepted the password; any other status raises the
                // failure event.
                if (hdr.status == 0)
                {
                    if (PasswordSetSuccessfulEvent != null)
                    {
                        PasswordSetSuccessfulEvent();
                    }
                }
                else
                {
                    if (PasswordSetFailedEvent != null)
                    {
                        PasswordSetFailedEvent();
                    }
                }
            }
        }
    }
}
