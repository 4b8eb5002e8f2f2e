/*
 * Declares the P/Invoke entry points of ntcp.dll, all with the cdecl calling convention, grouped
 * by use: building and reading command payload buffers, a command client, a streaming layer on top
 * of that client, and an event receiver that accepts inbound connections. The higher-level classes
 * hold the returned handles as IntPtr and pass them back into these functions, and native buffers
 * handed back through ref IntPtr parameters are released with vrc_free. The structs at the end
 * mirror native layouts byte for byte.
 */
using System;
using System.Runtime.InteropServices;

namespace ntcpsdk.NET
{
    internal class WrapperNTCP
    {
        public class BufferInterface
        {
            /// <summary>
            /// The Set functions take the buffer pointer, its size and its used size all by ref, so
            /// a caller keeps these three values together and passes the same variables to each
            /// successive Set call; code tags the value being written and AllowRealloc is passed as
            /// an int flag.
            /// </summary>
            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int Interpreter_SetBuffer(ref IntPtr pBuffer, ref int BufferSize, ref int BufferSizeUsed, IntPtr pdata, int datasize, int code, int AllowRealloc);
            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int Interpreter_SetLong(ref IntPtr pBuffer, ref int BufferSize, ref int BufferSizeUsed, int value, int code, int AllowRealloc);
            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int Interpreter_SetDateTime(ref IntPtr pBuffer, ref int BufferSize, ref int BufferSizeUsed, ref Type_sc_date_time dt, int code, int AllowRealloc);

            /// <summary>
            /// The Get functions take the buffer by value and return the found value, or a pointer
            /// and length into it, through their ref parameters, looked up by code.
            /// </summary>
            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int Interpreter_GetBufferPtr(ref IntPtr pData, ref int DataWritten, int code, IntPtr pBuffer, int BufferSize);
            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int Interpreter_GetImagePtr(ref IntPtr pData, ref int DataWritten, ref int sizeX, ref int sizeY, int code, IntPtr pBuffer, int BufferSize);
            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int Interpreter_GetLong(ref int value, int code, System.IntPtr pBuffer, int BufferSize);
            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int Interpreter_GetDateTime(ref Type_sc_date_time dt, int code, IntPtr pBuffer, int BufferSize);

        }

        public class VrcClient
        {
            /// <summary>
            /// Takes the pointer by ref; the managed callers use it for every reply, stream and
            /// event buffer that the native side returned through a ref IntPtr.
            /// </summary>
            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern void vrc_free(ref IntPtr ptr);

            /// <summary>
            /// Returns the client handle, or IntPtr.Zero with the failure code written to
            /// socketError, and VRCClient.Open relies on exactly that split; runKeepAlive is an
            /// int, for which VRCClient passes 30000 or 0.
            /// </summary>
            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr vrcClient_Open(string localIP, string remoteIP, ushort remotePort, int timeoutMs, int channel, int runKeepAlive, ref Int32 socketError);

            /// <summary>
            /// The handle goes by ref, so whatever the native call writes back lands directly in
            /// the caller's field.
            /// </summary>
            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int vrcClient_Close(ref IntPtr socket);
            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int vrcClient_IsConnected(IntPtr socket, ref int isConnected);
            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int vrcClient_SetChannel(IntPtr socket, int channel);
            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int vrcClient_NOP(IntPtr socket);

            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int vrcClient_SendCommand(IntPtr socket, int command, IntPtr buffer_tx, int buffer_tx_size, ref IntPtr buffer_rx, ref int buffer_rx_size, ref int internal_error);
            /// <summary>
            /// Binds the same native entry point as vrcClient_SendCommand but with the receive
            /// pointer and size passed by value, which lets VRCClient.SendBuffer pass IntPtr.Zero
            /// and 0 when it expects no reply data.
            /// </summary>
            [DllImport("ntcp.dll", EntryPoint = "vrcClient_SendCommand", CallingConvention = CallingConvention.Cdecl)]
            public static extern int vrcClient_SendCommandForNullRx(IntPtr socket, int command, IntPtr buffer_tx, int buffer_tx_size, IntPtr buffer_rx, int buffer_rx_size, ref int internal_error);
            /// <summary>
            /// The caller allocates buffer_rx and buffer_rx_size with buffer_rx_max slots; the
            /// native side fills pointers and sizes and writes how many it used to buffer_rx_count.
            /// remotePort is Int16 here, unlike the ushort taken by vrcClient_Open.
            /// </summary>
            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int vrcClient_SendCommandBroadcast(string localIP, Int16 remotePort, int timeoutMs, int command,
                IntPtr buffer_tx, int buffer_tx_size, IntPtr[] buffer_rx, int[] buffer_rx_size, ref int buffer_rx_count,
                int buffer_rx_max, ref int internal_error);

            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int vrcClient_TLS_Init(IntPtr socket);
            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int vrcClient_TLS_SetMinVersion(IntPtr socket, Codes.VrcTlsVersion vrcTlsVersion);
            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int vrcClient_TLS_SetVerify(IntPtr socket, Int32 verify);
            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int vrcClient_TLS_SetVerifyHost(IntPtr socket, Int32 verify);
            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int vrcClient_TLS_CAfile(IntPtr socket, string path);
            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int vrcClient_TLS_Handshake(IntPtr socket, int timeoutMs);

        }

