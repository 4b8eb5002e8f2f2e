/*
 * Presents a dialog for editing and testing the LDAP authentication settings, held by an
 * IUserAuthenticationLdap service resolved lazily through ServiceProvider. The constructor fills
 * the filter combo boxes with preset LDAP filters, maps the two supported AuthType values to
 * display names, and loads the stored settings into the controls. Each test button hands the
 * current, unsaved field values to a matching service test call and shows either a success text or
 * the service's translated error string. Every edit handler enables the save button, which sends
 * all fields back through SubmitSettings.
 */
using System;
using System.ComponentModel;
using System.DirectoryServices.Protocols;
using System.Windows.Forms;
using Ixdalin.HostApplication;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Config.UserAccessManagement.Resources;
using Ixdalin.Vms.Core;

namespace Ixdalin.Vms.Config.UserAccessManagement
{
    /// <summary>
    /// UI for Ldap authentication
    /// </summary>
    public class LdapServerSettings : Form
    {
        #region consts

        /// <summary>
        /// Preset filters offered in the combo boxes; the %usernameDN% and %username% placeholders
        /// are passed on to the service unchanged as part of the filter text.
        /// </summary>
        private const string GROUP_FILTER1 = "(&(objectclass=group)(member=%usernameDN%))";
        private const string GROUP_FILTER2 = "(&(objectclass=groupofuniquenames)(uniquemember=%usernameDN%))";
        private const string USER_FILTER1 = "(|(sAMAccountName=%username%)(userPrincipalName=%username%))";
        private const string USER_FILTER2 = "(|(employeeNumber=%username%)(uid=%username%))";
        private const string SEARCH_GROUP_FILTER = "(|(objectclass=group)(objectclass=groupofuniquenames))";
        /// <summary>
        /// Standard LDAP port; 636 below is the standard LDAPS port, and the secure check box
        /// switches between the two.
        /// </summary>
        private const string SERVER_PORT = "389";
        private const string SERVER_PORT_SECURE = "636";

        #endregion consts

        #region fields

        /// <summary>
        /// Backing field for UserAuth; it stays null until that property first resolves the
        /// service.
        /// </summary>
        private IUserAuthenticationLdap userAuth;

        #endregion fields

        #region GUI stuff

        private TextBox textBoxServer;
        private TextBox textBoxPort;
        private TextBox textBoxUser;
        private TextBox textBoxPassword;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private CheckBox checkBoxSecure;
        private TextBox textBoxLdapBasis;
        private Label label5;
        private ComboBox comboBoxUserFilter;
        private Label label6;
        private Label label7;
        private Label label8;
        private TextBox textBoxLdapBasisGroup;
        private Label label9;
        private Label label10;
        private TextBox textBoxProxyPassword;
        private TextBox textBoxProxyUser;
        private TextBox textBoxGroup;
        private Label label11;
        private ComboBox comboBoxFilterGroup;
        private Button buttonTestProxy;
        private Button buttonTestUser;
        private Button buttonTestGroup;
        private ComboBox comboBoxFilterGroups;
        private Label label12;
        private Button buttonSaveToRepository;
        private System.ComponentModel.Container components = null;
        private Label label13;
        private Button buttonCancel;
        private GroupBox groupBox2;
        private Label label14;
        private ComboBox comboBoxAuthenticationMechanism;
        /// <summary>
        /// Maps each offered mechanism to its localized display name, since the combo box holds
        /// only the names and GetSelectedAuthenticationMechanism must map them back.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<AuthType, string> authenticationMechanism2IdToDisplayName = new System.Collections.Generic.Dictionary<AuthType, string>();
        private GroupBox groupBoxProxyAuthentication;
        private RadioButton rbAnonymousUser;
        private RadioButton rbProxyUser;

        #endregion GUI stuff

        #region initialization

        /// <summary>
        /// Resolves the service on first access and caches it; if the lookup returns null, the next
        /// access tries again.
        /// </summary>
        private IUserAuthenticationLdap UserAuth
        {
            get
            {
                if (userAuth == null)
                {
                    userAuth = ServiceProvider.GetObject<IUserAuthenticationLdap>();
                }

                return userAuth;
            }
        }

