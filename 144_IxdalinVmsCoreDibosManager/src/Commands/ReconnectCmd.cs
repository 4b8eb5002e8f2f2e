/*
 * Wraps a reconnect to the server as a cancelable command: Execute calls the manager's ReConnect
 * on the stored proxy inside a ComCancellation scope, and the timeout and cancel-retry limits are
 * read from application settings on each access.
 */
using System.ComponentModel.Composition;
using Ixdalin.Vms.Core.CommandExecutor;
using Ixdalin.Vms.Core.DibosManager.Threading;

namespace Ixdalin.Vms.Core.DibosManager.Commands
{
    /// <summary>
    /// Command to reconnecting to dibos
    /// </summary>
    internal class ReconnectCmd : DibosConnectionMaintenanceCmdBase, ICmdCancelable
    {
        #region Privare Fields

        private const int defaultTimeoutMS = 0;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the ReconnectCmd class.
        /// </summary>
        /// <param name="proxy">The server proxy</param>
        public ReconnectCmd(DibosServerManagerImpl dibosServerManager, DibosServerProxyBase proxy)
            :base(dibosServerManager, proxy)
        {

        }   

        #endregion

        #region Public Methods

        public override void Execute()
        {
            // The scope writes its identifier into cancellationId through the out parameter before
            // ReConnect runs, and it is disposed whether ReConnect returns or throws.
            using (new ComCancellation(out cancellationId))
            {
                dibosServerManager.ReConnect(dibosProxy);
            }
        }

        #endregion

        #region Properties

        public override int TimeoutMS
        {
            get
            {
                int timeoutMS = UpdatedAppSettings.AppSettings.GetInt("DiBosReconnectTimeoutMS", defaultTimeoutMS);
                // A negative configured timeout such as -1 is replaced by 0, while zero and
                // positive values are returned unchanged.
                return (timeoutMS < 0) ? defaultTimeoutMS : timeoutMS;
            }
        }

        public override int MaxCancels
        {
            get
            {
                return UpdatedAppSettings.AppSettings.GetInt("DiBosReconnectCancelRetry", 1);
            }
        }

        #endregion
    }
}