        public class VrcStreamer
        {
            /// <summary>
            /// Starts a stream on an open client and returns its identifier through streamID, which
            /// the stop and get functions take afterwards; VRCClientStreamer passes 50 as fifoSize.
            /// </summary>
            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NTCP_client_stream_start(IntPtr client, int startCommandCode, IntPtr startPayload, int startPayloadSize, int stopCommandCode, int streamCommandCode,
                int channel, int fifoSize, ref int streamID, ref int internalError);
            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NTCP_client_stream_stop(IntPtr client, int streamID);

            /// <summary>
            /// Both get functions return a payload pointer that the caller copies and then releases
            /// with vrc_free.
            /// </summary>
            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NTCP_client_stream_get(IntPtr client, int streamID, ref IntPtr streamPayload, ref int streamPayloadSize);
            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NTCP_client_stream_get_newest(IntPtr client, int streamID, ref IntPtr streamPayload, ref int streamPayloadSize);            
        }

        public class VrcReceiver
        {
            /// <summary>
            /// Returns the listening handle, or IntPtr.Zero with the code in socketError; each
            /// connection returned by WaitConnection is its own handle, read by
            /// RetrieveEventFromConnection and closed by CloseAcceptedConnection.
            /// </summary>
            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr vrcReceiver_Open(string localIP, ushort localPort, int timeoutMs, ref int socketError);
            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int vrcReceiver_Close(ref IntPtr socket);

            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr vrcReceiver_WaitConnection(IntPtr socket, ref int socketError);
            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int vrcReceiver_RetrieveEventFromConnection(IntPtr connection, ref IntPtr buffer_rx, ref int buffer_rx_size);
            [DllImport("ntcp.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int vrcReceiver_CloseAcceptedConnection(ref IntPtr connection);
        }


        #region INTERNAL TYPES
        /// <summary>
        /// Sequential with Pack = 1 means no padding between fields, so the struct is exactly ten
        /// 4-byte ints, 40 bytes, matching the native layout field for field; the field order must
        /// not change.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct Type_Tbanco
        {
            public int codice_oggetto;
            public int numero_oggetto;
            public int dim_head_byte;
            public int dim_oggetto_byte;
            public int dim_x_banco; /* ---+---- WIDTH  DIMENSIONI DEL BANCO IN PIXEL  */
            public int dim_y_banco; /*   v    HEIGHT */
            public int tipo_immagine;
            public int bits_pixel; /* dimensione di ciascun pixel */
            public int pixel_ptr; /* da qui in poi inizia l'immagine */
            public int image_format;
        }

        /// <summary>
        /// Two private ints, 8 bytes with no padding; with the fields private, managed code can
        /// only fill it through marshaling.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct Type_Tpoint  /* POINT */
        {
            int width;   /* horizontal coordinate */
            int height;   /* vertical coordinate */
        }

        /// <summary>
        /// Packed to 12 bytes: two single bytes, then five 2-byte values with no padding after
        /// month; it travels by ref through Interpreter_SetDateTime and Interpreter_GetDateTime.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct Type_sc_date_time  /* da SIC_GENERAL_MACROS */
        {
            public byte day;
            public byte month;
            public Int16 year;
            public Int16 hour;
            public Int16 min;
            public Int16 sec;
            public Int16 ms;
        }
        #endregion
    }
}
