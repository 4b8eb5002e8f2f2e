/*
 * Dialog that collects only a name and description for a new group. The constructor puts the
 * proposed name into the text box and stores the validator, group type and four-eyes flag; OnLoad
 * uses the latter two to pick the dialog and group-box titles. OK closes the dialog with
 * DialogResult.OK only when the validator accepts the name, and the caller reads the entered
 * values back through UserGroupName and UserGroupDescription.
 */
using System;
using System.Windows.Forms;
using Ixdalin.Vms.Config.UserAccessManagement.Interfaces;
using Ixdalin.Vms.Config.UserAccessManagement.Resources;
using ObjectRepository.Packages.Core;

namespace Ixdalin.Vms.Config.UserAccessManagement
{
    internal partial class AddUserGroupForm : Form
    {
        #region Private field
        private readonly IUserGroupValidator userGroupValidator;
        private readonly bool isFourEyesGroup;
        private readonly UserGroupType userGroupType;
        #endregion

        #region Constructors
        public AddUserGroupForm(IUserGroupValidator userGroupValidator, string userGroupNameProposal, bool isFourEyesGroup, UserGroupType userGroupType)
        {
            InitializeComponent();

            // The proposal is written straight into the text box, so the user can edit it and
            // UserGroupName returns the edited text.
            UserGroupName = userGroupNameProposal;
            this.userGroupValidator = userGroupValidator;
            this.isFourEyesGroup = isFourEyesGroup;
            this.userGroupType = userGroupType;
        }
        #endregion

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            Text = UserGroupTypeUtility.DialogTitleNewUserGroup(this.userGroupType, this.isFourEyesGroup);
            groupBox1.Text = UserGroupTypeUtility.GroupBoxTitleNewUserGroup(this.userGroupType, this.isFourEyesGroup);
        }

        #region control properties
        public string UserGroupName
        {
            get
            {
                return userGroupNameTextBox.Text;
            }

            set
            {
                userGroupNameTextBox.Text = value;
            }
        }

        public string UserGroupDescription
        {
            get
            {
                return userGroupDescriptionTextBox.Text;
            }

            set
            {
                userGroupDescriptionTextBox.Text = value;
            }
        }
        #endregion

        #region event handler
        private void OnCancelButtonClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// A rejected name leaves the dialog open with DialogResult unchanged; OK is never disabled
        /// here, so the check only runs on click.
        /// </summary>
        private void OnOkButtonClick(object sender, EventArgs e)
        {
            if (userGroupValidator.ValidateUserGroupName(userGroupNameTextBox.Text))
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }
        #endregion
    }
}
