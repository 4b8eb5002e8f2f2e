/*
 * Defines sequential-layout structs for the privilege and LSA imports; field order and widths must
 * match the native layouts exactly, or the called functions read the wrong bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace Ixdalin.Win32
{
    /// <summary>
    /// 64-bit value split in its two halves, used here to receive a LUID.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct LARGE_INTEGER
    {
        /// <summary>
        /// The low half is unsigned and first, then the signed high half, the same layout as LUID.
        /// </summary>
        public uint lowpart;
        public int highpart;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct LUID
    {
        public uint LowPart;
        public int HighPart;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct LUID_AND_ATTRIBUTES
    {
        public LUID pLuid;
        public uint Attributes;
    }

    /// <summary>
    /// TOKEN_PRIVILEGES with room for one privilege.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct TOKEN_PRIVILEGES
    {
        public uint PrivilegeCount;

        /// <summary>
        /// The marshaller sends exactly one element, so Privileges must hold one entry and
        /// PrivilegeCount should be 1.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public LUID_AND_ATTRIBUTES[] Privileges;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct LSA_UNICODE_STRING
    {
        /// <summary>Length of Buffer in bytes, without the terminator.</summary>
        public ushort Length;
        /// <summary>
        /// The buffer capacity in bytes, including room for the terminator.
        /// </summary>
        public ushort MaximumLength;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string Buffer;

        public LSA_UNICODE_STRING(string s)
        {
            this.Buffer = s;
            // Two bytes per UTF-16 character: "abc" gives Length 6 and MaximumLength 8. A null
            // string throws, and strings above 32767 characters overflow the ushort fields.
            this.Length = (ushort)(s.Length * 2);
            this.MaximumLength = (ushort)((s.Length + 1) * 2);
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct LSA_OBJECT_ATTRIBUTES
    {
        /// <summary>
        /// Size of the struct in bytes, normally filled in from Marshal.SizeOf before the
        /// attributes are passed.
        /// </summary>
        public int Length;
        public IntPtr RootDirectory;
        public IntPtr ObjectName;
        public uint Attributes;
        public IntPtr SecurityDescriptor;
        public IntPtr SecurityQualityOfService;
    }
}
