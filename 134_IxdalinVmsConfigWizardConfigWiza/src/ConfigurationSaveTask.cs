/*
 * Commits the pending object repository changes under the current user's login name. When that
 * name is known, it also sets that user's new logon password, if one is pending, on the repository
 * service's stored credentials. Then it closes and reopens the configuration context. RunImpl runs
 * these steps in that order and reports success with RaiseDone(true); any exception is logged and
 * reported as RaiseDone(false). HasPendingChanges reads the dirty flag of the latest repository
 * transaction.
 */
using System;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.UserAccess;
using log4net;
using ObjectRepository.Vms;
using ObjectRepository.Vms.Wcf;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
{
    /// <summary>
    /// Performs configuration save on the server.
    /// </summary>
    public class ConfigurationSaveTask : ExecutableTask, IConfigurationChanger
    {
        #region Private fields

        private readonly IConfigurationContext configurationContext;
        /// <summary>
        /// Source of the login name; the null-conditional chain in RunImpl tolerates this or any
        /// link below it being null.
        /// </summary>
        private readonly ICentralServerProxyInfo centralServerProxyInfo;
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ConfigurationSaveTask));

        #endregion

        #region Constructors and destructor

        /// <summary>
        /// <see cref="ExecutableTask"/>
        /// Initializes a new instance of the <see cref="ConfigurationSaveTask"/> class.
        /// </summary>
        /// <param name="configurationContext">Provides access to an instance of <see cref="IConfigurationContext"/>.</param>
        /// <param name="centralServerProxyInfo">Provides information about the proxy for accessing the central server.</param>
        public ConfigurationSaveTask(IConfigurationContext configurationContext, ICentralServerProxyInfo centralServerProxyInfo)
        {
            this.configurationContext = configurationContext;
            this.centralServerProxyInfo = centralServerProxyInfo;
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Saves the configuration.
        /// </summary>
        protected override void RunImpl()
        {
            try
            {
                Logger.Debug("Config Wizard save configuration: Commit changes.");
                // Any null link or an empty user name leaves string.Empty here, which the check
                // below treats as no known user.
                var loginName = this.centralServerProxyInfo?.CredentialProvider?.Credentials?.UserName ?? string.Empty;
                var useLoginName = true;
                if (string.IsNullOrEmpty(loginName))
                {
                    useLoginName = false;
                    // The placeholder only labels the commit; useLoginName stays false, so no
                    // credential update is tried with it.
                    loginName = @"<???>";
                    Logger.Warn("Could not get LoginName from ICentralServerProxyInfo object; using '" + loginName + "' instead.");
                }

                // The commit runs in both cases, so changes are saved even when no user name is
                // available.
                ObjectRepositoryAccess.Commit(loginName);

                if (useLoginName)
                {
                    this.UpdateRepositoryPassword(loginName);
                }

                // Close and Open run after the commit and credential update; if either throws, the
                // catch reports failure although the commit has already taken place.
                this.configurationContext.Close();
                this.configurationContext.Open();
                this.RaiseDone(true);
            }
            catch (Exception e)
            {
                // Only the message and inner exception are logged; the task ends with a failed
                // result instead of letting the exception escape.
                Logger.Error(e.Message, e.InnerException);
                this.RaiseDone(false);
            }
        }

        /// <summary>
        /// Scans every user of each Normal-type group for one whose logon name equals loginName,
        /// ignoring case, and who has a pending new password. Break stops only the inner loop, so a
        /// matching user is handed on once per group at most.
        /// </summary>
        private void UpdateRepositoryPassword(string loginName)
        {
            //Actual password is encrypted and can not be retrieved directly therefore the repository password has to
            //be updated from plain text here - password is then set encrypted within the repository.
            var userGroups = this.configurationContext.UserAccessManagement.UserGroupRoot.GetUserGroups(x => x.UserGroupType == UserGroupType.Normal);
            foreach (var userGroup in userGroups)
            {
                // Groups that are not IUserGroup are skipped.
                if (userGroup is IUserGroup normalUserGroup)
                {
                    var userList = normalUserGroup.GetAllUser();
                    foreach (var user in userList)
                    {
                        if (user.HasNewLogonPassword && string.Compare(loginName, user.LogonName, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            SetRepositoryPassword(user);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Changes nothing unless the user is one of the service's current logins. With a single
        /// login, the credential pair is replaced when the name matches Username. With four-eyes
        /// login, each slot is checked, and only the matching slot gets the new password. For
        /// example, with Username "admin", SecondUsername "op" and user "OP", only the second
        /// branch runs: admin keeps its current password and OP gets NewLogonPassword.
        /// </summary>
        private static void SetRepositoryPassword(IUser user)
        {
            WcfServiceClient repositoryService = ObjectRepositoryAccess.RepositoryService;

            if (!repositoryService.FourEyesLogin)
            {
                if (string.Compare(user.LogonName, repositoryService.Username, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    repositoryService.SetCredentials(user.LogonName, user.NewLogonPassword, repositoryService.RemoteIp, repositoryService.ApplicationType);
                }
            }
            else
            {
                if (string.Compare(user.LogonName, repositoryService.Username, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    repositoryService.SetFourEyesCredentials(
                        user.LogonName,
                        user.NewLogonPassword,
                        repositoryService.SecondUsername,
                        repositoryService.SecondPassword,
                        repositoryService.RemoteIp,
                        repositoryService.ApplicationType);
                }

                if (string.Compare(user.LogonName, repositoryService.SecondUsername, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    repositoryService.SetFourEyesCredentials(
                        repositoryService.Username,
                        repositoryService.Password,
                        user.LogonName,
                        user.NewLogonPassword,
                        repositoryService.RemoteIp,
                        repositoryService.ApplicationType);
                }
            }
        }

        /// <summary>
        /// True while the latest repository transaction holds uncommitted changes.
        /// </summary>
        public bool HasPendingChanges => ObjectRepositoryAccess.Latest.Transaction.IsDirty;

        #endregion
    }
}
