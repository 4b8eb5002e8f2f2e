/*
 * Switches the keyboard numeric provider to the entry type fixed at construction. That type is
 * what TogglePtzModeCommand reads to pick its active mode and what the SelectAmgCommand handler
 * checks before it re-arms.
 */
using System;
using Ixdalin.HostApplication.Api;
using Ixdalin.Vms.Client.OpClient.DczKeyboard.StateProvider;

namespace Ixdalin.Vms.Client.OpClient.DczKeyboard.Imp.Command
{
    public class SetCurrentStateCommand : HostApplication.Api.Command
    {
        private readonly IKeyboardNumericStateProvider keyboardNumericStateProvider;
        /// <summary>
        /// Any KeyboardNumericType value is accepted, with no check of its range.
        /// </summary>
        private readonly KeyboardNumericType keyboardNumericType;

        public SetCurrentStateCommand(IKeyboardNumericStateProvider keyboardNumericStateProvider,
            KeyboardNumericType keyboardNumericType)
        {
            if (keyboardNumericStateProvider == null)
                throw new ArgumentNullException(nameof(keyboardNumericStateProvider));

            this.keyboardNumericStateProvider = keyboardNumericStateProvider;
            this.keyboardNumericType = keyboardNumericType;
        }

        public override void Execute()
        {
            this.keyboardNumericStateProvider.SetState(this.keyboardNumericType);
        }
    }
}
