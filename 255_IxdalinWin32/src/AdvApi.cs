/*
 * Declares advapi32 imports for the service control manager, privilege and account lookup, and LSA
 * policy rights. The service calls start from an OpenSCManager handle, from which services are
 * created or opened. Every such handle must be released with CloseServiceHandle. Handle-returning
 * imports give IntPtr.Zero on failure, with the error code available from
 * Marshal.GetLastWin32Error because SetLastError is set. The LSA functions instead return an
 * NTSTATUS, which LsaNtStatusToWinError turns into a Win32 error code.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Ixdalin.Win32
{
    /// <summary>
    /// advapi32.dll: service control manager, account/LSA and privilege calls.
    /// </summary>
    public static class AdvApi
    {
        public const uint SC_MANAGER_CREATE_SERVICE = 0x0002;
        /// <summary>
        /// Includes the create-service right as well as the other manager rights.
        /// </summary>
        public const uint SC_MANAGER_ALL_ACCESS = 0xF003F;
        public const uint SERVICE_ALL_ACCESS = 0xF01FF;
        public const uint SERVICE_ERROR_NORMAL = 0x00000001;
        public const uint SERVICE_CONTROL_STOP = 0x00000001;

        /// <summary>
        /// Current-state values reported in a service status, which is read with
        /// QueryServiceStatus; SERVICE_STOPPED shares the value 1 with SERVICE_CONTROL_STOP, but
        /// the two are used in different places.
        /// </summary>
        public const uint SERVICE_STOPPED = 0x00000001;
        public const uint SERVICE_START_PENDING = 0x00000002;
        public const uint SERVICE_STOP_PENDING = 0x00000003;
        public const uint SERVICE_RUNNING = 0x00000004;
        public const uint SERVICE_CONTINUE_PENDING = 0x00000005;
        public const uint SERVICE_PAUSE_PENDING = 0x00000006;
        public const uint SERVICE_PAUSED = 0x00000007;

        /// <summary>
        /// Info levels for the dwInfoLevel argument of ChangeServiceConfig2; the description level
        /// is the one that goes with ServiceDescription.
        /// </summary>
        public const int SERVICE_CONFIG_DESCRIPTION = 1;
        public const int SERVICE_CONFIG_FAILURE_ACTIONS = 2;

        /// <summary>
        /// ExactSpelling with the W entry point binds straight to the Unicode export without
        /// probing for name variants.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "OpenSCManagerW", CharSet = CharSet.Unicode, ExactSpelling = true, SetLastError = true)]
        public static extern IntPtr OpenSCManager(string lpMachineName, string lpDatabaseName, uint dwDesiredAccess);

        /// <summary>
        /// lpdwTagId is an IntPtr, so IntPtr.Zero passes null and no tag is requested; a null
        /// lpServiceStartName runs the service as LocalSystem.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "CreateServiceW", CharSet = CharSet.Unicode, ExactSpelling = true, SetLastError = true)]
        public static extern IntPtr CreateService(
            IntPtr hSCManager,
            string lpServiceName,
            string lpDisplayName,
            uint dwDesiredAccess,
            uint dwServiceType,
            uint dwStartType,
            uint dwErrorControl,
            string lpBinaryPathName,
            string lpLoadOrderGroup,
            IntPtr lpdwTagId,
            string lpDependencies,
            string lpServiceStartName,
            string lpPassword);

        [DllImport("advapi32.dll", EntryPoint = "OpenServiceW", CharSet = CharSet.Unicode, ExactSpelling = true, SetLastError = true)]
        public static extern IntPtr OpenService(IntPtr hSCManager, string lpServiceName, uint dwDesiredAccess);

        /// <summary>
        /// Only marks the service for deletion; Windows removes it once all open handles to it are
        /// closed.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool DeleteService(IntPtr hService);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool CloseServiceHandle(IntPtr hSCObject);

        /// <summary>
        /// The returned lock must be released with UnlockServiceDatabase, or other callers cannot
        /// change the database.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern IntPtr LockServiceDatabase(IntPtr hSCManager);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool UnlockServiceDatabase(IntPtr ScLock);

        /// <summary>
        /// ANSI form, like the ChangeServiceConfig2 imports of the callers that share <see cref="ServiceDescription"/>.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "ChangeServiceConfig2A", ExactSpelling = true, SetLastError = true)]
        public static extern bool ChangeServiceConfig2(IntPtr hService, int dwInfoLevel, [MarshalAs(UnmanagedType.Struct)] ref ServiceDescription lpInfo);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool QueryServiceStatus(IntPtr hService, ref SERVICE_STATUS lpServiceStatus);

        /// <summary>
        /// Asks the service to act and returns without waiting, so a stop is confirmed by polling
        /// QueryServiceStatus until the state is SERVICE_STOPPED.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool ControlService(IntPtr hService, uint dwControl, ref SERVICE_STATUS lpServiceStatus);

        /// <summary>
        /// The LUID is received in a LARGE_INTEGER, whose field layout is the same.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "LookupPrivilegeValueW", CharSet = CharSet.Unicode, ExactSpelling = true, SetLastError = true)]
        public static extern bool LookupPrivilegeValue(string lpSystemName, string lpName, ref LARGE_INTEGER lpLuid);

        /// <summary>
        /// Returns nonzero on success. The usual pattern calls it first with IntPtr.Zero for Sid
        /// and zero sizes to learn the required sizes, then again with buffers of those sizes.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "LookupAccountNameW", CharSet = CharSet.Unicode, ExactSpelling = true, SetLastError = true)]
        public static extern int LookupAccountName(
            string lpSystemName,
            string lpAccountName,
            IntPtr Sid,
            ref int cbSid,
            StringBuilder ReferencedDomainName,
            ref int cchReferencedDomainName,
            ref int peUse);

        /// <summary>
        /// Returns 0 on success. The policy handle must be closed with LsaClose.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern uint LsaOpenPolicy(
            ref LSA_UNICODE_STRING SystemName,
            ref LSA_OBJECT_ATTRIBUTES ObjectAttributes,
            uint DesiredAccess,
            out IntPtr PolicyHandle);

        /// <summary>
        /// CountOfRights must equal the number of strings in UserRights, and AccountSid points to a
        /// SID such as one filled in by LookupAccountName.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern uint LsaAddAccountRights(
            IntPtr PolicyHandle,
            IntPtr AccountSid,
            LSA_UNICODE_STRING[] UserRights,
            uint CountOfRights);

        [DllImport("advapi32.dll")]
        public static extern uint LsaNtStatusToWinError(uint Status);

        [DllImport("advapi32.dll")]
        public static extern uint LsaClose(IntPtr ObjectHandle);
    }
}
