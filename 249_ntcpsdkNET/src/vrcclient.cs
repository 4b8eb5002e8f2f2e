/*
 * Wraps one native command-client connection: the constructors only record address, port, timeout,
 * keep-alive and channel, and nothing touches the network until Open creates the native handle
 * that every later call passes along. Each send copies the caller's bytes into unmanaged memory
 * for the call and frees it afterwards, and any reply buffer from the native side is copied into a
 * managed array and released with vrc_free. Return values are native result codes, with the
 * device-side code reported separately through the CameraError out parameter; the static broadcast
 * methods need no open client.
 */
using System;
using System.Runtime.InteropServices;

namespace ntcpsdk.NET
{
    public class VRCClient
    {
        private string remote_ip = "";
        private ushort remote_port;
        private string local_ip = "";
        private int connection_timeout_ms;

        /// <summary>
        /// Zero until Open succeeds; IsConnected and the Channel setter check it before calling
        /// native code, and ClientHandle exposes it to VRCClientStreamer.
        /// </summary>
        private IntPtr vrc_client = System.IntPtr.Zero;

        internal IntPtr ClientHandle { get { return vrc_client; } }

        private bool run_keep_alive;

        private int channel;
        public int Channel
        {
            get { return channel; }
            // Before Open the setter only stores the value, which Open then passes to the native
            // side; after Open it forwards the value at once and ignores the native result code.
            set
            {
                channel = value;
                if (vrc_client != System.IntPtr.Zero)
                {
                    WrapperNTCP.VrcClient.vrcClient_SetChannel(vrc_client, channel);
                }
            }
        }

        public VRCClient(string local_ip, string remote_ip, ushort remote_port, int connection_timeout_ms)
        {
            this.local_ip = local_ip;
            this.remote_ip = remote_ip;
            this.remote_port = remote_port;
            this.connection_timeout_ms = connection_timeout_ms;
            this.run_keep_alive = false;
            this.channel = 0;
        }

        public VRCClient(string local_ip, string remote_ip, ushort remote_port, int connection_timeout_ms, bool run_keep_alive)
        {
            this.local_ip = local_ip;
            this.remote_ip = remote_ip;
            this.remote_port = remote_port;
            this.connection_timeout_ms = connection_timeout_ms;
            this.run_keep_alive = run_keep_alive;
            this.channel = 0;
        }
        public VRCClient(string local_ip, string remote_ip, ushort remote_port, int connection_timeout_ms, bool run_keep_alive, int channel)
        {
            this.local_ip = local_ip;
            this.remote_ip = remote_ip;
            this.remote_port = remote_port;
            this.connection_timeout_ms = connection_timeout_ms;
            this.run_keep_alive = run_keep_alive;
            this.channel = channel;
        }

        /// <summary>
        /// Returns 0 on success, or the socket error written by the native call when no handle
        /// comes back; keep-alive true is passed as 30000 and false as 0.
        /// </summary>
        public int Open()
        {
            int ret = 0;
            vrc_client = WrapperNTCP.VrcClient.vrcClient_Open(local_ip, remote_ip, remote_port, connection_timeout_ms, channel, run_keep_alive ? 30000 : 0, ref ret);
            if (vrc_client == System.IntPtr.Zero)
            {
                return ret;
            }

            return 0;
        }

        public int Close()
        {
            if (vrc_client != System.IntPtr.Zero)
            {
                return WrapperNTCP.VrcClient.vrcClient_Close(ref vrc_client);
            }
            return 0;
        }

        /// <summary>
        /// Returns false for no handle, for a failed native query, or when the native flag is 0, so
        /// a caller cannot tell a query error from a dropped link.
        /// </summary>
        public bool IsConnected()
        {
            int ret = 0;
            if (vrc_client == System.IntPtr.Zero)
            {
                return false;
            }
            if (WrapperNTCP.VrcClient.vrcClient_IsConnected(vrc_client, ref ret) != 0)
            {
                return false;
            }
            return ret != 0;
        }

        /// <summary>
        /// Passes the handle as it is, including Zero before Open, and returns the native result
        /// unchanged.
        /// </summary>
        public int NOP()
        {
            return WrapperNTCP.VrcClient.vrcClient_NOP(vrc_client);
        }

