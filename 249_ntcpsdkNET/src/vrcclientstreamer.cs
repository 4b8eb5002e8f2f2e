/*
 * Runs one native stream over a shared VRCClient: Start opens the client if it is not connected,
 * sends the start command with an optional payload and keeps the stream identifier the native side
 * returns, and GetStream then pulls payloads by that identifier, oldest or newest, copying each
 * into a managed array and freeing the native one. The identifier is the only stream state, with
 * -1 meaning no stream, and Stop and GetStream pass it along as is.
 */
using System;

namespace ntcpsdk.NET
{
    public class VRCClientStreamer
    {
        VRCClient _vrc_client;
        int _start_code;
        int _stop_code;
        int _stream_code;
        int _stream_id = -1;

        public VRCClientStreamer(VRCClient client, int startCommandCode, int stopCommandCode, int streamCommandCode)
        {
            _vrc_client = client;
            _start_code = startCommandCode;
            _stop_code = stopCommandCode;
            _stream_code = streamCommandCode;
        }

        /// <summary>
        /// Setting Channel on the shared client changes it for every user of that client, and
        /// forwards it to native code at once if the client is already open.
        /// </summary>
        public VRCClientStreamer(VRCClient client, int startCommandCode, int stopCommandCode, int streamCommandCode, int channel)
        {
            _vrc_client = client;
            _start_code = startCommandCode;
            _stop_code = stopCommandCode;
            _stream_code = streamCommandCode;
            _vrc_client.Channel = channel;
        }

        public int Start(out int CameraError)
        {
            return Start(null, 0, 0, out CameraError);
        }
        public int Start(byte[] startPayload, int payloadLenght, int payloadOffset, out int CameraError)
        {
            int ret;
            IntPtr ptr_payload = System.IntPtr.Zero;
            CameraError = 0;

            // A held identifier short-circuits Start with ML_ERR_ALREADY_DONE; Stop leaves the
            // identifier in place, and only GetStream clears it.
            if (_stream_id >= 0)
            {
                return (int)Codes.ML_ERROR.ML_ERR_ALREADY_DONE;
            }
            if(!_vrc_client.IsConnected())
            {
                ret = _vrc_client.Open();
                if(ret != (int)Codes.ML_ERROR.ML_OK)
                {
                    return ret;
                }
            }

            if (startPayload != null && payloadLenght > 0)
            {
                ptr_payload = System.Runtime.InteropServices.Marshal.AllocHGlobal(payloadLenght);
                // Copies payloadLenght bytes starting at payloadOffset, so a 100-byte array with
                // offset 20 and length 30 sends bytes 20 through 49.
                System.Runtime.InteropServices.Marshal.Copy(startPayload, payloadOffset, ptr_payload, payloadLenght);
            }
            else
            {
                payloadLenght = 0;
            }
            // The fifo size 50 is fixed here, and the identifier is written straight into
            // _stream_id, which the next Start checks.
            ret = WrapperNTCP.VrcStreamer.NTCP_client_stream_start(_vrc_client.ClientHandle, _start_code, ptr_payload, payloadLenght, _stop_code, _stream_code, _vrc_client.Channel,
                50, ref _stream_id, ref CameraError);

            if (ptr_payload != System.IntPtr.Zero)
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(ptr_payload);
            }

            
            return ret;
        }

        public int Stop()
        {      
            return WrapperNTCP.VrcStreamer.NTCP_client_stream_stop(_vrc_client.ClientHandle, _stream_id);
        }

        public int GetStream(out byte[] StreamBuffer, bool getNewest)
        {
            IntPtr pStreamBuffer = System.IntPtr.Zero;
            int ret;
            int StreamPayloadSize = 0;
            StreamBuffer = null;
            if (getNewest)
            {
                ret = WrapperNTCP.VrcStreamer.NTCP_client_stream_get_newest(_vrc_client.ClientHandle, _stream_id, ref pStreamBuffer, ref StreamPayloadSize);
            }
            else
            {
                ret = WrapperNTCP.VrcStreamer.NTCP_client_stream_get(_vrc_client.ClientHandle, _stream_id, ref pStreamBuffer, ref StreamPayloadSize);
            }
            // ML_ERR_TRIGGER_INVALID resets the identifier to -1, which lets the next Start begin
            // a new stream.
            if(ret == (int)Codes.ML_ERROR.ML_ERR_TRIGGER_INVALID)
            {
                _stream_id = -1;
                return ret;
            }
            // Only on success is there a native buffer to copy and free; on any other code
            // StreamBuffer stays null.
            if(ret == 0)
            {
                StreamBuffer = new byte[StreamPayloadSize];
                System.Runtime.InteropServices.Marshal.Copy(pStreamBuffer, StreamBuffer, 0, StreamPayloadSize);
                
                WrapperNTCP.VrcClient.vrc_free(ref pStreamBuffer);
            }
            
            return ret;
        }
    }
}
