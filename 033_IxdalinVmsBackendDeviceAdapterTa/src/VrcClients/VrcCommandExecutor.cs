/*
 * Builds an SDK request buffer field by field through BufferInterface and sends it over the given
 * VRCClient in one of three ways: send only, receive only, or send and receive. The buffer and its
 * size start empty and grow with each Set call, and nothing here resets them, so one instance
 * builds one request. SDK int results are cast to NtcpError and CameraError.
 */
using System.Text;
using ntcpsdk.NET;
using ntcpsdk.NET.Base;
using ntcpsdk.NET.Codes;
using Ixdalin.Utilities;

namespace Ixdalin.Vms.Backend.DeviceAdapter.TattileAdapter.VrcClients
{
    internal class VrcCommandExecutor : IVrcCommandExecutor
    {
        byte[] buffer;
        int bufferSize;
        readonly VRCClient vrcClient;

        public VrcCommandExecutor(VRCClient vrcClient)
        {
            this.vrcClient = vrcClient;
        }
        
        public NtcpError SetString(int dataCode, string value)
        {
            // Strings are encoded as ASCII before they are added to the buffer.
            return (NtcpError)BufferInterface.Interpreter_SetString(ref buffer, ref bufferSize, value, dataCode, Encoding.ASCII);
        }
        public NtcpError SetInt32(VrcDataCode dataCode, int value)
        {
            return (NtcpError)BufferInterface.Interpreter_SetInt32(ref buffer, ref bufferSize, value, (int)dataCode);
        }
        public NtcpError SendExecutionCommand(VrcCommandCode commandCode, out CameraError cameraError)
        {
            // Sends the accumulated buffer and returns no reply payload.
            int result = vrcClient.SendBuffer((int)commandCode, buffer, bufferSize, out int cameraErrorCode);
            cameraError = (CameraError)cameraErrorCode;
            return (NtcpError)result;
        }

        public NtcpError SendDataRequestCommand(VrcCommandCode commandCode, out byte[] payload,out CameraError cameraError)
        {
            // Receive-only: the accumulated buffer is not sent.
            int result = vrcClient.ReceiveBuffer((int)commandCode, out payload, out int cameraErrorCode);
            cameraError = (CameraError)cameraErrorCode;
            return (NtcpError)result;
        }

        public NtcpError SendReceiveBufferCommand(VrcCommandCode commandCode, out byte[] rxBuffer, out CameraError cameraError)
        {
            // Sends the accumulated buffer and returns the camera's reply in rxBuffer.
            int result = vrcClient.SendReceiveBuffer((int)commandCode, buffer, bufferSize, out rxBuffer, out int cameraErrorCode);
            cameraError = (CameraError)cameraErrorCode;
            return (NtcpError)result;
        }
    }
}