        public int SendCommand(int command, out int CameraError)
        {
            return SendBuffer(command, null, 0, out CameraError);
        }
        public int SendBuffer(int command, byte[] TxBuffer, int TxBufferUsedSize, out int CameraError)
        {
            int ret;
            IntPtr ptr_tx = System.IntPtr.Zero;
            CameraError = 0;

            // A null buffer or a non-positive size sends an empty payload, with the size forced to
            // 0 so native code never sees a length without data; a TxBufferUsedSize larger than
            // the array makes Marshal.Copy throw.
            if (TxBuffer != null && TxBufferUsedSize > 0)
            {
                ptr_tx = Marshal.AllocHGlobal(TxBufferUsedSize);
                Marshal.Copy(TxBuffer, 0, ptr_tx, TxBufferUsedSize);
            }
            else
            {
                TxBufferUsedSize = 0;
            }

            // Uses the by-value binding, so no reply buffer is requested and nothing needs freeing
            // afterwards.
            ret = WrapperNTCP.VrcClient.vrcClient_SendCommandForNullRx(vrc_client, command,
                ptr_tx, TxBufferUsedSize, System.IntPtr.Zero, 0, ref CameraError);

            if (ptr_tx != System.IntPtr.Zero)
            {
                Marshal.FreeHGlobal(ptr_tx);
            }
            return ret;
        }
        public int ReceiveBuffer(int command, out byte[] RxBuffer, out int CameraError)
        {
            return SendReceiveBuffer(command, null, 0, out RxBuffer, out CameraError);
        }
        public int SendReceiveBuffer(int command, byte[] TxBuffer, int TxBufferUsedSize, out byte[] RxBuffer, out int CameraError)
        {
            int ret;
            int RxBufferUsedSize = 0;
            IntPtr ptr_rx = System.IntPtr.Zero;
            IntPtr ptr_tx = System.IntPtr.Zero;
            CameraError = 0;
            RxBuffer = null;

            if (TxBuffer != null && TxBufferUsedSize > 0)
            {
                ptr_tx = Marshal.AllocHGlobal(TxBufferUsedSize);
                Marshal.Copy(TxBuffer, 0, ptr_tx, TxBufferUsedSize);
            }
            else
            {
                TxBufferUsedSize = 0;
            }

            ret = WrapperNTCP.VrcClient.vrcClient_SendCommand(
                vrc_client, command, ptr_tx, TxBufferUsedSize, ref ptr_rx, ref RxBufferUsedSize, ref CameraError);

            if (ptr_tx != System.IntPtr.Zero)
            {
                Marshal.FreeHGlobal(ptr_tx);
            }

            // RxBuffer stays null unless both the transport result and the camera error are 0; on
            // success with an empty reply it becomes a zero-length array, so null and empty mean
            // different things.
            if (ret == 0 && CameraError == 0)
            {
                RxBuffer = new byte[RxBufferUsedSize];

                if (ptr_rx != System.IntPtr.Zero && RxBufferUsedSize > 0)
                {
                    Marshal.Copy(ptr_rx, RxBuffer, 0, RxBufferUsedSize);
                }
            }

            // The reply buffer is released whenever one came back, even when the result or camera
            // error was non-zero and no copy was made.
            if (ptr_rx != System.IntPtr.Zero)
            {
                WrapperNTCP.VrcClient.vrc_free(ref ptr_rx);
            }
            return ret;
        }

        public static int SendReceiveBufferBroadcast(string LocalIP, int RemotePort, int TimeoutMs, int command, byte[] TxBuffer, int TxBufferUsedSize, out System.Collections.Generic.List<byte[]> RxBuffers)
        {
            // The native call can fill at most 30 replies, the same 30 passed as buffer_rx_max
            // below; further responders are not collected.
            IntPtr[] ptr_rxbuffer = new IntPtr[30];
            int[] sizes_rxbuffer = new int[30];
            int ret;
            int internal_error = 0;
            int rx_buf_count = 0;
            IntPtr ptr_tx = System.IntPtr.Zero;

            RxBuffers = null;

            if (TxBuffer != null && TxBufferUsedSize > 0)
            {
                ptr_tx = Marshal.AllocHGlobal(TxBufferUsedSize);
                Marshal.Copy(TxBuffer, 0, ptr_tx, TxBufferUsedSize);
            }
            else
            {
                TxBufferUsedSize = 0;
            }

            // The cast keeps the low 16 bits, so port 40000 is passed as -25536 with the same bit
            // pattern.
            ret = WrapperNTCP.VrcClient.vrcClient_SendCommandBroadcast(LocalIP, (short)RemotePort, TimeoutMs, command,
                ptr_tx, TxBufferUsedSize, ptr_rxbuffer, sizes_rxbuffer, ref rx_buf_count, 30, ref internal_error);

            if (ptr_tx != System.IntPtr.Zero)
            {
                Marshal.FreeHGlobal(ptr_tx);
            }

            // On failure the method returns at once with RxBuffers still null, so a null list
            // marks a failed broadcast and an empty list a broadcast with no replies.
            if (ret != 0)
            {
                return ret;
            }

            RxBuffers = new System.Collections.Generic.List<byte[]>();

            // Each reply is copied and then freed in turn, so three replies of 12, 0 and 40 bytes
            // give a list of three arrays of those lengths in native order.
            for (int i = 0; i < rx_buf_count; i++)
            {
                byte[] message = new byte[sizes_rxbuffer[i]];
                Marshal.Copy(ptr_rxbuffer[i], message, 0, sizes_rxbuffer[i]);

                RxBuffers.Add(message);

                WrapperNTCP.VrcClient.vrc_free(ref ptr_rxbuffer[i]);
            }
            return ret;
        }

        public static int ReceiveBufferBroadcast(string LocalIP, int RemotePort, int TimeoutMs, int command, out System.Collections.Generic.List<byte[]> RxBuffers)
        {
            return SendReceiveBufferBroadcast(LocalIP, RemotePort, TimeoutMs, command, null, 0, out RxBuffers);
        }

        /// <summary>
        /// The TLS methods forward vrc_client as it is and return the native result, so a call
        /// before Open passes IntPtr.Zero.
        /// </summary>
        public int TLS_Init()
        {
            return WrapperNTCP.VrcClient.vrcClient_TLS_Init(vrc_client);
        }
        public int TLS_SetMinVersion(Codes.VrcTlsVersion vrcTlsVersion)
        {
            return WrapperNTCP.VrcClient.vrcClient_TLS_SetMinVersion(vrc_client, vrcTlsVersion);
        }
        public int TLS_SetVerify(int verify)
        {
            return WrapperNTCP.VrcClient.vrcClient_TLS_SetVerify(vrc_client, verify);
        }
        public int TLS_SetVerifyHost(int verify)
        {
            return WrapperNTCP.VrcClient.vrcClient_TLS_SetVerifyHost(vrc_client, verify);
        }
        public int TLS_CAfile(string path)
        {
            return WrapperNTCP.VrcClient.vrcClient_TLS_CAfile(vrc_client, path);
        }
        public int TLS_Handshake(int timeoutMs)
        {
            return WrapperNTCP.VrcClient.vrcClient_TLS_Handshake(vrc_client, timeoutMs);
        }

    }
}
