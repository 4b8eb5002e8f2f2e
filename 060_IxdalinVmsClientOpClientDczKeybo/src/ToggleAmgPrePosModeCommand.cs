/*
 * Flips the enabled state held by AmgPrePosModeEnabledStateProvider on each execute, so two
 * presses return it to where it started. No keyboard entry or other state is read.
 */
using System;
using Ixdalin.HostApplication.Api;
using Ixdalin.Vms.Client.OpClient.DczKeyboard.Imp.StateProvider;

namespace Ixdalin.Vms.Client.OpClient.DczKeyboard.Imp.Command
{
    public class ToggleAmgPrePosModeCommand : HostApplication.Api.Command
    {
        private readonly AmgPrePosModeEnabledStateProvider amgPrePosModeEnabledStateProvider;

        public ToggleAmgPrePosModeCommand(AmgPrePosModeEnabledStateProvider amgPrePosModeEnabledStateProvider)
        {
            if (amgPrePosModeEnabledStateProvider == null)
                throw new ArgumentNullException(nameof(amgPrePosModeEnabledStateProvider));

            this.amgPrePosModeEnabledStateProvider = amgPrePosModeEnabledStateProvider;
        }

        public override void Execute()
        {
            this.amgPrePosModeEnabledStateProvider.ToggleState();
        }
    }
}
