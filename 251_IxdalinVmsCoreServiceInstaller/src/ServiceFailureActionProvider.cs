/*
 * Converts RecoveryActions into the ServiceFailureActions structure passed to
 * ChangeServiceConfig2. The actions become a flat int array of type and delay pairs that is copied
 * into unmanaged memory. The pointer comes back through tmp; the caller owns it and must free it
 * with FreeHGlobal after the native call.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Ixdalin.Vms.Core.ServiceInstaller
{
    class ServiceFailureActionProvider
    {
        readonly int failureCountResetSeconds;
        readonly string failureRunCommand;
        readonly string failureRebootMessage;
        readonly IEnumerable<RecoveryAction> recoveryActions;

        public ServiceFailureActionProvider(int failureCountResetSeconds, string failureRunCommand, string failureRebootMessage, IEnumerable<RecoveryAction> recoveryActions)
        {
            this.failureCountResetSeconds = failureCountResetSeconds;
            this.failureRebootMessage = failureRebootMessage;
            this.failureRunCommand = failureRunCommand;
            this.recoveryActions = recoveryActions;
        }

        public Ixdalin.Win32.ServiceFailureActions GetServiceFailureActions(ref IntPtr tmp)
        {
            int[] actions = CreateActionsArray();
            return CreateServiceFailureActions(actions, ref tmp);
        }

        /// <summary>
        /// Each action adds two ints, type first and then delay, e.g. one Restart at 60000 ms gives
        /// [(int)Restart, 60000], and two actions give four ints.
        /// </summary>
        internal int[] CreateActionsArray()
        {
            List<int> recoveryActionsList = new List<int>();

            foreach (RecoveryAction action in this.recoveryActions)
            {
                recoveryActionsList.Add((int)action.RecoveryActionType);
                recoveryActionsList.Add(action.DelayMilliseconds);
            }
            return recoveryActionsList.ToArray();
        }

        private Ixdalin.Win32.ServiceFailureActions CreateServiceFailureActions(int[] actions, ref IntPtr tmp)
        {
            // Four bytes per int, e.g. two actions give 4 ints and a 16-byte block; cActions is
            // half the int count because each unmanaged entry is one type plus one delay.
            tmp = Marshal.AllocHGlobal(actions.Length * sizeof(int));
            Marshal.Copy(actions, 0, tmp, actions.Length);
            return new Ixdalin.Win32.ServiceFailureActions()
            {
                cActions = actions.Length / 2,
                dwResetPeriodSeconds = failureCountResetSeconds,
                lpCommand = failureRunCommand,
                lpRebootMsg = failureRebootMessage,
                lpsaActions = tmp
            };
        }
        
    }
}
