/*
 * Switches a virtual input on for a CCL command, taking the input number from the first command
 * parameter.
 */
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Shared.CclParser;
using Ixdalin.Vms.SDK;

namespace Ixdalin.Vms.Shared.CclActions
{
   public class AlarmOnAction : ICmdAction
    {
        private static IVirtualInputManager virtualInputManagerVar;

        private static IVirtualInputManager VirtualInputManager
        {
            get
            {
                // The manager is resolved from the service provider on first use and then shared
                // by every instance, since the field is static.
                if (virtualInputManagerVar == null)
                {
                    virtualInputManagerVar = ServiceProvider.GetObject<IVirtualInputManager>();
                }

                return virtualInputManagerVar;
            }
        }

        public void Execute(ICclCommand cmd)
        {
            var input = VirtualInputManager.GetVirtualInputByNumber(cmd.Params[0]);
            // An unknown number throws before any switch call is made.
            if (input.IsNull)
            {
                throw new ArgumentOutOfRangeException();
            }

            VirtualInputManager.SwitchOn(input);
        }
    }
}
