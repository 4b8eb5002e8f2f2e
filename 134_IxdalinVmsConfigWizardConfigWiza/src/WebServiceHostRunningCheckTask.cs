namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
{
    using System;

    using Ixdalin.Vms.Frontend.OpClient.Communication;

    using log4net;

    /// <summary>
    ///     Checks if web service host is running or not.
    /// </summary>
    public class WebServiceHostRunningCheckTask : ExecutableTask
    {
        #region Static Fields

        private static readonly ILog Logger = LogManager.GetLogger(typeof(WebServiceHostRunningCheckTask));

        #endregion

        #region Fields

        /// <summary>
        /// <see cref="ICentralServerProxyInfo" /> instance is used to store properties to access central server.
        /// </summary>
        private readonly ICentralServerProxyInfo centralServerProxyInfo;

        private readonly IClientFactory clientFactory;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="WebServiceHostRunningCheckTask" /> class.
        /// </summary>
        /// <param name="centralServerProxyInfo">Holds central server access information.</param>
        /// <param name="clientFactory">The client factory.</param>
        public WebServiceHostRunningCheckTask(ICentralServerProxyInfo centralServerProxyInfo, IClientFactory clientFactory)
        {
            this.centralServerProxyInfo = centralServerProxyInfo;
            this.clientFactory = clientFactory;
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Internal implementation of WebServiceHostRunningCheckTask.
        /// </summary>
        protected override void RunImpl()
        {
            try
            {
                Logger.Debug("Web service host running check is started.");

                string computerName =
                    clientFactory.CreateSystemSettingsClient(centralServerProxyInfo).GetComputerName();

                // A reachable host that returns an empty computer name is still reported as not
                // running.
                RaiseDone(!string.IsNullOrEmpty(computerName));
            }
            catch (Exception x)
            {
                Logger.Error(x.Message, x.InnerException);

                RaiseDone(false);
            }
        }

        #endregion
    }
}
