/*
 * A host tool that opens the password-change dialog for the current user and decides whether the
 * tool is shown and enabled. Execute gives LDAP users only a notice. Otherwise it requires a
 * connection state that allows the change and a main server that supports the operation, then
 * shows a modal form built with the complexity validator from the service provider. IsVisible
 * hides the tool for LDAP users and for connections without password credentials. IsEnabled looks
 * up the user group's directive through the object broker and returns its ChangePassword flag.
 * IsLdapUser is shared by Execute and IsVisible and resolves the profile service on every call.
 */
using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Client.OpClient.ChangePassword.Resources;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Shared.PasswordComplexity;
using Ixdalin.Vms.Shared.UserService;
using ObjectRepository;
using ObjectRepository.Packages.UserManagement;
using log4net;

namespace Ixdalin.Vms.Client.OpClient.ChangePassword
{
    /// <summary>
    /// Describes the change password command
    /// </summary>
    public class ChangePasswordCommand : Tool
    {
        /// <summary>
        /// Supplies the main server connection's state, credentials and user group, and every
        /// member reads MainServer through it on each call.
        /// </summary>
        private readonly ICentralServerManager centralServerManager;
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ChangePasswordCommand));

        /// <summary>
        /// Default constructor
        /// </summary>
        public ChangePasswordCommand(ICentralServerManager centralServerManager)
        {
            this.centralServerManager = centralServerManager;
        }


        /// <summary>
        /// Opens the change password form to allow the change of the password
        /// </summary>
        public override void Execute()
        {
            // LDAP users get only an exclamation notice, and the form is never opened for them.
            if (!this.IsLdapUser())
            {
                ServerConnectionState serverConnectionState = this.centralServerManager.MainServer.ServerConnectionState;
                // A connection state that does not allow the change falls through to the generic
                // failure message below.
                if (ServerConnectionStateHelper.IsChangePasswordPossible(serverConnectionState))
                {
                    ICentralServerProxy mainserverProxy = this.centralServerManager.MainServer;

                    // A missing main server and a server lacking the operation both show the
                    // not-available error and stop.
                    if (mainserverProxy == null || !this.centralServerManager.IsChangePasswordOperationSupported(mainserverProxy))
                    {
                        MessageBox.ShowError(Ixdalin.Vms.Client.OpClient.ChangePassword.Resources.Resources.IDS_CHANGEPASSWORD_NOTAVAILABLE);
                        return;
                    }

                    // Resolved by its registered name on every execution and handed to the form's
                    // constructor.
                    IPasswordComplexityValidator passwordComplexityValidator = ServiceProvider.GetObject<IPasswordComplexityValidator>("PasswordComplexityValidator");
                    ChangePasswordForm changePasswordForm = new ChangePasswordForm(passwordComplexityValidator);
                    // ShowDialog blocks until the form closes, and the return that follows keeps
                    // the failure message from appearing after the dialog.
                    changePasswordForm.ShowDialog();
                    return;
                }

                MessageBox.ShowError(Ixdalin.Vms.Client.OpClient.ChangePassword.Resources.Resources.IDS_PASSWORD_CHANGE_FAILED);
            }
            else 
            {
                MessageBox.ShowExclamation(Ixdalin.Vms.Client.OpClient.ChangePassword.Resources.Resources.GetString("LdapNotice"));
            }
        }

        /// <summary>
        /// Name used for gui purpose
        /// </summary>
        public string DisplayName
        {
            get { return Ixdalin.Vms.Client.OpClient.ChangePassword.Resources.Resources.IDS_CHANGEPASSWORD_DISPLAYNAME; }
        }

        /// <summary>
        /// name used for WCF purpose
        /// </summary>
        public string Name
        {
            // A fixed, unlocalized identifier, unlike DisplayName, which comes from the resources.
            get { return "ChangePassword"; }
        }

        /// <summary>
        /// Visible only for a non-LDAP user whose main server credentials are
        /// PasswordUserCredentials, so any other credential type hides the tool.
        /// </summary>
        public override bool IsVisible
        {
            get
            {
                // Tool can only be visible when we won't show LDAP user
                // a notice. We would You chose the tool but get a notice
                // instead the requested functionality.
                return !this.IsLdapUser() && (this.centralServerManager.MainServer.Credentials is PasswordUserCredentials);
            }
        }

        /// <summary>
        /// Is used to remember the active state of the tool.
        /// </summary>
        public override bool IsEnabled
        {
            get
            {
                // The current user's group is looked up through the main server's object broker on
                // every read of this property.
                IObjectBroker objectBroker = this.centralServerManager.MainServer.GetClient<IObjectBroker>();
                var usergroupObject = objectBroker.GetObjectById<UserGroupBaseDataObject>(centralServerManager.MainServer.UserGroupId);
                // A missing group, or one without directives, disables the tool and logs the group
                // id.
                if (usergroupObject == null || usergroupObject.DirectiveObjects == null)
                {
                    Logger.ErrorFormat("Could not find UserGroupBaseDataObject for user group id {0}, or it has no directives.", centralServerManager.MainServer.UserGroupId);
                    return false;
                }

                // Takes the first directive whose Target is this group, and a null result leaves
                // the tool disabled.
                UserGroupDirectiveObject directiveObject = (UserGroupDirectiveObject)objectBroker[typeof(UserGroupDirectiveObject)].Filter("Target", usergroupObject).GetFirst();
                return directiveObject != null && directiveObject.ChangePassword;
            }
        }

        /// <summary>
        /// Resolves the profile service by name on each call, and a missing service counts as not
        /// LDAP.
        /// </summary>
        private bool IsLdapUser()
        {
            IUserProfileDiscoveryService userProfileDiscovery = ServiceProvider.GetObject<IUserProfileDiscoveryService>("UserProfile"); ;
            return userProfileDiscovery != null && userProfileDiscovery.CurrentProfile.IsLdapUser;
        }
    }
}
