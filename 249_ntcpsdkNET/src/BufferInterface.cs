/*
 * Moves interpreter buffers between managed byte arrays and unmanaged memory around the
 * WrapperNTCP calls. The Set methods go through Append, which copies the used part of the caller's
 * array into an unmanaged block and lets the native call add an entry. Only when the result is 0
 * does it copy the grown block back and update the size. The Get methods copy the whole received
 * array into a block from ToNative, let the native side look up the code, and free the block in
 * finally, so no unmanaged memory outlives a call.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace ntcpsdk.NET
{
    /// <summary>
    /// Managed access to the interpreter buffers (entries of code, size and data) that commands carry: Set* append
    /// an entry to a managed buffer whose used size the caller keeps, Get* read the entry of a code from a received
    /// buffer. Each call returns the native result code (see <see cref="Base.NtcpError"/>).
    /// </summary>
    public static class BufferInterface
    {
        public static int Interpreter_SetString(ref byte[] buffer, ref int bufferSize, string value, int code, Encoding encoding)
        {
            // The terminator is encoded with the value, so it is part of the stored entry: "ab" in
            // UTF-8 becomes 3 bytes, and a null value is stored as the terminator alone.
            byte[] data = encoding.GetBytes((value ?? string.Empty) + "\0");
            IntPtr pData = Marshal.AllocHGlobal(data.Length);
            try
            {
                Marshal.Copy(data, 0, pData, data.Length);
                return Append(ref buffer, ref bufferSize, (ref IntPtr p, ref int size, ref int used) =>
                    WrapperNTCP.BufferInterface.Interpreter_SetBuffer(ref p, ref size, ref used, pData, data.Length, code, 1));
            }
            finally
            {
                // Freed after Append returns, whether or not the append succeeded.
                Marshal.FreeHGlobal(pData);
            }
        }

        public static int Interpreter_SetInt32(ref byte[] buffer, ref int bufferSize, int value, int code)
        {
            return Append(ref buffer, ref bufferSize, (ref IntPtr p, ref int size, ref int used) =>
                WrapperNTCP.BufferInterface.Interpreter_SetLong(ref p, ref size, ref used, value, code, 1));
        }

        public static int Interpreter_GetInt32(out int value, int code, byte[] buffer)
        {
            // Starts at 0 so the out parameter has a value even if the native call fails without
            // writing it.
            value = 0;
            IntPtr pBuffer = ToNative(buffer);
            try
            {
                // A null array is passed as a 1-byte block with length 0.
                return WrapperNTCP.BufferInterface.Interpreter_GetLong(ref value, code, pBuffer, buffer?.Length ?? 0);
            }
            finally
            {
                Marshal.FreeHGlobal(pBuffer);
            }
        }

        /// <summary>The string ends at its first zero byte.</summary>
        public static int Interpreter_GetString(out string value, int code, byte[] buffer, Encoding encoding)
        {
            value = null;
            IntPtr pBuffer = ToNative(buffer);
            try
            {
                IntPtr pData = IntPtr.Zero;
                int size = 0;
                int result = WrapperNTCP.BufferInterface.Interpreter_GetBufferPtr(ref pData, ref size, code, pBuffer, buffer?.Length ?? 0);
                // On a nonzero result nothing is copied and value stays null.
                if (result == 0)
                {
                    var data = new byte[size];
                    Marshal.Copy(pData, data, 0, size);
                    // Decoding comes before the split, so bytes "ab\0x" give "ab".
                    value = encoding.GetString(data).Split('\0')[0];
                }

                return result;
            }
            finally
            {
                Marshal.FreeHGlobal(pBuffer);
            }
        }

        private delegate int NativeAppend(ref IntPtr pBuffer, ref int bufferSize, ref int bufferSizeUsed);

        /// <summary>The native side appends to a malloc'ed copy (growing it), which is copied back.</summary>
        private static int Append(ref byte[] buffer, ref int bufferSize, NativeAppend append)
        {
            // A bufferSize larger than the array is clamped to the array's length, and a null
            // array starts as an empty buffer.
            int used = buffer == null ? 0 : Math.Min(bufferSize, buffer.Length);
            // At least one byte is allocated, so the native side always gets a real pointer even
            // for an empty buffer.
            int size = Math.Max(used, 1);
            IntPtr pBuffer = Marshal.AllocHGlobal(size);
            try
            {
                if (used > 0)
                {
                    Marshal.Copy(buffer, 0, pBuffer, used);
                }

                // The native call may replace pBuffer and raise size and used through the refs.
                int result = append(ref pBuffer, ref size, ref used);
                if (result == 0)
                {
                    // On success the array is rebuilt to exactly used bytes, so afterwards
                    // buffer.Length equals bufferSize; on failure both are left as they were.
                    buffer = new byte[used];
                    Marshal.Copy(pBuffer, buffer, 0, used);
                    bufferSize = used;
                }

                return result;
            }
            finally
            {
                // Frees whatever block pBuffer refers to after the call, which may be one the
                // native side put in its place.
                WrapperNTCP.VrcClient.vrc_free(ref pBuffer);
            }
        }

        private static IntPtr ToNative(byte[] buffer)
        {
            // At least one byte, so an empty or null array still yields a valid pointer for the
            // caller to free.
            IntPtr p = Marshal.AllocHGlobal(Math.Max(buffer?.Length ?? 0, 1));
            if (buffer != null && buffer.Length > 0)
            {
                Marshal.Copy(buffer, 0, p, buffer.Length);
            }

            return p;
        }
    }
}
