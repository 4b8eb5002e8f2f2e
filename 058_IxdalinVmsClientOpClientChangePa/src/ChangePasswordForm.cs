/*
 * Shows a modal dialog that asks for the old password and the new password twice, and has the
 * central server change the password. OkButtonClick checks that the main server connection state
 * allows a change, then builds a ChangePassword object from services looked up by name and passes
 * it to ChangePassword. That method checks that both new entries match, sends old and new
 * passwords as SecureStrings, and turns each expected exception into a message, a log entry, and
 * either a refocused text box or a closed dialog.
 */
namespace Ixdalin.Vms.Client.OpClient.ChangePassword
{
    using System;
    using System.Net;
    using System.Windows.Forms;

    using Ixdalin.HostApplication.Gui;
    using Ixdalin.HostApplication.GuiHost;

    using Ixdalin.Vms.Client.OpClient.ChangePassword.Exceptions;
    using Ixdalin.Vms.Frontend.OpClient.Communication;
    using Ixdalin.Vms.Shared.PasswordComplexity;
    using Ixdalin.Vms.Shared.UserService;
    using Ixdalin.IoCServiceProvider;
    using Infragistics.Win.UltraWinEditors;

    using log4net;

    using MessageBox = Ixdalin.HostApplication.GuiHost.MessageBox;

    /// <summary>
    /// Represents the frontend for a change Password dialog.
    /// </summary>
    public class ChangePasswordForm : UltraIxdalinForm
    {
        #region Fields

        /// <summary>
        /// Shared by all instances; OkButtonClick passes it into ChangePassword as the log.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ChangePasswordForm));

        /// <summary>
        /// The password complexity validator.
        /// </summary>
        private readonly IPasswordComplexityValidator passwordComplexityValidator;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private readonly System.ComponentModel.Container components = null;

        /// <summary>
        /// The old password label.
        /// </summary>
        private Infragistics.Win.Misc.UltraLabel ultraLabel1;

        /// <summary>
        /// The new password label.
        /// </summary>
        private Infragistics.Win.Misc.UltraLabel ultraLabel2;

        /// <summary>
        /// The new password again label.
        /// </summary>
        private Infragistics.Win.Misc.UltraLabel ultraLabel3;

        /// <summary>
        /// The group box for passwords.
        /// </summary>
        private Infragistics.Win.Misc.UltraGroupBox ultraGroupBox1;

        /// <summary>
        /// The old password text box.
        /// </summary>
        private UltraTextEditor oldPasswordTextBox;

        /// <summary>
        /// The new password text box.
        /// </summary>
        private UltraTextEditor newPassword1TextBox;

        /// <summary>
        /// The new password repeat text box.
        /// </summary>
        private UltraTextEditor newPassword2TextBox;

        /// <summary>
        /// The OK button.
        /// </summary>
        private Infragistics.Win.Misc.UltraButton okButton;

        /// <summary>
        /// The cancel button.
        /// </summary>
        private Infragistics.Win.Misc.UltraButton cancelButton;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Runs only InitializeComponent, so passwordComplexityValidator stays null for forms built
        /// this way, and the PasswordNotCompliantException branch in ChangePassword depends on that
        /// validator.
        /// </summary>
        private ChangePasswordForm()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The validator is stored before the controls are built; ChangePassword reads it only when
        /// the server rejects the new password as not compliant.
        /// </summary>
        public ChangePasswordForm(IPasswordComplexityValidator passwordComplexityValidator)
        {
            this.passwordComplexityValidator = passwordComplexityValidator;
            this.InitializeComponent();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        /// The disposing.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Only a managed dispose releases the designer container; finalizer calls skip it.
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }

