/*
 * Toggles PTZ mode between off and an active mode chosen by the current keyboard entry type. With
 * MonitorNumber_AmgCamera the active mode is PreselectionMode, which SelectAmgCommand also sets
 * for analog monitor domes. Otherwise it is CameraMode, which SelectCameraCommand sets for cameo
 * domes.
 */
using System;
using Ixdalin.HostApplication.Api;
using Ixdalin.Vms.Client.OpClient.DczKeyboard.Imp.StateProvider;
using Ixdalin.Vms.Client.OpClient.DczKeyboard.States;
using Ixdalin.Vms.Client.OpClient.DczKeyboard.StateProvider;

namespace Ixdalin.Vms.Client.OpClient.DczKeyboard.Imp.Command
{
    public class TogglePtzModeCommand : HostApplication.Api.Command
    {
        private readonly PtzModeStateProvider ptzModeStateProvider;
        private readonly IKeyboardNumericStateProvider keyboardNumericStateProvider;

        public TogglePtzModeCommand(PtzModeStateProvider ptzModeStateProvider,
            IKeyboardNumericStateProvider keyboardNumericStateProvider)
        {
            if (ptzModeStateProvider == null)
                throw new ArgumentNullException(nameof(ptzModeStateProvider));
            if (keyboardNumericStateProvider == null)
                throw new ArgumentNullException(nameof(keyboardNumericStateProvider));

            this.ptzModeStateProvider = ptzModeStateProvider;
            this.keyboardNumericStateProvider = keyboardNumericStateProvider;
        }
        /// <summary>
        /// Execute this command.
        /// </summary>
        public override void Execute()
        {
            if (this.keyboardNumericStateProvider.KeyboardNumericType == KeyboardNumericType.MonitorNumber_AmgCamera)
            {
                // Any state other than NotActive counts as active, so CameraMode under the AMG
                // entry type is switched off rather than changed to PreselectionMode.
                if ((PtzModeState)this.ptzModeStateProvider.State == PtzModeState.NotActive)
                {
                    this.ptzModeStateProvider.SetState(PtzModeState.PreselectionMode);
                }
                else
                {
                    this.ptzModeStateProvider.SetState(PtzModeState.NotActive);
                }
            }
            else
            {
                // In the same way, PreselectionMode here is switched off, and a second press then
                // enters CameraMode.
                if ((PtzModeState)this.ptzModeStateProvider.State == PtzModeState.NotActive)
                {
                    this.ptzModeStateProvider.SetState(PtzModeState.CameraMode);
                }
                else
                {
                    this.ptzModeStateProvider.SetState(PtzModeState.NotActive);
                }
            }
        }
    }
}
