/*
 * Applies a service's failure actions through ChangeServiceConfig2 at the failure-actions info
 * level. ChangeRecoveryActions first enables the shutdown privilege on the current process token
 * when any action is Reboot. It then has ServiceFailureActionProvider build the structure, whose
 * action array lives in unmanaged memory that this class frees after the call. Errors are logged,
 * not thrown to the caller.
 */
using System.Collections.Generic;
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using Ixdalin.Win32;

namespace Ixdalin.Vms.Core.ServiceInstaller
{ 
    class RecoveryAdder
    {
        /// <summary>
        /// Enumerated twice, once for the reboot check and once to build the array, so it must
        /// yield the same items both times.
        /// </summary>
        private readonly IEnumerable<RecoveryAction> recoveryActions;
        private readonly Logger logger;
        private readonly int failureCountResetSeconds;
        private readonly string failureRunCommand;
        private readonly string failureRebootMessage;

        [DllImport("advapi32.dll")]
        static extern bool OpenProcessToken(IntPtr ProcessHandle, Int32 DesiredAccess, ref IntPtr TokenHandle);

        [DllImport("advapi32.dll", SetLastError = true)]
        extern static bool AdjustTokenPrivileges(
            IntPtr TokenHandle,
            [MarshalAs(UnmanagedType.Bool)]bool DisableAllPrivileges,
            [MarshalAs(UnmanagedType.Struct)]ref TOKEN_PRIVILEGES NewState,
            Int32 BufferLength,
            IntPtr PreviousState,
            ref Int32 ReturnLength);

        /// <summary>
        /// Binds ChangeServiceConfig2 to a signature that takes the failure-actions structure by
        /// reference; SetLastError lets the failure branch read the Win32 code.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "ChangeServiceConfig2", SetLastError = true)]
        static extern Boolean ChangeServiceFailureActions(IntPtr hService, int dwInfoLevel, [MarshalAs(UnmanagedType.Struct)] ref ServiceFailureActions lpInfo);


        [DllImport("kernel32.dll")]
        static extern IntPtr GetCurrentProcess();

        [DllImport("advapi32.dll", EntryPoint = "ChangeServiceConfig2")]
        static extern Boolean ChangeServiceDescription(IntPtr hService, int dwInfoLevel, [MarshalAs(UnmanagedType.Struct)] ref ServiceDescription lpInfo);

        internal RecoveryAdder(Logger logger, IEnumerable<RecoveryAction> recoveryActions, int failureCountResetSeconds, string failureRunCommand, string failureRebootMessage)
        {
            this.logger = logger;
            this.recoveryActions = recoveryActions;
            this.failureCountResetSeconds = failureCountResetSeconds;
            this.failureRunCommand = failureRunCommand;
            this.failureRebootMessage = failureRebootMessage;
        }

        /// <summary>
        /// hService must allow configuration changes. The structure passed to the native call
        /// points into tmp, so tmp is freed only in finally, after the call has returned.
        /// </summary>
        internal void ChangeRecoveryActions(IntPtr hService)
        {
            IntPtr tmp = IntPtr.Zero;
            try
            {
                // Throws if the privilege cannot be enabled; no actions are set then, and the
                // catch below logs the error.
                HandlePrivileges(recoveryActions);
                var failureActions = new ServiceFailureActionProvider(failureCountResetSeconds, failureRunCommand, failureRebootMessage, recoveryActions).GetServiceFailureActions(ref tmp);
                if (!ChangeServiceFailureActions(hService, AdvApi.SERVICE_CONFIG_FAILURE_ACTIONS, ref failureActions))
                {
                    uint errCode = (uint)Marshal.GetLastWin32Error();
                    // A failed call whose last error reads zero logs nothing.
                    if (errCode != 0)
                    {
                        logger.Error("Unable to set recovery actions " + new Win32Exception((int)errCode).Message);
                    }
                }
                else
                {
                    logger.Info("recovery actions successfully set");
                }
            }
            catch (Exception ex)
            {
                logger.Error("Unable to set recovery actions " + ex.Message);
            }
            finally
            {
                if (tmp != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(tmp);
                }
            }
        }

        /// <summary>
        /// Only a Reboot entry triggers the privilege step; the factory's default single Restart
        /// action needs none.
        /// </summary>
        private void HandlePrivileges(IEnumerable<RecoveryAction> actions)
        {
            bool hasReboot = false;
            foreach (var action in actions)
            {
                if (action.RecoveryActionType == RecoveryActionType.Reboot)
                {
                    hasReboot = true;
                    break;
                }
            }
            if (hasReboot)
            {
                GrantRebootPrivilege();
            }
        }

        /// <summary>
        /// Enables SeShutdownPrivilege on this process's token, which the service manager requires
        /// before it accepts a reboot action. Every failure is logged and rethrown, and the token
        /// handle is closed on every path.
        /// </summary>
        private void GrantRebootPrivilege()
        {
            const int TOKEN_QUERY = 0x0008;
            const int TOKEN_ADJUST_PRIVILEGES = 0x0020;
            const string SE_SHUTDOWN_NAME = "SeShutdownPrivilege";
            const int SE_PRIVILEGE_ENABLED = 0x00000002;

            IntPtr procToken = IntPtr.Zero;
            try
            {
                IntPtr thisProcess = GetCurrentProcess();

                // Both query and adjust rights on the token are needed; failure throws.
                if (!OpenProcessToken(thisProcess, TOKEN_QUERY | TOKEN_ADJUST_PRIVILEGES, ref procToken))
                {
                    logger.Error("Unable to grant reboot privilege ");
                    throw new Exception();
                }
                logger.Info("process token successfully acquired");

                // LookupPrivilegeValue fills the 64-bit identifier as high and low parts, copied
                // below into the LUID that TOKEN_PRIVILEGES expects.
                LARGE_INTEGER luid = new LARGE_INTEGER();
                AdvApi.LookupPrivilegeValue(null, SE_SHUTDOWN_NAME, ref luid);
                TOKEN_PRIVILEGES priv = new TOKEN_PRIVILEGES();
                priv.PrivilegeCount = 1;
                priv.Privileges = new LUID_AND_ATTRIBUTES[1];
                LUID luid2 = new LUID();
                luid2.HighPart = luid.highpart;
                luid2.LowPart = luid.lowpart;
                priv.Privileges[0].pLuid = luid2;
                priv.Privileges[0].Attributes = SE_PRIVILEGE_ENABLED;
                int rl = 0;
                // A buffer length of 0 with a null PreviousState asks for no copy of the previous
                // privilege state.
                AdjustTokenPrivileges(procToken, false, ref priv, 0, IntPtr.Zero, ref rl);
                // The return value is ignored and the last error decides, because
                // AdjustTokenPrivileges can succeed yet report that not every privilege was
                // assigned; that case also counts as failure.
                uint errCode = (uint)Marshal.GetLastWin32Error();
                if (errCode != 0)
                {
                    logger.Error("Unable to grant reboot privilege " + new Win32Exception((int)errCode).Message);
                    throw new Exception();
                }
                logger.Info("reboot privilege successfully granted");
            }
            catch (Exception ex)
            {
                logger.Error("Unable to grant reboot privilege " + ex.Message);
                throw;
            }
            finally
            {
                if (procToken != IntPtr.Zero)
                {
                    Kernel.CloseHandle(procToken);
                }
            }
        }
    }
}
