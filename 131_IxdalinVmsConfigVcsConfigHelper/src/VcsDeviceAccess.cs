/*
 * Sends RCP requests to devices, addressed by IP address with service credentials, to set monitor,
 * camera, relay and input names or to blink the power LED. It also sets a device's IP address by
 * MAC address through NetworkScanner. RCP failures are logged and swallowed, while parse errors in
 * the IP-setting methods reach the caller.
 */
using System;
using Vcs.RcpPlus;
using System.Net;
using log4net;
using Ixdalin.Utilities;

namespace Ixdalin.Vms.Config.VcsConfigHelper
{
    public static class VcsDeviceAccess
    {
        private static ILog logger;
        /// <summary>
        /// Set once in the static constructor. When it is false, SetCameraNameStatic sends nothing.
        /// </summary>
        private static readonly bool PassCameraNamesToEncoder;
        /// <summary>
        /// The timeout value handed to every sendRequest call. It is internal so other types in
        /// this assembly can use it.
        /// </summary>
        internal const int RequestTimeout = 3000;

        private const OpCode SetMonitorNameOpCode = (OpCode)0x028A1431;
        private const OpCode SetCameraNameOpCode = (OpCode)0x00191431;
        private const OpCode SetRelayNameOpCode = (OpCode)0x01091431;
        private const OpCode SetInputNameOpCode = (OpCode)0x01081431;
        private const OpCode BlinkPowerLedOpCode = (OpCode)0x013D0031;

        static VcsDeviceAccess()
        {
            logger = LogManager.GetLogger(typeof(VcsDeviceAccess));

            PassCameraNamesToEncoder = ConfigReader.GetBool("PassCameraNamesToEncoder", true);
        }

        /// <summary>
        /// The connection string takes the form "service:&lt;password&gt;@&lt;address&gt;", and the
        /// number passed in is given to the RcpClient constructor as its last argument. The name is
        /// sent as an RcpWString. On failure, the log message carries the opcode, address, name and
        /// number but not the password.
        /// </summary>
        private static void SendRcpRequest(OpCode opCode, string ipAddress, string password, string name, int number)
        {
            try
            {
                RcpClient request = new RcpClient("service:" + password + "@" + ipAddress, 0, (UInt16)number);
                request.sendRequest(RequestTimeout, opCode, new RcpWString(name));
            }
            catch (Exception ex)
            {
                string message = string.Format("SendRcpRequest({0},{1},{2},{3})", opCode.ToString(), ipAddress, name, number);
                logger.Error(message, ex);
            }
        }

        public static void SetMonitorNameStatic(string ipAddress, string password, string name, int videoOutputNumber)
        {
            SendRcpRequest(SetMonitorNameOpCode, ipAddress, password, name, videoOutputNumber);
        }

        /// <summary>
        /// When the setting is off, this method returns without contacting the device.
        /// </summary>
        public static void SetCameraNameStatic(string ipAddress, string password, string name, int videoInputNumber)
        {

            if (PassCameraNamesToEncoder)
            {
                SendRcpRequest(SetCameraNameOpCode, ipAddress, password, name, videoInputNumber);
            }
        }

        public static void SetRelayNameStatic(string ipAddress, string password, string name, int relayNumber)
        {
            SendRcpRequest(SetRelayNameOpCode, ipAddress, password, name, relayNumber);
        }

        public static void SetInputNameStatic(string ipAddress, string password, string name, int inputNumber)
        {
            SendRcpRequest(SetInputNameOpCode, ipAddress, password, name, inputNumber);
        }

        public static void SetIpAddressStatic(string macAddress, string newIpAddress, string subnetMask)
        {
            NetworkScanner.setIpAddress(StringToByteArray(macAddress), IPAddress.Parse(newIpAddress),
                                                IPAddress.Parse(subnetMask), new IPAddress(0L));
        }

        public static void SetIpAddressStatic(string macAddress, string newIpAddress, string subnetMask, string gateway)
        {
            NetworkScanner.setIpAddress(StringToByteArray(macAddress), IPAddress.Parse(newIpAddress),
                                                IPAddress.Parse(subnetMask), IPAddress.Parse(gateway));
        }

        public static void BlinkPowerLedStatic(string ipAddress, string password)
        {
            try
            {
                // The same connection form as SendRcpRequest, with 0 passed as the number
                // argument.
                RcpClient request = new RcpClient("service:" + password + "@" + ipAddress, 0, 0);
                request.sendRequest(RequestTimeout, BlinkPowerLedOpCode, new RcpFlag(true));
            }
            catch (Exception ex)
            {
                logger.Error("BlinkPowerLedStatic failed!", ex);
            }
        }

        /// <summary>
        /// Expects exactly six hyphen-separated hex pairs. For example, "00-1A-2B-3C-4D-5E" gives
        /// {0x00, 0x1A, 0x2B, 0x3C, 0x4D, 0x5E}. A colon-separated address splits into one part and
        /// throws. A non-hex part or a value above FF makes Byte.Parse throw.
        /// </summary>
        private static byte[] StringToByteArray(string macAdress)
        {
            byte[] v = new byte[6];

            string[] hexValuesSplit = macAdress.Split('-');
            if (hexValuesSplit.Length != 6)
                throw new Exception("Wrong Mac Adress!");
            for (int i = 0; i < 6; i++)
            {
                 v[i] = Byte.Parse(hexValuesSplit[i], System.Globalization.NumberStyles.AllowHexSpecifier);
            }
            return v;
        }
    }
}
