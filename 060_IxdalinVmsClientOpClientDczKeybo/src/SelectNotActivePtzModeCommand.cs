/*
 * Turns PTZ mode off by setting the shared PTZ mode provider to NotActive on each execute,
 * whatever the current mode or keyboard entry is.
 */
using System;
using Ixdalin.HostApplication.Api;
using Ixdalin.Vms.Client.OpClient.DczKeyboard.Imp.StateProvider;
using Ixdalin.Vms.Client.OpClient.DczKeyboard.States;

namespace Ixdalin.Vms.Client.OpClient.DczKeyboard.Imp.Command
{
    public class SelectNotActivePtzModeCommand : HostApplication.Api.Command
    {
        private readonly PtzModeStateProvider ptzModeStateProvider;

        public SelectNotActivePtzModeCommand(PtzModeStateProvider ptzModeStateProvider)
        {
            if (ptzModeStateProvider == null)
                throw new ArgumentNullException(nameof(ptzModeStateProvider));

            this.ptzModeStateProvider = ptzModeStateProvider;
        }
        /// <summary>
        /// Execute this command.
        /// </summary>
        public override void Execute()
        {
            // There is no comparison with the current state first, so SetState is called on every
            // press, even when the mode is already NotActive.
            this.ptzModeStateProvider.SetState(PtzModeState.NotActive);
        }
    }
}