        /// <summary>
        /// Get the status of UserAuth service
        /// </summary>
        public bool LdapServiceAvailable
        {
            // Reads the field rather than UserAuth, so it reports true only once a lookup has
            // succeeded, which the constructor attempts.
            get { return userAuth != null;}
        }

        /// <summary>
        /// Create ldap settings window
        /// </summary>
        public LdapServerSettings()
        {
            // The handlers wired here fire during the setup below (port text, secure box, loaded
            // settings), each enabling the save button, which is why the constructor disables it
            // again once loading ends.
            InitializeComponent();

            // Overwritten moments later when the secure box is checked and its handler writes 636.
            textBoxPort.Text = SERVER_PORT;

            // filter user
            comboBoxUserFilter.Items.Add(USER_FILTER1);
            comboBoxUserFilter.Items.Add(USER_FILTER2);
            comboBoxUserFilter.SelectedItem = USER_FILTER1;

            // filter group
            comboBoxFilterGroup.Items.Add(GROUP_FILTER1);
            comboBoxFilterGroup.Items.Add(GROUP_FILTER2);
            comboBoxFilterGroup.SelectedItem = GROUP_FILTER1;

            // filter UserToGroup
            comboBoxFilterGroups.Items.Add(SEARCH_GROUP_FILTER);
            comboBoxFilterGroups.SelectedItem = SEARCH_GROUP_FILTER;

            // Only Basic and Negotiate are offered; any other AuthType has no entry here.
            authenticationMechanism2IdToDisplayName[AuthType.Basic] = Resources.Resources.AUTHENTICATION_MECHANISM_SIMPLE;
            authenticationMechanism2IdToDisplayName[AuthType.Negotiate] = Resources.Resources.AUTHENTICATION_MECHANISM_NEGOTIATE;
            comboBoxAuthenticationMechanism.Items.Clear();
            foreach (var authenticationDisplayName in authenticationMechanism2IdToDisplayName.Values)
            {
                comboBoxAuthenticationMechanism.Items.Add(authenticationDisplayName);
            }

            // force port change, as we want to start with the highest security anyway
            checkBoxSecure.Checked = true;

            // Reading UserAuth here performs the service lookup; without a service the form shows
            // an error, closes and returns before the save button is disabled.
            if (UserAuth != null)
            {
                // Get settings from repository and show in front
                GetSettingsFromRepository();
            }
            else
            {
                // problem
                GuiHost.MessageBox.Show("Service Error");
                Close();
                return;
            }

            // we dont want to edit for anyhoe at this stage!
            buttonSaveToRepository.Enabled = false;
        }

        /// <summary>
        /// Selects the given authentication mechanism in the combo box
        /// </summary>
        private void SelectAuthenticationMechanism(AuthType authenticationMechanism)
        {
            // The dictionary indexer throws KeyNotFoundException for a mechanism other than Basic
            // or Negotiate; if the name is not found among the items, FindStringExact returns -1
            // and the selection is cleared.
            comboBoxAuthenticationMechanism.SelectedIndex = comboBoxAuthenticationMechanism.FindStringExact(authenticationMechanism2IdToDisplayName[authenticationMechanism]);
        }

        /// <summary>
        /// returns the in the combo box selected authentication mechanism
        /// </summary>
        private AuthType GetSelectedAuthenticationMechanism()
        {
            // Reverse lookup by display name; with no selection, or a name that matches nothing,
            // the loop finds no match and Basic is returned.
            foreach(var pair in authenticationMechanism2IdToDisplayName)
            {
                if ((string)comboBoxAuthenticationMechanism.SelectedItem == pair.Value)
                {
                    return pair.Key;
                }
            }
            
            return AuthType.Basic;
        }
        #endregion initialzation

        #region GUI evnets

