/*
 * Turns a marshallable struct into a byte array and back by staging it through a block of
 * unmanaged memory sized by Marshal.SizeOf, so the bytes follow the struct's declared interop
 * layout rather than its managed one. Each method reports failure by returning false instead of
 * throwing.
 */
using System;
using System.Runtime.InteropServices;

namespace ntcpsdk.NET.Utils
{
    public class StructParser
    {
        public static bool GetBytesFromStruct<T>(out byte[] arr, T str)
        {
            arr = null;
            try
            {
                // The size comes from the interop layout, so a Pack = 1 struct of ten ints gives
                // 40 bytes.
                int size = Marshal.SizeOf(str);
                arr = new byte[size];

                IntPtr ptr = Marshal.AllocHGlobal(size);
                Marshal.StructureToPtr(str, ptr, false);
                Marshal.Copy(ptr, arr, 0, size);
                Marshal.FreeHGlobal(ptr);
            }
            catch
            {
                return false;
            }
            return true;
        }

        public static bool GetStructFromBytes<T>(ref T str, byte[] arr)
        {
            // An instance is needed because its runtime type, not T, selects the layout that
            // PtrToStructure reads.
            if (str == null)
            {
                return false;
            }
            try
            {
                int size = Marshal.SizeOf(str);
                IntPtr ptr = Marshal.AllocHGlobal(size);

                // Exactly size bytes are read from the start of arr; a shorter array makes Copy
                // throw, and the method then returns false.
                Marshal.Copy(arr, 0, ptr, size);

                str = (T)Marshal.PtrToStructure(ptr, str.GetType());
                Marshal.FreeHGlobal(ptr);
            }
            catch
            {
                return false;
            }
            return true;
        }

        public static bool GetStructFromBytes<T>(ref T str, byte[] arr, int offset)
        {
            if (str == null)
            {
                return false;
            }
            try
            {
                int size = Marshal.SizeOf(str);
                IntPtr ptr = Marshal.AllocHGlobal(size);

                // Reads size bytes starting at offset, so with a 12-byte struct and offset 8 the
                // array needs at least 20 bytes.
                Marshal.Copy(arr, offset, ptr, size);

                str = (T)Marshal.PtrToStructure(ptr, str.GetType());
                Marshal.FreeHGlobal(ptr);
            }
            catch
            {
                return false;
            }
            return true;
        }
    }
}
