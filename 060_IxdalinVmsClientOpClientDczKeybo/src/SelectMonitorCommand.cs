/*
 * Moves selection and focus to the first cameo of the monitor whose number was typed on the
 * keyboard. The numeric is used as entered, without the multisite server offset that the cameo
 * content commands apply.
 */
using System;
using Ixdalin.HostApplication.Api;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.OpClient.DczKeyboard.StateProvider;

namespace Ixdalin.Vms.Client.OpClient.DczKeyboard.Imp.Command
{
    public class SelectMonitorCommand : HostApplication.Api.Command
    {
        private readonly IKeyboardNumericStateProvider keyboardNumericStateProvider;

        public SelectMonitorCommand(IKeyboardNumericStateProvider keyboardNumericStateProvider)
        {
            if (keyboardNumericStateProvider == null)
                throw new ArgumentNullException(nameof(keyboardNumericStateProvider));

            this.keyboardNumericStateProvider = keyboardNumericStateProvider;
        }

        public override void Execute()
        {
            if (this.keyboardNumericStateProvider.Numeric != null)
            {
                var monitorNumber = (int)this.keyboardNumericStateProvider.Numeric.Value;

                // The as-cast gives null for a cameo space that is not flexible, and that case is
                // ignored just like an unknown monitor.
                var cameoSpace = CameoService.GetCameoSpaceFromMonitor(monitorNumber) as IFlexibleCameoSpace;

                if (cameoSpace != null)
                {
                    // Index 0 takes the first cameo; the selection is set first and the cameo is
                    // focused after.
                    var cameo = cameoSpace.GetCameo(0);

                    if (cameo != null)
                    {
                        CameoService.SelectedCameo = cameo;
                        CameoService.Focus(cameo);
                    }
                }
            }
        }
    }
}
