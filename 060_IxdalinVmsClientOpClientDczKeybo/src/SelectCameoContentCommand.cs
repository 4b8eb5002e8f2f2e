/*
 * Base class for keyboard commands that turn the entered numeric into a device number for the
 * selected cameo. The multisite flag is read once in the constructor, so an existing command does
 * not see later changes to the multisite status. GetKeyboardNumeric reads the entered value and,
 * in multisite mode, adds the default server number as a prefix to short numbers.
 */
using System;
using Ixdalin.HostApplication.Api;
using Ixdalin.Vms.Client.OpClient.DczKeyboard.Imp.StateProvider;
using Ixdalin.Vms.Client.OpClient.DczKeyboard.StateProvider;
using Ixdalin.Vms.Frontend.OpClient.Communication;

namespace Ixdalin.Vms.Client.OpClient.DczKeyboard.Imp.Command
{
    /// <summary>
    /// Abstract base class for commands selecting cameo content
    /// by number given by keyboard stateprovider.
    /// </summary>
    public abstract class SelectCameoContentCommand : HostApplication.Api.Command
    {
        /// <summary>
        /// Encodes the logical number of a device in the Multisite environment.
        /// </summary>
        protected const int ServerLogicalNumberOffset = 10000;

        protected readonly bool isMultisite;
        protected readonly IKeyboardNumericStateProvider keyboardNumericStateProvider;
        private readonly ServerSelectionService serverSelectionService;

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectCameoContentCommand"/>.
        /// </summary>
        protected SelectCameoContentCommand(IMultisiteStatusProvider multisiteStatusProvider, IKeyboardNumericStateProvider keyboardNumericStateProvider, ServerSelectionService serverSelectionService)
        {
            if (multisiteStatusProvider == null)
                throw new ArgumentNullException(nameof(multisiteStatusProvider));
            if (keyboardNumericStateProvider == null)
                throw new ArgumentNullException(nameof(keyboardNumericStateProvider));
            if (serverSelectionService == null)
                throw new ArgumentNullException(nameof(serverSelectionService));

            this.isMultisite = multisiteStatusProvider.IsMultisiteEnabled;
            this.keyboardNumericStateProvider = keyboardNumericStateProvider;
            this.serverSelectionService = serverSelectionService;
        }

        protected int? GetKeyboardNumeric()
        {
            if (this.keyboardNumericStateProvider.Numeric != null)
            {
                var number = (int)this.keyboardNumericStateProvider.Numeric.Value;

                // An entry shorter than five characters is treated as belonging to the default
                // server: with server 3 and entry 42, 42 + 3 * 10000 = 30042. An entry such as
                // 12345 is passed through unchanged. The test counts characters, so a negative
                // entry like -123 has length 4 and also gets the offset.
                if (this.isMultisite && number.ToString().Length < 5)
                {
                    int defaultServerNumber = this.serverSelectionService.DefaultServerNumber;
                    number += defaultServerNumber * ServerLogicalNumberOffset;
                }

                return number;
            }

            // Null means nothing was entered, and the derived commands then do nothing.
            return null;
        }
    }
}
