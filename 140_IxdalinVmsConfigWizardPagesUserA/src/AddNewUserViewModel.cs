/*
 * Collects the logon name, full name and description for a new user in a pop-up and reports the
 * outcome through two events. Cancel and Accept are commands wired in the constructor. Cancel
 * raises NewUserAddingCancel. Accept hands the fields to NewUserViewModelFactory and then raises
 * NewUserDataAvailable. The target group arrives separately through OnSelectedUserGroupChanged, so
 * it must be set before Accept or the factory receives null for it. Reset empties the three text
 * fields but keeps the group.
 */
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks;
using Ixdalin.Vms.ConfigWizard.ViewModelSupport;
using Ixdalin.Vms.Shared.PasswordComplexity;
using System;
using System.ComponentModel;

namespace Ixdalin.Vms.ConfigWizard.Pages.UserAccounts
{
    public partial class AddNewUserViewModel : INotifyPropertyChanged, IResetAvailable
    {
        public event EventHandler NewUserAddingCancel;

        public event EventHandler NewUserDataAvailable;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Both dependencies are kept only to pass on to the factory when Accept runs.
        /// </summary>
        public AddNewUserViewModel(IPasswordComplexityValidator passwordComplexityValidator,
            ConfigWizardCentralServerProxyInfo configWizardCentralServerProxyInfo)
        {
            this.passwordComplexityValidator = passwordComplexityValidator;
            this.configWizardCentralServerProxyInfo = configWizardCentralServerProxyInfo;
            Cancel = new DelegateCommand(c => OnCancel());
            Accept = new DelegateCommand(c => OnAccept());
        }

        public DelegateCommand Accept { get; private set; }

        public DelegateCommand Cancel { get; private set; }

        public string LogOn
        {
            get { return loginName; }
            set
            {
                // Stored through the shared SetPropertyValue helper, which receives the setter
                // lambda for the backing field.
                PropertyChanged.SetPropertyValue(value, () => LogOn, c => { loginName = c; });
            }
        }

        public string FullName
        {
            get { return fullName; }
            set { PropertyChanged.SetPropertyValue(value, () => FullName, c => { fullName = c; }); }
        }

        public string Description
        {
            get { return description; }
            set { PropertyChanged.SetPropertyValue(value, () => Description, c => { description = c; }); }
        }

        void OnCancel()
        {
            OnNewUserAddingCancel(EventArgs.Empty);
        }

        void OnNewUserAddingCancel(EventArgs e)
        {
            var handler = NewUserAddingCancel;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        void OnAccept()
        {
            // Passes the currently held group and the three field values, then signals listeners.
            NewUserViewModelFactory.CreateNewUserViewModel(userGroup, LogOn, FullName, Description, passwordComplexityValidator, configWizardCentralServerProxyInfo);
            OnNewUserDataAvailable(EventArgs.Empty);
        }

        void OnNewUserDataAvailable(EventArgs e)
        {
            var handler = NewUserDataAvailable;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Matches the signature of UserAccountsViewModel.SelectedObjectPropertyChanged.
        /// EventObject may be any selected object, including null, and is stored without a type
        /// check.
        /// </summary>
        public void OnSelectedUserGroupChanged(object sender, ObjectEventArgs args)
        {
            userGroup = args.EventObject;
        }
    }

    public partial class AddNewUserViewModel
    {
        readonly IPasswordComplexityValidator passwordComplexityValidator;
        readonly ConfigWizardCentralServerProxyInfo configWizardCentralServerProxyInfo;
        string loginName;
        string fullName;
        string description;
        /// <summary>
        /// Last selection received by OnSelectedUserGroupChanged; null until one arrives.
        /// </summary>
        object userGroup;
    }

    public partial class AddNewUserViewModel
    {
        #region Implementation of IResetAvailable

        /// <summary>
        /// The text fields go back to empty strings rather than null, and userGroup is left as it
        /// is.
        /// </summary>
        public void Reset()
        {
            LogOn = string.Empty;
            FullName = string.Empty;
            Description = string.Empty;
        }

        #endregion
    }
}
