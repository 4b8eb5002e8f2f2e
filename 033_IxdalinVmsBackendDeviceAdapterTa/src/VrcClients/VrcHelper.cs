/*
 * Static helpers for the NTCP camera protocol and for camera event names. They read the serial
 * number and firmware version from a device reply buffer, and they extract the configuration text
 * from a buffer. They also rewrite the server username and password lines in that text, and map
 * event names from REST posts to signal event types. Failures in the buffer reads and in the
 * configuration rewrite throw InvalidOperationException instead of returning error codes.
 */
using System;
using System.Text;
using Ixdalin.Utilities;
using ntcpsdk.NET;
using ntcpsdk.NET.Base;
using ntcpsdk.NET.Codes;

namespace Ixdalin.Vms.Backend.DeviceAdapter.TattileAdapter.VrcClients
{
    internal class VrcHelper
    {
        #region Const Field(s)

        private const string ServerUsernameKey = "ServerUsername";
        private const string ServerPasswordKey = "ServerPassword";
        private const string TemplateMessageText = "[Template Message]";

        /// <summary>
        /// These strings must match the posted event_type exactly, because the switch comparison is
        /// case-sensitive.
        /// </summary>
        public const string ReadEvent = "Ocr Read";
        public const string MatchListAEvent = "Match On List A";
        public const string MatchListBEvent = "Match On List B";

        #endregion

        /// <summary>
        /// Parses incoming camera data from the source device
        /// </summary>
        /// <param name="rxData">Incoming data represented as a byte array from the source VRC device</param>
        /// <returns> <see cref="TattileCameraData"/> Returns the parsed camera data as a meaningful object to work further on</returns>
        public static TattileCameraData GetCameraDataFromBuffer(byte[] rxData)
        {
            var cameraData = new TattileCameraData();

            // retrieve serial number
            NtcpError ntcpError = (NtcpError)BufferInterface.Interpreter_GetInt32(out int rxDataInt, (int)VrcDataCode.DataCode_SerialNumber, rxData);
            // Both fields are required: the first read that fails throws, and no partly filled
            // object is returned.
            if (ntcpError == NtcpError.NTCP_NO) 
                cameraData.SerialNumber = rxDataInt;
            else
                throw new InvalidOperationException("Cannot retrieve Serial number from device buffer. NTCP error: " + ntcpError);

            // retrieve firmware version
            ntcpError = (NtcpError)BufferInterface.Interpreter_GetString(out string rxDataString, (int)VrcDataCode.DataCode_Ocr_SoftwareVersion, rxData, Encoding.UTF8);
            if (ntcpError == NtcpError.NTCP_NO) 
                cameraData.FirmwareVersion = rxDataString;
            else
                throw new InvalidOperationException("Cannot retrieve Firmware version from device buffer. NTCP error: " + ntcpError);
            
            return cameraData;
        }

        public static string SetServerUserNameAndServerPassword(string cfgStr, string userName, string password)
        {
            // Lines must be separated by Environment.NewLine, and the header line must equal
            // "[Template Message]" exactly, with no surrounding spaces.
            var lines = cfgStr.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            var templateMessageStarted = Array.FindIndex(lines, value => value == TemplateMessageText);
            
            if (templateMessageStarted == -1)
            {
                throw new InvalidOperationException($"Cannot find '{TemplateMessageText}' in configuration.");
            }
            
            // Both searches start at the header line and use a prefix test, so the first line at
            // or after the header that begins with the key is the one replaced.
            var serverUsernameIndex = Array.FindIndex(lines, templateMessageStarted, value => value.StartsWith(ServerUsernameKey, StringComparison.Ordinal));

            if (serverUsernameIndex == -1)
            {
                throw new InvalidOperationException($"Cannot find '{ServerUsernameKey}' in configuration.");
            }

            var serverPasswordIndex = Array.FindIndex(lines, templateMessageStarted, value => value.StartsWith(ServerPasswordKey, StringComparison.Ordinal));

            if (serverPasswordIndex == -1)
            {
                throw new InvalidOperationException($"Cannot find '{ServerPasswordKey}' in configuration.");
            }

            // Whole lines are overwritten, so any other text on them is lost; for example, user
            // "op" gives the line "ServerUsername=op".
            lines[serverUsernameIndex] = ServerUsernameKey + "=" + userName;
            lines[serverPasswordIndex] = ServerPasswordKey + "=" + password;

            return String.Join(Environment.NewLine, lines);
        }

        public static string GetConfigDataFromBuffer(int fileCode, byte[] rxBuffer)
        {
            // The text is decoded as ASCII, and fileCode selects which entry of the buffer is
            // read.
            var ntcpError = BufferInterface.Interpreter_GetString(out string rxDataString, fileCode, rxBuffer, Encoding.ASCII);
            switch (ntcpError)
            {
                case (int)NtcpError.NTCP_NO:
                // PARAMETERNOTFOUND is treated like success, returning whatever string the
                // interpreter produced in that case.
                case (int)NtcpError.NTCP_ERR_PARAMETERNOTFOUND:
                    return rxDataString;
                default:
                    throw new InvalidOperationException("Cannot get configuration data from buffer. NTCP error: " + ntcpError);
            }
        }

        public static TattileCameraSignalEventType MapEventType(string eventDescription)
        {
            // Null or unrecognised names fall to the default case and map to Unknown.
            switch (eventDescription)
            {
                case ReadEvent: return TattileCameraSignalEventType.Detected;
                case MatchListAEvent:
                case MatchListBEvent: return TattileCameraSignalEventType.Identified;
                default: return TattileCameraSignalEventType.Unknown;
            }
        }
    }
}
