using System;
using Ixdalin.HostApplication.Api;

namespace Ixdalin.Vms.Client.OpClient.UserEvents
{
    /// <summary>
    /// Fires a user event (1 to 4) of a server, as its configuration says. No part holds the user events'
    /// configuration or a server call that fires one, so no command is made from it: nothing is fired.
    /// </summary>
    public sealed class FireUserEventCommand : Command
    {
        private FireUserEventCommand()
        {
        }

        /// <summary>The command configured for the user event of the server; null when none is configured.</summary>
        public static FireUserEventCommand CreateCmdsFromConfig(Guid serverId, int number)
        {
            if (number < 1 || number > 4)
                throw new ArgumentException("There is no user event " + number + ".", "number");
            return null;
        }

        public override void Execute()
        {
        }
    }
}
