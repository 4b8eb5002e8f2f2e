/*
 * Host tool that opens the LDAP user group order window as a modal WPF window over the main
 * WinForms form. The constructor checks the broker and the factory, then subscribes to the
 * mediator, so each UpdateModelAndRejectInvalidChangesMessage leads to OnChanged. IsEnabled is
 * recomputed from the broker on each read and enables the tool only while some user group has an
 * LDAP group.
 */
using System.Windows;
using Ixdalin.Frontend.Framework.Wpf;
using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Infrastructure.ArgumentGuard;
using Ixdalin.Utilities;
using Ixdalin.Vms.Config.UserAccessManagement.Resources;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Models.UserManagement;
using ObjectRepository;
using WinForms = System.Windows.Forms;
using Ixdalin.Vms.Frontend.ConfigClient.Wpf.Styles.Utilities;


namespace Ixdalin.Vms.Config.UserAccessManagement.LdapGroups
{
    internal class LdapUserGroupOrderTool : Tool, IMessageHandler<UpdateModelAndRejectInvalidChangesMessage>
    {
        private readonly IObjectBroker objectBroker;
        private readonly ILdapUserGroupOrderViewModelFactory ldapUserGroupOrderViewModelFactory;

        public LdapUserGroupOrderTool(IObjectBroker objectBroker, ILdapUserGroupOrderViewModelFactory ldapUserGroupOrderViewModelFactory,
            IMediator mediator)
        {
            ArgumentGuard.VerifyNullObject(objectBroker, "objectBroker");
            ArgumentGuard.VerifyNullObject(ldapUserGroupOrderViewModelFactory, "ldapUserGroupOrderViewModelFactory");
            this.objectBroker = objectBroker;
            this.ldapUserGroupOrderViewModelFactory = ldapUserGroupOrderViewModelFactory;
            mediator.Subscribe(this);
        }

        public override void Execute()
        {
            // A new model provider is built from the broker on each Execute, and the factory turns
            // it into the view model for this opening.
            var provider = new LdapUserGroupOrderModelProvider(this.objectBroker);
            var viewModel = this.ldapUserGroupOrderViewModelFactory.CreateViewModel(provider);
            // The main form's handle is passed so the window is created against the host's main
            // window.
            var window = WinFormsIntegration.CreateCommonWindow(viewModel, GuiHost.Application.MainForm.Handle);
            window.Title = Resources.Resources.LdapUserGroupOrderTitle;
            window.ShowDialog();
        }

        /// <summary>
        /// This method made sure LdapUserGroupOrderTool can be executed only when atleast one Ldap Group is 
        /// associated with User Group
        /// </summary>
        public override bool IsEnabled
        {
            get
            {
                // Scans all user groups in the broker on every read.
                return LdapUserGroupHelper.IsAnyLdapGroupAssociatedToUserGroup(this.objectBroker);
            }
        }

        public void HandleMessage(UpdateModelAndRejectInvalidChangesMessage message)
        {
            // Pairs with IsEnabled, whose value can differ after such an update, for example once
            // a user group gains or loses its LDAP group.
            OnChanged();
        }
    }
}
