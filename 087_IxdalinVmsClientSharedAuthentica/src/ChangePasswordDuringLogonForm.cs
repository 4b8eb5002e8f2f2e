/*
 * Modal dialog that collects an old, new and repeated password during logon and hands them to the
 * subscriber of ChangePasswordDataAvailable. CollectChangePasswordData clears the fields and shows
 * the dialog. The OK handler checks that the two new entries match, raises the event so the
 * subscriber can try the change and cancel on failure, and only then records the change and
 * closes. Errors appear in the bottom status line through ShowErrorMessage.
 */
using System; 
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ixdalin.HostApplication.Api.Support;
using Ixdalin.Vms.Client.Shared.Authentication.Resources;

namespace Ixdalin.Vms.Client.Shared.Authentication
{
    /// <summary>
    /// Dialog for entering new user password during authentication, which requires the password to be changed before a successful login.
    /// </summary>
    /// <remarks>
    /// this dialog contains several user controls to simplify the maintenance
    /// </remarks>
    public partial class ChangePasswordDuringLogonForm : BaseClientLoginFormBase, IChangePasswordDataProvider, IChangePasswordErrorNotifier
    {
        /// <summary>
        /// Grows by one entry per accepted OK click and is never cleared here, so across several
        /// CollectChangePasswordData runs it can hold more than one entry for the same user.
        /// </summary>
        private readonly List<ChangedPassword> changedPasswords = new List<ChangedPassword>();

        /// <summary>
        /// The change password data available event handler.
        /// </summary>
        public EventHandler<CancelEventArgs> ChangePasswordDataAvailable;


        /// <summary>
        /// Only builds the controls; the initial status text and the OK click handler are attached
        /// by the other constructor.
        /// </summary>
        public ChangePasswordDuringLogonForm()
        {
            InitializeComponent();
        }


        public ChangePasswordDuringLogonForm(string applicationName, Image backgroundImage, Image applicationImage,
                                             Icon applicationIcon)
            : base(applicationName, backgroundImage, applicationImage, applicationIcon)
        {
            InitializeComponent();

            SetTopStatus(Resources.Resources.ChangePwdInitial, null);
            btnOK.Click += btnOK_Click;
            applicationLoginTagUserControl.ApplicationName = null;
        }


        private void btnOK_Click(object sender, EventArgs e)
        {
            // Kept at None so the modal dialog stays open on every early return below; only the
            // success path sets OK.
            DialogResult = DialogResult.None;
            // Exact ordinal comparison; two empty boxes match and pass this check.
            if (textBoxNewPassword.Text != textBoxRepeatPassword.Text)
            {
                SetBottomStatus(Resources.Resources.BottomStatusText_NewPasswordNoMatch, Resources.Resources.OtherAuthenticationError);
                return;
            }

            if (ChangePasswordDataAvailable != null)
            {
                var cancelArgs = new CancelEventArgs();
                var originalCursor = Cursor;
                try
                {
                    Cursor = Cursors.WaitCursor;
                    // The subscriber performs the change; setting Cancel, for example after
                    // reporting an error through ShowErrorMessage, leaves the dialog open for
                    // another try.
                    ChangePasswordDataAvailable(this, cancelArgs);

                    if (cancelArgs.Cancel)
                    {
                        DialogResult = DialogResult.None;
                        return;
                    }
                }
                finally
                {
                    // restore cursor even when exceptions happen
                    Cursor = originalCursor;
                }
            }

            // Reached when there is no subscriber or the subscriber did not cancel.
            PasswordChanged = true;
            changedPasswords.Add(new ChangedPassword(UserName, NewPassword));
            DialogResult = DialogResult.OK;
            Close();
        }

        #region IChangePasswordDataProvider Members

        public string OldPassword
        {
            get
            {
                return textBoxOldPassword.Text;
            }
        }

        public string NewPassword
        {
            get
            {
                return textBoxNewPassword.Text;
            }
        }

        public string RepeatPassword
        {
            get
            {
                return textBoxRepeatPassword.Text;
            }
        }

        public bool PasswordChanged { get; private set; }

        public IEnumerable<ChangedPassword> ChangedPasswords
        {
            get
            {
                return changedPasswords;
            }
        }

        public string UserName { get; set; }

        public bool CollectChangePasswordData()
        {
            ResetDialog();

            // Blocks until the dialog closes; true only when the OK handler reached its success
            // path.
            return (ShowDialog() == DialogResult.OK);
        }

        #endregion

        private void ResetDialog()
        {
            // reset values from a previous run and set default status
            SetTopStatus(Resources.Resources.ChangePwdInitial, null);
            SetBottomStatus("", null);
            // ChangedPasswords and PasswordChanged are not reset here, so they carry over from
            // earlier runs.
            textBoxOldPassword.Text = textBoxNewPassword.Text = textBoxRepeatPassword.Text = "";
            textBoxOldPassword.Select();
        }

        #region IChangePasswordErrorNotifier Members

        public DialogResult ShowErrorMessage(string statusText, Image image)
        {
            SetBottomStatus(statusText, image);
            // Always reports OK, whatever the text; the message only replaces the bottom status
            // line.
            return DialogResult.OK;
        }

        #endregion
    }
}
