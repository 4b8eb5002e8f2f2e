using System.Drawing;
using System.Net;
using System.Windows.Forms;
using Ixdalin.HostApplication.ApiHost;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Vms.Client.OpClient.Application.ClientSupport.Login;
using Ixdalin.Vms.Client.Shared.Authentication;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Frontend.OpClient.Communication;

namespace Ixdalin.Vms.Client.OpClient.Application.ClientSupport.ChangePassword {
    public partial class OcGuiChangePasswordDataProvider : BaseGuiAuthDataProvider, IOcChangePasswordDataProvider, IChangePasswordErrorNotifier {
        string userName;

        public OcGuiChangePasswordDataProvider() { InitializeComponent(); }

        public OcGuiChangePasswordDataProvider(IGuiApplication guiApplication, AuthApplicationType applicationType, ICentralServerManager centralServerManager)
            : base(guiApplication, applicationType, centralServerManager, null) {
            InitializeComponent();
            Init();
            // OK's result is HandleOkPressed's alone: Mono closes a modal form as soon as the button sets its
            // DialogResult, so a refused password closed the dialog (Cancel) before its message could show.
            btnOK.DialogResult = DialogResult.None;

            SetTopStatus(Resources.ChangePwdInitial, null);
        }

        protected override void OnShown(System.EventArgs e) {
            base.OnShown(e);
            // The parameterless constructor skips Init, so in test mode the label fonts are
            // applied when the dialog is shown.
            if (TestMode) {
                Init();
            }
        }

        protected override DialogResult HandleOkPressed() {
            // The match is checked before any server call. Two empty entries count as matching and
            // still go to the server.
            if (textBoxNewPassword.Text != textBoxRepeatPassword.Text) {
                SetBottomStatus(Resources.NewAndRepeatedPasswordsDontMatch, null);
                ResetNewPasswords();
            } else {
                var oldPassword = new NetworkCredential(string.Empty, textBoxOldPassword.Text);
                var newPassword = new NetworkCredential(string.Empty, textBoxNewPassword.Text);
                // NetworkCredential with an empty user name only converts each plain text into the
                // SecurePassword the server call takes.
                var status = centralServerManager.ValidateAndChangePasswordOfUser(userName, oldPassword.SecurePassword, newPassword.SecurePassword);
                if (status == ChangePasswordResult.Success) {
                    return DialogResult.OK;
                }
                
                ChangePasswordStatusToErrorNotifier.SendStatusToNotifier(status, this);

                // Old-password errors clear the old field. Rejections of the new password clear
                // both new fields. Any other error keeps the input and focuses the new password.
                if (status == ChangePasswordResult.CurrentPasswordIncorrect ||
                    status == ChangePasswordResult.InvalidInput) {
                    textBoxOldPassword.Clear();
                    textBoxOldPassword.Focus();
                } else if (status == ChangePasswordResult.NewPasswordNotIndependentFromOld ||
                           status == ChangePasswordResult.NewPasswordNotUnique || 
                           status == ChangePasswordResult.TooManyInvalidLoginAttempted) {
                    ResetNewPasswords();
                } else {
                    textBoxNewPassword.Focus();
                }
            }

            return DialogResult.None;
        }


        void Init() {
            labelOldPassword.Font = SettingFontForm.SmallFont;
            labelNewPassword.Font = SettingFontForm.SmallFont;
            labelRepeatPassword.Font = SettingFontForm.SmallFont;
        }

        void ResetNewPasswords() {
            textBoxNewPassword.Clear();
            textBoxRepeatPassword.Clear();
            textBoxNewPassword.Focus();
        }

        #region IOcChangePasswordDataProvider Members

        public bool ChangePassword(string userName) {
            SetTopStatus(string.Format(Resources.ChangePwdWithName, userName), null);
            ResetNewPasswords();
            textBoxOldPassword.Clear();

            textBoxOldPassword.Focus();
            // HandleOkPressed and AuthenticationData read this field, so it must be set before
            // ShowDialog.
            this.userName = userName;

            SetBottomStatus(string.Empty, null);

            return ShowDialog() != DialogResult.Cancel;
        }

        /// <summary>
        /// This is built from the new password text, which stays in the box after the dialog
        /// closes, so it holds the changed credentials.
        /// </summary>
        public AuthenticationData AuthenticationData {
            get { 
                var authenticationData = new AuthenticationData();
                authenticationData.Add(new NetworkCredential(userName, textBoxNewPassword.Text));
                return authenticationData;
            }
        }

        #endregion

        #region IChangePasswordErrorNotifier

        /// <summary>
        /// Errors appear in the bottom status line, not a message box.
        /// </summary>
        public DialogResult ShowErrorMessage(string statusText, Image image) {
            SetBottomStatus(statusText, image);
            return DialogResult.OK;
        }

        #endregion
    }
}
