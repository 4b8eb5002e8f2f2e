/*
 * Wraps an IUserGroupRoot with an observable list of group view models for binding; the list
 * starts empty and is filled by whoever builds the root.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using Ixdalin.Vms.ConfigWizard.ViewModelSupport;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.UserAccess;

namespace Ixdalin.Vms.ConfigWizard.Pages.UserAccounts
{
    public class UserGroupRootViewModel : INotifyPropertyChanged
    {
        readonly IUserGroupRoot userGroupRoot;
        /// <summary>
        /// Held only in this view model and never written to the wrapped root.
        /// </summary>
        UserGroupType userGroupType;

        public ObservableCollection<UserGroupViewModel> UserGroups { get; private set; }

        public IUserGroupRoot UserGroupRoot
        {
            get { return userGroupRoot; }
        }

        public UserGroupType UserGroupType
        {
            get { return userGroupType; }
            set
            {
                PropertyChanged.SetPropertyValue(value, () => UserGroupType, c => { userGroupType = c; });
            }
        }

        public UserGroupRootViewModel(IUserGroupRoot userGroupRoot)
        {
            this.userGroupRoot = userGroupRoot;
            UserGroups = new ObservableCollection<UserGroupViewModel>();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Returns the root's DisplayName, so string conversion shows that name; userGroupRoot must
        /// not be null.
        /// </summary>
        public override string ToString()
        {
            return userGroupRoot.DisplayName;
        }
    }
}
