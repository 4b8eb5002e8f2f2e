/*
 * Wraps an IUser together with its group view model for the page; the complexity validator and
 * proxy info are only stored here. IsPasswordEmpty is read from the user on each access, and
 * nothing here raises PropertyChanged for it.
 */
using System;
using System.ComponentModel;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks;
using Ixdalin.Vms.ConfigWizard.ViewModelSupport;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.UserAccess;
using Ixdalin.Vms.Shared.PasswordComplexity;

namespace Ixdalin.Vms.ConfigWizard.Pages.UserAccounts
{
    /// <summary>
    /// A user of a user group on the user accounts page: whether it must have a complex password, and whether it has
    /// none yet (no new logon password given in the wizard).
    /// </summary>
    public class UserViewModel : INotifyPropertyChanged
    {
        private readonly IPasswordComplexityValidator passwordComplexityValidator;
        private readonly ConfigWizardCentralServerProxyInfo centralServerProxyInfo;
        private bool useComplexPassword;

        public UserViewModel(IUser user, UserGroupViewModel userGroupViewModel, IPasswordComplexityValidator passwordComplexityValidator,
            ConfigWizardCentralServerProxyInfo centralServerProxyInfo)
        {
            User = user;
            UserGroupViewModel = userGroupViewModel;
            this.passwordComplexityValidator = passwordComplexityValidator;
            this.centralServerProxyInfo = centralServerProxyInfo;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler<ObjectEventArgs> NewPasswordWasApplied;

        public event EventHandler<ObjectEventArgs> UseComplexPasswordChanged;

        public IUser User { get; }

        public UserGroupViewModel UserGroupViewModel { get; }

        public bool UseComplexPassword
        {
            get { return useComplexPassword; }
            set
            {
                PropertyChanged.SetPropertyValue(value, () => UseComplexPassword, c => { useComplexPassword = c; });
                // Raised after SetPropertyValue on every assignment, including one that repeats
                // the current value.
                UseComplexPasswordChanged?.Invoke(this, new ObjectEventArgs(value));
            }
        }

        public bool IsPasswordEmpty => !User.HasNewLogonPassword;

        public override string ToString()
        {
            // Wherever the object is turned into text, it shows as its logon name rather than its
            // type name.
            return User.LogonName;
        }
    }
}
