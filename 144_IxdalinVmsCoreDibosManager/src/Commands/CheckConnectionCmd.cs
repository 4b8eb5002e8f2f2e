/*
 * Wraps a connection check as a command: Execute hands the stored proxy to the server manager's
 * CheckConnection, while TimeoutMS and MaxCancels are read from application settings on every
 * access rather than cached.
 */
using System.ComponentModel.Composition;
using Ixdalin.Vms.Core.CommandExecutor;

namespace Ixdalin.Vms.Core.DibosManager.Commands
{
    internal class CheckConnectionCmd : DibosConnectionMaintenanceCmdBase
    {
        #region Private Fields

        /// <summary>
        /// Fallback timeout passed to GetInt, and also substituted for any negative configured
        /// value.
        /// </summary>
        private const int defaultTimeoutMS = 0;

        #endregion

        #region Constructor

        public CheckConnectionCmd(DibosServerManagerImpl dibosServerManager, DibosServerProxyBase dibosProxy)
            :base (dibosServerManager, dibosProxy)
        {

        }

        #endregion

        #region Public Methods

        public override void Execute()
        {
            dibosServerManager.CheckConnection(dibosProxy);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the timeout value (in milliseconds) for this command
        /// </summary>
        public override int TimeoutMS
        {
            get
            {
                int timeoutMS = UpdatedAppSettings.AppSettings.GetInt("DiBosCheckConnectionTimeoutMS", defaultTimeoutMS);
                // Negative values are clamped to the default: a setting of -500 yields 0, while
                // 2000 passes through as 2000.
                return (timeoutMS < 0) ? defaultTimeoutMS : timeoutMS;
            }
        }

        public override int MaxCancels
        {
            get
            {
                // The value 1 is the fallback passed to GetInt for the cancel-retry setting.
                return UpdatedAppSettings.AppSettings.GetInt("DiBosCheckConnectionCancelRetry", 1);
            }
        }

        #endregion
    }
}
