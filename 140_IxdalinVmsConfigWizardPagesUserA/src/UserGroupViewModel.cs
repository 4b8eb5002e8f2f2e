/*
 * Wraps an IUserGroup with an observable list of user view models; the list starts empty and is
 * filled by the code that creates the group.
 */
using Ixdalin.Vms.ConfigWizard.ViewModelSupport;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.UserAccess;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Ixdalin.Vms.ConfigWizard.Pages.UserAccounts
{
    public class UserGroupViewModel : INotifyPropertyChanged
    {
        readonly IUserGroup userGroup;

        public ObservableCollection<UserViewModel> Users { get; private set; }

        public IUserGroup UserGroup
        {
            get { return userGroup; }
        }

        /// <summary>
        /// Reads and writes go straight to the wrapped IUserGroup, so edits change the model object
        /// rather than a copy held here.
        /// </summary>
        public string Description
        {
            get { return userGroup.Description; }
            set
            {
                PropertyChanged.SetPropertyValue(value, () => Description, c => { userGroup.Description = c; });
            }
        }

        public UserGroupViewModel(IUserGroup userGroup)
        {
            this.userGroup = userGroup;
            Users = new ObservableCollection<UserViewModel>();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Returns the group's DisplayName for string conversion.
        /// </summary>
        public override string ToString()
        {
            return userGroup.DisplayName;
        }
    }
}
