/*
 * When a new password is pending on the central server proxy info, replaces its credentials with
 * password credentials that keep the current user name, then reports the outcome through
 * RaiseDone. With no pending password the credentials stay as they are and the task still
 * succeeds. Any exception is logged and reported as failure.
 */
using System;
using Ixdalin.Vms.Core;
using log4net;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
{
    public class UpdateLoggedInUserCredentialsTask : ExecutableTask
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(UpdateLoggedInUserCredentialsTask));
        private readonly ConfigWizardCentralServerProxyInfo centralServerProxyInfo;

        public UpdateLoggedInUserCredentialsTask(ConfigWizardCentralServerProxyInfo centralServerProxyInfo)
        {
            this.centralServerProxyInfo = centralServerProxyInfo;
        }

        protected override void RunImpl()
        {
            try
            {
                logger.DebugFormat("Start updating logged-in credentials.");

                if (centralServerProxyInfo.NewPassword != null)
                {
                    var context = centralServerProxyInfo.Credentials;

                    centralServerProxyInfo.Credentials = new PasswordUserCredentials(context.UserName, centralServerProxyInfo.NewPassword);
                    // Clearing NewPassword after the swap makes a later run see null and keep the
                    // credentials, so a pending password is applied once.
                    centralServerProxyInfo.NewPassword = null;
                }
                else
                {
                    logger.DebugFormat("Password of logged-in user was not changed.");
                }

                logger.DebugFormat("Updating logged-in credentials was done.");

                RaiseDone(true);
            }
            catch (Exception e)
            {
                logger.Error(e.Message, e.InnerException);
                RaiseDone(false);
            }
        }

        protected override void CancelImpl()
        {
            throw new NotImplementedException();
        }
    }
}