            // The base form is disposed in both cases, which releases the controls added in
            // InitializeComponent.
            base.Dispose(disposing);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(ChangePasswordForm));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            this.oldPasswordTextBox = new UltraTextEditor();
            this.ultraLabel1 = new Infragistics.Win.Misc.UltraLabel();
            this.ultraLabel2 = new Infragistics.Win.Misc.UltraLabel();
            this.newPassword1TextBox = new UltraTextEditor();
            this.ultraLabel3 = new Infragistics.Win.Misc.UltraLabel();
            this.newPassword2TextBox = new UltraTextEditor();
            this.ultraGroupBox1 = new Infragistics.Win.Misc.UltraGroupBox();
            this.okButton = new Infragistics.Win.Misc.UltraButton();
            this.cancelButton = new Infragistics.Win.Misc.UltraButton();
            ((System.ComponentModel.ISupportInitialize)(this.oldPasswordTextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.newPassword1TextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.newPassword2TextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox1)).BeginInit();
            this.ultraGroupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // oldPasswordTextBox
            // 
            resources.ApplyResources(this.oldPasswordTextBox, "oldPasswordTextBox");
            this.oldPasswordTextBox.Name = "oldPasswordTextBox";
            this.oldPasswordTextBox.PasswordChar = '*';
            // 
            // ultraLabel1
            // 
            resources.ApplyResources(appearance1, "appearance1");
            this.ultraLabel1.Appearance = appearance1;
            resources.ApplyResources(this.ultraLabel1, "ultraLabel1");
            this.ultraLabel1.Name = "ultraLabel1";
            // 
            // ultraLabel2
            // 
            resources.ApplyResources(appearance2, "appearance2");
            this.ultraLabel2.Appearance = appearance2;
            resources.ApplyResources(this.ultraLabel2, "ultraLabel2");
            this.ultraLabel2.Name = "ultraLabel2";
            // 
            // newPassword1TextBox
            // 
            resources.ApplyResources(this.newPassword1TextBox, "newPassword1TextBox");
            this.newPassword1TextBox.Name = "newPassword1TextBox";
            this.newPassword1TextBox.PasswordChar = '*';
            // 
            // ultraLabel3
            // 
            resources.ApplyResources(appearance3, "appearance3");
            this.ultraLabel3.Appearance = appearance3;
            resources.ApplyResources(this.ultraLabel3, "ultraLabel3");
            this.ultraLabel3.Name = "ultraLabel3";
            // 
            // newPassword2TextBox
            // 
            resources.ApplyResources(this.newPassword2TextBox, "newPassword2TextBox");
            this.newPassword2TextBox.Name = "newPassword2TextBox";
            this.newPassword2TextBox.PasswordChar = '*';
            // 
            // ultraGroupBox1
            // 
            this.ultraGroupBox1.Controls.Add(this.ultraLabel1);
            this.ultraGroupBox1.Controls.Add(this.ultraLabel3);
            this.ultraGroupBox1.Controls.Add(this.newPassword1TextBox);
            this.ultraGroupBox1.Controls.Add(this.oldPasswordTextBox);
            this.ultraGroupBox1.Controls.Add(this.ultraLabel2);
            this.ultraGroupBox1.Controls.Add(this.newPassword2TextBox);
            resources.ApplyResources(this.ultraGroupBox1, "ultraGroupBox1");
            this.ultraGroupBox1.Name = "ultraGroupBox1";
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.Name = "okButton";
            this.okButton.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            this.okButton.Click += new System.EventHandler(this.OkButtonClick);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            this.cancelButton.Click += new System.EventHandler(this.CancelButtonClick);
            // 
            // ChangePasswordForm
            // 
            resources.ApplyResources(this, "$this");
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.CanSize = false;
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.ultraGroupBox1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChangePasswordForm";
            this.ShowIcon = false;
            ((System.ComponentModel.ISupportInitialize)(this.oldPasswordTextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.newPassword1TextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.newPassword2TextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox1)).EndInit();
            this.ultraGroupBox1.ResumeLayout(false);
            this.ultraGroupBox1.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Processes the Cancel Button click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The EventArgs.
        /// </param>
        private void CancelButtonClick(object sender, EventArgs e)
        {
            // The cancel button also carries DialogResult.Cancel and is the form's CancelButton,
            // so Escape closes the dialog the same way.
            this.Close();
        }

