/*
 * Fires one of four user events on a server. In multisite mode the target is the default selected
 * server, otherwise the main server of the central server manager; the multisite flag is read once
 * in the constructor. The command is built from configuration for that server and event number and
 * then run, and argument errors are logged instead of thrown.
 */
using System;
using Ixdalin.Vms.Client.OpClient.UserEvents;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using log4net;

namespace Ixdalin.Vms.Client.OpClient.DczKeyboard.Imp.Command
{
    public class UserEventCommand : HostApplication.Api.Command
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(UserEventCommand));

        private readonly int number;
        private readonly ICentralServerManager centralServerManager;
        private readonly bool isMultisite;
        private readonly ServerSelectionService serverSelectionService;

        public UserEventCommand(int number, ICentralServerManager centralServerManager,
            IMultisiteStatusProvider multisiteStatusProvider, ServerSelectionService serverSelectionService)
        {
            if (number < 1 || number > 4)
                throw new ArgumentOutOfRangeException(nameof(number));
            if (centralServerManager == null)
                throw new ArgumentNullException(nameof(centralServerManager));
            if (multisiteStatusProvider == null)
                throw new ArgumentNullException(nameof(multisiteStatusProvider));
            if (serverSelectionService == null)
                throw new ArgumentNullException(nameof(serverSelectionService));

            this.number = number;
            this.centralServerManager = centralServerManager;
            this.isMultisite = multisiteStatusProvider.IsMultisiteEnabled;
            this.serverSelectionService = serverSelectionService;
        }

        public override void Execute()
        {
            Guid? serverId = this.isMultisite ? this.serverSelectionService.DefaultServerId : this.centralServerManager.MainServer.ServerId;
            // A null or empty id means there is no target, so the method returns without firing or
            // logging.
            if (serverId == null || serverId == Guid.Empty)
            {
                return;
            }

            try
            {
                FireUserEventCommand command = FireUserEventCommand.CreateCmdsFromConfig(serverId.Value, this.number);
                // If configuration yields no command, the null-conditional call skips it quietly.
                command?.Execute();
            }
            catch (ArgumentException e)
            {
                // Only ArgumentException is caught and logged, by its message; other exceptions
                // propagate to the caller.
                Logger.Error(e.Message);
            }
        }
    }
}
