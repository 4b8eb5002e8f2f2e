/*
 * Makes the server whose number was typed the default server. SelectCameoContentCommand uses that
 * default as the offset for short entries, and UserEventCommand uses it as the target in multisite
 * mode, so this command changes how later numbers are resolved.
 */
using System;
using Ixdalin.HostApplication.Api;
using Ixdalin.Vms.Client.OpClient.DczKeyboard.StateProvider;

namespace Ixdalin.Vms.Client.OpClient.DczKeyboard.Imp.Command
{
    public class SelectServerCommand : HostApplication.Api.Command
    {
        private readonly ServerSelectionService serverSelectionService;
        private readonly IKeyboardNumericStateProvider keyboardNumericStateProvider;

        public SelectServerCommand(ServerSelectionService serverSelectionService, 
            IKeyboardNumericStateProvider keyboardNumericStateProvider)
        {
            if (serverSelectionService == null)
                throw new ArgumentNullException(nameof(serverSelectionService));
            if (keyboardNumericStateProvider == null)
                throw new ArgumentNullException(nameof(keyboardNumericStateProvider));

            this.serverSelectionService = serverSelectionService;
            this.keyboardNumericStateProvider = keyboardNumericStateProvider;
        }

        public override void Execute()
        {
            // If nothing was entered, the default server stays as it was; the entry itself is not
            // cleared here.
            if (this.keyboardNumericStateProvider.Numeric != null)
            {
                var serverNumber = (int)this.keyboardNumericStateProvider.Numeric.Value;

                this.serverSelectionService.SelectDefaultServer(serverNumber);
            }
        }
    }
}