        /// <summary>
        /// A validation method which assures, that all values are formally okay.
        /// If this is not the case, a message is shown.
        /// </summary>
        /// <param name="messageBoxHandler">
        /// The message box handler
        /// </param>
        /// <returns>
        /// If the values are okay, true is returned. Otherwise, a message is shown
        ///  to the user and false is returned.   
        /// </returns>
        private bool AreAllEnteredValuesOkay(IMessageBoxHandler messageBoxHandler)
        {
            // Do the two new passwords match?
            if (!this.newPassword1TextBox.Text.Equals(this.newPassword2TextBox.Text))
            {
                // The comparison is ordinal and case-sensitive, so "Secret1" and "secret1" fail
                // here, while two empty boxes pass. The caller then moves focus to the first new
                // password box.
                messageBoxHandler.ShowError(Resources.Resources.IDS_PASSWORD_NOT_SIMILAR);
                return false;
            }

            // Only matching is checked here; complexity rules are enforced by the server, through
            // PasswordNotCompliantException.
            return true;
        }

        /// <summary>
        /// Processes the Ok button click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The EventArgs.
        /// </param>
        private void OkButtonClick(object sender, EventArgs e)
        {
            try
            {
                // The finally block resets the cursor on every exit, including the early return
                // and exceptions not handled in ChangePassword.
                this.Cursor = Cursors.WaitCursor;
                // The manager and the accessor are both fetched by service name at click time, not
                // held by the form.
                ICentralServerManager mgr = ServiceProvider.GetObject<ICentralServerManager>("CentralServerManager");
                ServerConnectionState state = mgr.MainServer.ServerConnectionState;

                // If the connection state rules out a change, nothing is sent; a generic failure
                // message is shown and the dialog closes.
                if (ServerConnectionStateHelper.IsChangePasswordPossible(state))
                {
                    IUserProfileAccessor accessor = ServiceProvider.GetObject<IUserProfileAccessor>("UserPermissions");
                    ChangePassword pw = new ChangePassword(mgr, accessor);
                    // A new MessageBoxHandler and the static Logger are passed in, so
                    // ChangePassword shows and logs through whatever its caller supplies.
                    this.ChangePassword(pw, new MessageBoxHandler(), Logger);
                    // Returning here skips the failure message below, and the cursor is still
                    // reset by finally.
                    return;
                }

                MessageBox.ShowError(Resources.Resources.IDS_PASSWORD_CHANGE_FAILED);
                this.Close();
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Changes the password.
        /// </summary>
        /// <param name="passwordChanger">
        /// The password Changer.
        /// </param>
        /// <param name="messageBoxHandler">
        /// The message Box Handler.
        /// </param>
        /// <param name="log">
        /// The logger.
        /// </param>
        internal void ChangePassword(IChangePassword passwordChanger, IMessageBoxHandler messageBoxHandler, ILog log)
        {
            // Success and most failures close the form. A mismatch, a wrong old password that is
            // not a concurrent change, and a non-compliant password leave it open with focus on
            // the field to correct.
            try
            {
                // Are all values okay?
                if (!this.AreAllEnteredValuesOkay(messageBoxHandler))
                {
                    this.newPassword1TextBox.Focus();
                    return;
                }

            // NetworkCredential converts the plain text into a SecureString through
            // SecurePassword; its empty user name is not used.
            var oldPasswordAsSecureString = new NetworkCredential(string.Empty, this.oldPasswordTextBox.Text);
            // The repeated box is read, which holds the same text as the first new password box
            // once the match check has passed.
            var newPasswordAsSecureString = new NetworkCredential(string.Empty, this.newPassword2TextBox.Text);

            // The catch blocks below map each exception from ChangeIt to its own message and
            // outcome.
            passwordChanger.ChangeIt(oldPasswordAsSecureString.SecurePassword, newPasswordAsSecureString.SecurePassword);

               
                // Reached only if ChangeIt returned without throwing.
                messageBoxHandler.ShowInformation(Resources.Resources.IDS_PASSWORDCHANGE_SUCCESSFULL);

                this.Close();
            }
            catch (PasswordIncorrectException pex)
            {
                // If the typed old password equals the password of the first stored authentication
                // entry and the server still rejects it, the password was changed elsewhere. For
                // example, if login used "abc", the user typed "abc", and the server rejects it,
                // this branch is taken. Each link of the chain is checked for null and for an
                // empty list first.
                if (Ixdalin.HostApplication.GuiHost.GuiHost.Application != null
                    && Ixdalin.HostApplication.GuiHost.GuiHost.Application.AuthenticationData != null
                    && Ixdalin.HostApplication.GuiHost.GuiHost.Application.AuthenticationData.Count > 0
                    && this.oldPasswordTextBox.Text == Ixdalin.HostApplication.GuiHost.GuiHost.Application.AuthenticationData[0].Password)
                {
                    // Shares the message and the closing step of the ConcurrencyException handler
                    // below.
                    messageBoxHandler.ShowError(Resources.Resources.IDS_CONCURRENTUSER);
                    log.Info(
                        "Another user changed the passsword concurrently. This attempt was not successful. Thrown exception:"
                        + pex.Message);

                    // The AuthenticationData is outdated in this case. Thus we close the dialog which avoids further wrong actions.
                    this.Close();
                }
                else
                {
                    // The typed old password differs from the stored login password, so the
                    // message treats it as a typing error.
                    messageBoxHandler.ShowError(Resources.Resources.IDS_PASSWORDINCORRECT);

                    log.Info(
                        "A user has tried to change his password. This attempt was not successful. Thrown exception:"
                        + pex.Message);

                    // It is important to set the focus on this textbox to assure, that the
                    // error is discovered by the user.
                    this.oldPasswordTextBox.Focus();
                }
            }
            catch (WrongPasswordTooManyTimesException wptmEx)
            {
                // This failure closes the dialog instead of letting the user retry.
                messageBoxHandler.ShowError(Resources.Resources.IDS_WRONG_PASSWORD_TOO_MANY_TIMES);
                log.Info(
                        "A user has tried to change his password but provided old wrong password too many times. Thrown exception:"
                        + wptmEx.Message);

                this.Close();
            }
            catch (PasswordNotCompliantException ex)
            {
                // The validator is called with an empty password and a null second argument, and
                // the ErrorMessage of its result is shown to the user.
                var returnValue = this.passwordComplexityValidator.Validate(string.Empty, null);
                messageBoxHandler.ShowError(returnValue.ErrorMessage);
                log.Info("The attempt to change the password failed with a PasswordNotCompliantException. " + ex.Message);
                this.newPassword1TextBox.Focus();
            }
            catch (ObjectRepository.ConcurrencyException cex)
            {
                // Same outcome as the concurrent branch of the PasswordIncorrectException handler:
                // error, log, close.
                messageBoxHandler.ShowError(Resources.Resources.IDS_CONCURRENTUSER);
                log.Info(
                    "Another user changed the passsword concurrently. This attempt was not successful. Thrown exception:"
                    + cex.Message);

                // The AuthenticationData is outdated in this case. Thus we close the dialog which avoids further wrong actions.
                this.Close();
            }
        catch (InvalidOperationException ioEx)
        {
            // The exception object goes to the logger as its own argument, so its details are
            // logged along with the message text.
            messageBoxHandler.ShowError(Resources.Resources.IDS_PASSWORD_CHANGE_FAILED);
            log.Info("Remoting error on changing the password. The attempt was not successful.", ioEx);

            this.Close();
        }
        catch (NotSupportedException nsEx)
        {
            // Shows that changing the password is not available, logs the exception text and
            // closes the dialog.
            messageBoxHandler.ShowError(Resources.Resources.IDS_CHANGEPASSWORD_NOTAVAILABLE);

            log.Info(
                        "The attempt to change the password failed with a NotSupportedException. "
                        + nsEx.Message);

            this.Close();
        }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Reads and writes the old password box directly, so internal code can fill the form
        /// without typing into it.
        /// </summary>
        internal string PasswordOld
        {
            get
            {
                return this.oldPasswordTextBox.Text;
            }

            set
            {
                this.oldPasswordTextBox.Text = value;
            }
        }

        /// <summary>
        /// Maps to the first new password box, the one that gets focus after a mismatch or a
        /// non-compliant password.
        /// </summary>
        internal string PasswordNew
        {
            get
            {
                return this.newPassword1TextBox.Text;
            }

            set
            {
                this.newPassword1TextBox.Text = value;
            }
        }

        /// <summary>
        /// Maps to the repeated new password box, which supplies the new password that
        /// ChangePassword sends.
        /// </summary>
        internal string PasswordNewRepeated
        {
            get
            {
                return this.newPassword2TextBox.Text;
            }

            set
            {
                this.newPassword2TextBox.Text = value;
            }
        }

        #endregion
    }
}