        /// <summary>
        /// Dispose
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases the designer component container only on explicit disposal, then lets the
            // form dispose its controls.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initalize compnents
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LdapServerSettings));
            this.textBoxServer = new System.Windows.Forms.TextBox();
            this.textBoxPort = new System.Windows.Forms.TextBox();
            this.textBoxUser = new System.Windows.Forms.TextBox();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.buttonTestUser = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.checkBoxSecure = new System.Windows.Forms.CheckBox();
            this.textBoxLdapBasis = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.comboBoxUserFilter = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.comboBoxFilterGroup = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.textBoxLdapBasisGroup = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.textBoxProxyPassword = new System.Windows.Forms.TextBox();
            this.textBoxProxyUser = new System.Windows.Forms.TextBox();
            this.buttonTestProxy = new System.Windows.Forms.Button();
            this.textBoxGroup = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.buttonTestGroup = new System.Windows.Forms.Button();
            this.comboBoxFilterGroups = new System.Windows.Forms.ComboBox();
            this.label12 = new System.Windows.Forms.Label();
            this.buttonSaveToRepository = new System.Windows.Forms.Button();
            this.label13 = new System.Windows.Forms.Label();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label14 = new System.Windows.Forms.Label();
            this.comboBoxAuthenticationMechanism = new System.Windows.Forms.ComboBox();
            this.groupBoxProxyAuthentication = new System.Windows.Forms.GroupBox();
            this.rbAnonymousUser = new System.Windows.Forms.RadioButton();
            this.rbProxyUser = new System.Windows.Forms.RadioButton();
            this.groupBox2.SuspendLayout();
            this.groupBoxProxyAuthentication.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBoxServer
            // 
            resources.ApplyResources(this.textBoxServer, "textBoxServer");
            this.textBoxServer.Name = "textBoxServer";
            this.textBoxServer.TextChanged += new System.EventHandler(this.OnTextChanged);
            // 
            // textBoxPort
            // 
            resources.ApplyResources(this.textBoxPort, "textBoxPort");
            this.textBoxPort.Name = "textBoxPort";
            this.textBoxPort.TextChanged += new System.EventHandler(this.OnTextChanged);
            // 
            // textBoxUser
            // 
            resources.ApplyResources(this.textBoxUser, "textBoxUser");
            this.textBoxUser.Name = "textBoxUser";
            this.textBoxUser.TextChanged += new System.EventHandler(this.OnTextChanged);
            // 
            // textBoxPassword
            // 
            resources.ApplyResources(this.textBoxPassword, "textBoxPassword");
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.TextChanged += new System.EventHandler(this.OnTextChanged);
            // 
            // buttonTestUser
            // 
            resources.ApplyResources(this.buttonTestUser, "buttonTestUser");
            this.buttonTestUser.Name = "buttonTestUser";
            this.buttonTestUser.Click += new System.EventHandler(this.OnButtonTestUserClick);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // checkBoxSecure
            // 
            resources.ApplyResources(this.checkBoxSecure, "checkBoxSecure");
            this.checkBoxSecure.Name = "checkBoxSecure";
            this.checkBoxSecure.CheckedChanged += new System.EventHandler(this.OnCheckBoxSecureCheckedChanged);
            // 
            // textBoxLdapBasis
            // 
            resources.ApplyResources(this.textBoxLdapBasis, "textBoxLdapBasis");
            this.textBoxLdapBasis.Name = "textBoxLdapBasis";
            this.textBoxLdapBasis.TextChanged += new System.EventHandler(this.OnTextChanged);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // comboBoxUserFilter
            // 
            resources.ApplyResources(this.comboBoxUserFilter, "comboBoxUserFilter");
            this.comboBoxUserFilter.Name = "comboBoxUserFilter";
            this.comboBoxUserFilter.TextChanged += new System.EventHandler(this.OnTextChanged);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // comboBoxFilterGroup
            // 
            resources.ApplyResources(this.comboBoxFilterGroup, "comboBoxFilterGroup");
            this.comboBoxFilterGroup.Name = "comboBoxFilterGroup";
            this.comboBoxFilterGroup.TextChanged += new System.EventHandler(this.OnTextChanged);
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // textBoxLdapBasisGroup
            // 
            resources.ApplyResources(this.textBoxLdapBasisGroup, "textBoxLdapBasisGroup");
            this.textBoxLdapBasisGroup.Name = "textBoxLdapBasisGroup";
            this.textBoxLdapBasisGroup.TextChanged += new System.EventHandler(this.OnTextChanged);
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // textBoxProxyPassword
            // 
            resources.ApplyResources(this.textBoxProxyPassword, "textBoxProxyPassword");
            this.textBoxProxyPassword.Name = "textBoxProxyPassword";
            this.textBoxProxyPassword.TextChanged += new System.EventHandler(this.OnTextChanged);
            // 
            // textBoxProxyUser
            // 
            resources.ApplyResources(this.textBoxProxyUser, "textBoxProxyUser");
            this.textBoxProxyUser.Name = "textBoxProxyUser";
            this.textBoxProxyUser.TextChanged += new System.EventHandler(this.OnTextChanged);
            // 
            // buttonTestProxy
            // 
            resources.ApplyResources(this.buttonTestProxy, "buttonTestProxy");
            this.buttonTestProxy.Name = "buttonTestProxy";
            this.buttonTestProxy.Click += new System.EventHandler(this.OnButtonTestProxyClick);
            // 
            // textBoxGroup
            // 
            resources.ApplyResources(this.textBoxGroup, "textBoxGroup");
            this.textBoxGroup.Name = "textBoxGroup";
            this.textBoxGroup.TextChanged += new System.EventHandler(this.OnTextChanged);
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // buttonTestGroup
            // 
            resources.ApplyResources(this.buttonTestGroup, "buttonTestGroup");
            this.buttonTestGroup.Name = "buttonTestGroup";
            this.buttonTestGroup.Click += new System.EventHandler(this.OnButtonTestGroupClick);
            // 
            // comboBoxFilterGroups
            // 
            resources.ApplyResources(this.comboBoxFilterGroups, "comboBoxFilterGroups");
            this.comboBoxFilterGroups.Name = "comboBoxFilterGroups";
            this.comboBoxFilterGroups.TextChanged += new System.EventHandler(this.OnTextChanged);
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // buttonSaveToRepository
            // 
            resources.ApplyResources(this.buttonSaveToRepository, "buttonSaveToRepository");
            this.buttonSaveToRepository.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonSaveToRepository.Name = "buttonSaveToRepository";
            this.buttonSaveToRepository.Click += new System.EventHandler(this.OnButtonSaveToRepositoryClick);
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.textBoxUser);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.buttonTestUser);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.label11);
            this.groupBox2.Controls.Add(this.buttonTestGroup);
            this.groupBox2.Controls.Add(this.textBoxPassword);
            this.groupBox2.Controls.Add(this.textBoxGroup);
            this.groupBox2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // comboBoxAuthenticationMechanism
            // 
            resources.ApplyResources(this.comboBoxAuthenticationMechanism, "comboBoxAuthenticationMechanism");
            this.comboBoxAuthenticationMechanism.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxAuthenticationMechanism.FormattingEnabled = true;
            this.comboBoxAuthenticationMechanism.Name = "comboBoxAuthenticationMechanism";
            this.comboBoxAuthenticationMechanism.SelectedIndexChanged += new System.EventHandler(this.OnTextChanged);
            // 
            // groupBoxProxyAuthentication
            // 
            resources.ApplyResources(this.groupBoxProxyAuthentication, "groupBoxProxyAuthentication");
            this.groupBoxProxyAuthentication.Controls.Add(this.buttonTestProxy);
            this.groupBoxProxyAuthentication.Controls.Add(this.rbAnonymousUser);
            this.groupBoxProxyAuthentication.Controls.Add(this.textBoxProxyPassword);
            this.groupBoxProxyAuthentication.Controls.Add(this.rbProxyUser);
            this.groupBoxProxyAuthentication.Controls.Add(this.textBoxProxyUser);
            this.groupBoxProxyAuthentication.Controls.Add(this.label10);
            this.groupBoxProxyAuthentication.Controls.Add(this.label9);
            this.groupBoxProxyAuthentication.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBoxProxyAuthentication.Name = "groupBoxProxyAuthentication";
            this.groupBoxProxyAuthentication.TabStop = false;
            // 
            // rbAnonymousUser
            // 
            resources.ApplyResources(this.rbAnonymousUser, "rbAnonymousUser");
            this.rbAnonymousUser.Name = "rbAnonymousUser";
            this.rbAnonymousUser.TabStop = true;
            this.rbAnonymousUser.UseVisualStyleBackColor = true;
            this.rbAnonymousUser.CheckedChanged += new System.EventHandler(this.OnProxyModeChanged);
            // 
            // rbProxyUser
            // 
            resources.ApplyResources(this.rbProxyUser, "rbProxyUser");
            this.rbProxyUser.Checked = true;
            this.rbProxyUser.Name = "rbProxyUser";
            this.rbProxyUser.TabStop = true;
            this.rbProxyUser.UseVisualStyleBackColor = true;
            this.rbProxyUser.CheckedChanged += new System.EventHandler(this.OnProxyModeChanged);
            // 
            // LdapServerSettings
            // 
            this.AcceptButton = this.buttonSaveToRepository;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.label14);
            this.Controls.Add(this.comboBoxAuthenticationMechanism);
            this.Controls.Add(this.groupBoxProxyAuthentication);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.buttonSaveToRepository);
            this.Controls.Add(this.comboBoxFilterGroups);
            this.Controls.Add(this.textBoxLdapBasisGroup);
            this.Controls.Add(this.textBoxLdapBasis);
            this.Controls.Add(this.textBoxPort);
            this.Controls.Add(this.textBoxServer);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.comboBoxFilterGroup);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.comboBoxUserFilter);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.checkBoxSecure);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.groupBox2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LdapServerSettings";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBoxProxyAuthentication.ResumeLayout(false);
            this.groupBoxProxyAuthentication.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Trigge to test user authentication
        /// </summary>
        private void OnButtonTestUserClick(object sender, EventArgs e)
        {
            try
            {
                // Sends the unsaved field values, including the proxy credentials even when
                // anonymous is chosen, since the radio buttons only disable those boxes. A
                // non-numeric or empty port makes Convert.ToInt32 throw, which the catch below
                // shows.
                LdapError ldapError = UserAuth.AuthenticateUserTest(textBoxServer.Text, Convert.ToInt32(textBoxPort.Text),
                    checkBoxSecure.Checked, GetSelectedAuthenticationMechanism(),
                    rbAnonymousUser.Checked, textBoxProxyUser.Text, textBoxProxyPassword.Text, textBoxLdapBasis.Text, comboBoxUserFilter.Text,
                    textBoxUser.Text, textBoxPassword.Text);

                if (ldapError == LdapError.Success)
                {
                    GuiHost.MessageBox.Show(Resources.Resources.LDAP_USER_TEST_SUCCESSFULL_MESSAGE);
                }
                else
                {
                    // Turns the LdapError code into text that is appended to the localized failure
                    // message.
                    string msg = UserAuth.GetLdapErrorString(ldapError);

                    GuiHost.MessageBox
                        .Show(Resources.Resources.LDAP_USER_TEST_NOT_SUCCESSFULL_MESSAGE +
                              Resources.Resources.LDAP_MESSAGE_FROM_LDAP_SERVER + " " + msg);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from port parsing or from the service are shown as message plus
                // source, so the dialog stays open.
                GuiHost.MessageBox.Show(ex.Message + ex.Source);
            }
        }

        /// <summary>
        /// Sets the LDAP port depending if secure connection or not
        /// </summary>
        private void OnCheckBoxSecureCheckedChanged(object sender, EventArgs e)
        {
            // Changing the port below also fires OnTextChanged; either path enables saving.
            EnableOkButton();

            // Replaces any custom port: checking gives 636 and unchecking gives 389, so a port
            // such as 3269 must be retyped after toggling.
            if (checkBoxSecure.Checked)
            {
                textBoxPort.Text = SERVER_PORT_SECURE;
            }
            else
            {
                textBoxPort.Text = SERVER_PORT;
            }
        }

        /// <summary>
        /// Enable OK button
        /// </summary>
        private void EnableOkButton()
        {
            // Never disabled again after construction, even if the user reverts every change.
            buttonSaveToRepository.Enabled = true;
        }

        /// <summary>
        /// Test anonymous or proxy user
        /// </summary>
        private void OnButtonTestProxyClick(object sender, EventArgs e)
        {
            try
            {
                // Tests only the bind step, so no search base, filters or end-user credentials are
                // needed.
                LdapError ldapError = UserAuth.AuthenticateProxyUserTest(textBoxServer.Text, Convert.ToInt32(textBoxPort.Text),
                    checkBoxSecure.Checked, GetSelectedAuthenticationMechanism(), rbAnonymousUser.Checked, textBoxProxyUser.Text, textBoxProxyPassword.Text);

                if (ldapError == LdapError.Success)
                {
                    GuiHost.MessageBox.Show(Resources.Resources.LDAP_PROXY_TEST_SUCCESSFULL_MESSAGE);
                }
                else
                {
                    string msg = UserAuth.GetLdapErrorString(ldapError);

                    GuiHost.MessageBox
                        .Show(Resources.Resources.LDAP_PROXY_TEST_NOT_SUCCESSFULL_MESSAGE +
                              Resources.Resources.LDAP_MESSAGE_FROM_LDAP_SERVER + " " + msg);
                }
            }
            catch (Exception ex)
            {
                GuiHost.MessageBox.Show(ex.Message + ex.Source);
            }
        }

        /// <summary>
        /// Test group 
        /// </summary>
        private void OnButtonTestGroupClick(object sender, EventArgs e)
        {
            try
            {
                // Checks that the named user, found under the user base with the user filter, is a
                // member of the named group under the group base; the user's password is not sent.
                LdapError ldapError = UserAuth.CheckUserMembershipTest(textBoxServer.Text, Convert.ToInt32(textBoxPort.Text),
                    checkBoxSecure.Checked, GetSelectedAuthenticationMechanism(), rbAnonymousUser.Checked, textBoxProxyUser.Text, textBoxProxyPassword.Text, textBoxLdapBasis.Text,
                    textBoxLdapBasisGroup.Text, comboBoxUserFilter.Text, comboBoxFilterGroup.Text,
                    textBoxUser.Text, textBoxGroup.Text);

                if (ldapError == LdapError.Success)
                {
                    GuiHost.MessageBox.Show(Resources.Resources.LDAP_GROUP_TEST_SUCCESSFULL_MESSAGE);
                }
                else
                {
                    string msg = UserAuth.GetLdapErrorString(ldapError);

                    GuiHost.MessageBox
                        .Show(Resources.Resources.LDAP_GROUP_TEST_NOT_SUCCESSFULL_MESSAGE +
                              Resources.Resources.LDAP_MESSAGE_FROM_LDAP_SERVER + " " + msg);
                }
            }
            catch (Exception ex)
            {
                GuiHost.MessageBox.Show(ex.Message + ex.Source);
            }
        }

        /// <summary>
        /// Gets configured LDAP settings.
        /// </summary>
        private void GetSettingsFromRepository()
        {
            // Defaults passed by ref; any value RetrieveSettings leaves untouched keeps these, so
            // an absent mechanism ends up as Negotiate.
            string stLdapServerUri = "";
            string stLdapBase = "";
            string stUsernameFilter = "";
            string stLdapBaseGroup = "";
            string stGroupMembershipFilter = "";
            bool bAnonymousUser = false;
            string stProxyUser = "";
            string stProxyPassword = "";
            string stSearchGroupFilter = "";

            uint uiLdapServerPort = 0;
            bool bSsl = false;
            AuthType authenticationMechanism = AuthType.Negotiate;

            // gets configuration params from repository
            UserAuth.RetrieveSettings(ref stLdapServerUri,
                ref uiLdapServerPort,
                ref bSsl,
                ref authenticationMechanism,
                ref stLdapBase,
                ref stUsernameFilter,
                ref stLdapBaseGroup,
                ref stGroupMembershipFilter,
                ref bAnonymousUser,
                ref stProxyUser,
                ref stProxyPassword,
                ref stSearchGroupFilter);

            // If the server is not empty, the configuration is really existed set GUI 
            if (!(stLdapServerUri == null || stLdapServerUri == ""))
            {
                // Fields are filled only when a server is stored; otherwise the constructor's
                // presets and the secure default of 636 remain.
                textBoxServer.Text = stLdapServerUri;
                // The box is set first: its change handler puts the mode's default port, which
                // the stored port then replaces.
                checkBoxSecure.Checked = bSsl;
                // The stored port replaces the default that the secure box's handler just wrote,
                // e.g. a stored 3269 ends up shown as "3269".
                textBoxPort.Text = Convert.ToString(uiLdapServerPort);

                textBoxLdapBasis.Text = stLdapBase;
                // A stored custom filter is appended to the presets so it can be selected.
                AddAndSelectNewComboBoxItem(comboBoxUserFilter, stUsernameFilter);

                textBoxLdapBasisGroup.Text = stLdapBaseGroup;
                AddAndSelectNewComboBoxItem(comboBoxFilterGroup, stGroupMembershipFilter);

                textBoxProxyUser.Text = stProxyUser;
                textBoxProxyPassword.Text = stProxyPassword;

                comboBoxFilterGroups.Text = stSearchGroupFilter;
                AddAndSelectNewComboBoxItem(comboBoxFilterGroups, stSearchGroupFilter);
            }
            // Applied even when no server is stored; setting true unchecks rbProxyUser and,
            // through OnProxyModeChanged, disables the proxy boxes.
            rbAnonymousUser.Checked = bAnonymousUser;
            SelectAuthenticationMechanism(authenticationMechanism);
        }

        /// <summary>
        /// Adds the new ComboBox item to a Combobox item collection and select it. 
        /// </summary>
        private static void AddAndSelectNewComboBoxItem(ComboBox comboBox, string newItem)
        {
            // String equality prevents a duplicate entry when the stored filter equals a preset.
            if (!comboBox.Items.Contains(newItem))
                comboBox.Items.Add(newItem);
            // Selecting the item also sets the combo text, which is what the save and test calls
            // read.
            comboBox.SelectedItem = newItem;
        }

        /// <summary>
        /// Write configured LDAP settings into configuration tables.
        /// </summary>
        private void SaveSettingsToRepository()
        {
            // Set parameters
            UserAuth.SubmitSettings(textBoxServer.Text,
                Convert.ToUInt32(textBoxPort.Text),
                checkBoxSecure.Checked,
                GetSelectedAuthenticationMechanism(),
                textBoxLdapBasis.Text,
                comboBoxUserFilter.Text,
                textBoxLdapBasisGroup.Text,
                comboBoxFilterGroup.Text,
                rbAnonymousUser.Checked,
                textBoxProxyUser.Text,
                textBoxProxyPassword.Text,
                comboBoxFilterGroups.Text);
        }

        /// <summary>
        /// Request to save settings in DB
        /// </summary>
        private void OnButtonSaveToRepositoryClick(object sender, EventArgs e)
        {
            // Because the button carries DialogResult.OK, WinForms closes a modal dialog after
            // this handler returns, including after the error message is shown.
            try
            {
                SaveSettingsToRepository();
            }
            catch (Exception ex)
            {
                // A non-numeric or negative port makes Convert.ToUInt32 throw here, and the stack
                // trace is shown along with the message.
                GuiHost.MessageBox.Show(ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Shared handler for every text box, each editable combo box and the mechanism selection.
        /// </summary>
        private void OnTextChanged(object sender, EventArgs e)
        {
            EnableOkButton();
        }

        /// <summary>
        /// Fires for both radio buttons; the proxy boxes follow rbProxyUser, and their text is kept
        /// and still sent when anonymous is chosen.
        /// </summary>
        private void OnProxyModeChanged(object sender, EventArgs e)
        {
            textBoxProxyUser.Enabled = rbProxyUser.Checked;
            textBoxProxyPassword.Enabled = rbProxyUser.Checked;
            EnableOkButton();
        }

        #endregion GUI events
    }
}
