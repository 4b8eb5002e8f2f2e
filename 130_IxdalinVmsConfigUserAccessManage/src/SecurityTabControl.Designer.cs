namespace Ixdalin.Vms.Config.UserAccessManagement
{
    using Ixdalin.Controls.Toolkit;
    using Ixdalin.Vms.Config.UserAccessManagement.Common;
    using Ixdalin.Vms.Config.UserAccessManagement.Interfaces;
    using Ixdalin.Vms.Config.UserAccessManagement.SecuritySettings;
    using Infragistics.Win.UltraWinTabControl;
    using log4net;
    using ObjectRepository;
    using ObjectRepository.Packages.Core;
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Forms;

    internal class SecurityTabControl : UserControl, IFilterableUserGroupAccessControl, IUserGroupAccessControl
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(SecurityTabControl));

        private readonly UserGroupTabHelper userGroupTabHelper;
        private UltraTabControl ultraTabUserManagement;
        private SecuritySettingsControl securitySettingsControl;
        private UltraTabPageControl ultraTabSecuritySettings;
        private UltraTabSharedControlsPage ultraTabSharedControlsPage1;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private readonly Container components;

        /// <summary>
        /// Initializes a new instance of the <see cref="SecurityTabControl"/> class.
        /// </summary>
        internal SecurityTabControl()
        {
            this.InitializeComponent();
            TabHelper.Init(this.ultraTabUserManagement);

            this.userGroupTabHelper = new UserGroupTabHelper(this, this.ultraTabUserManagement);

            // Security
            this.userGroupTabHelper.Add(this.securitySettingsControl, UserGroupType.Device, UserGroupType.Client);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        [SuppressMessage("StyleCop.CSharp.LayoutRules", "SA1500:CurlyBracketsForMultiLineStatementsMustNotShareLine", Justification="Generated code")]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SecurityTabControl));
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab0 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            this.ultraTabSecuritySettings = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.securitySettingsControl = new Ixdalin.Vms.Config.UserAccessManagement.SecuritySettings.SecuritySettingsControl();
            this.ultraTabUserManagement = new Infragistics.Win.UltraWinTabControl.UltraTabControl();
            this.ultraTabSharedControlsPage1 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
            this.ultraTabSecuritySettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTabUserManagement)).BeginInit();
            this.ultraTabUserManagement.SuspendLayout();
            this.SuspendLayout();
            //
            // ultraTabSecuritySettings
            //
            this.ultraTabSecuritySettings.Controls.Add(this.securitySettingsControl);
            resources.ApplyResources(this.ultraTabSecuritySettings, "ultraTabSecuritySettings");
            this.ultraTabSecuritySettings.Name = "ultraTabSecuritySettings";
            //
            // securitySettingsControl
            //
            this.securitySettingsControl.Broker = null;
            resources.ApplyResources(this.securitySettingsControl, "securitySettingsControl");
            this.securitySettingsControl.Name = "securitySettingsControl";
            //
            // ultraTabUserManagement
            //
            this.ultraTabUserManagement.Controls.Add(this.ultraTabSharedControlsPage1);
            this.ultraTabUserManagement.Controls.Add(this.ultraTabSecuritySettings);
            resources.ApplyResources(this.ultraTabUserManagement, "ultraTabUserManagement");
            this.ultraTabUserManagement.Name = "ultraTabUserManagement";
            this.ultraTabUserManagement.SharedControlsPage = this.ultraTabSharedControlsPage1;
            ultraTab0.TabPage = this.ultraTabSecuritySettings;
            resources.ApplyResources(ultraTab0, "ultraTab0");
            ultraTab0.ForceApplyResources = "";
            this.ultraTabUserManagement.Tabs.AddRange(new Infragistics.Win.UltraWinTabControl.UltraTab[] {
            ultraTab0});
            //
            // ultraTabSharedControlsPage1
            //
            resources.ApplyResources(this.ultraTabSharedControlsPage1, "ultraTabSharedControlsPage1");
            this.ultraTabSharedControlsPage1.Name = "ultraTabSharedControlsPage1";
            //
            // SecurityTabControl
            //
            this.Controls.Add(this.ultraTabUserManagement);
            resources.ApplyResources(this, "$this");
            this.Name = "SecurityTabControl";
            this.ultraTabSecuritySettings.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultraTabUserManagement)).EndInit();
            this.ultraTabUserManagement.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        #region IObjectBrokerControl

        public ObjectBroker Broker
        {
            set
            {
                foreach (IObjectBrokerControl uiObjectBrokerControl in this.userGroupTabHelper.ObjectBrokerControls)
                {
                    uiObjectBrokerControl.Broker = value;
                }
            }
        }

        #endregion

        #region IUserGroupAccessControl

        public IUserAccessModelProvider ModelProvider
        {
            set
            {
                foreach (IUserGroupAccessControl uiUserGroupAccessControl in this.userGroupTabHelper.UserGroupAccessControls)
                {
                    uiUserGroupAccessControl.ModelProvider = value;
                }
            }
        }

        public ISelectionAccessor SelectionAccessor
        {
            set
            {
                this.userGroupTabHelper.SelectionAccessor = value;
                foreach (IUserGroupAccessControl uiUserGroupAccessControl in this.userGroupTabHelper.UserGroupAccessControls)
                {
                    uiUserGroupAccessControl.SelectionAccessor = value;
                }
            }
        }

        public void OnCancel()
        {
            foreach (IUserGroupAccessControl uiUserGroupAccessControl in this.userGroupTabHelper.UserGroupAccessControls)
            {
                uiUserGroupAccessControl.OnCancel();
            }
        }

        bool IUserGroupAccessControl.Visible
        {
            get
            {
                return this.Visible;
            }

            set
            {
                this.Visible = value;
            }
        }

        #endregion

        #region IFilterableUserGroupAccessControl

        public void OnFilterChanged()
        {
            IFilterableUserGroupAccessControl curControl = this.ultraTabUserManagement.SelectedTab.TabPage.Controls[0] as IFilterableUserGroupAccessControl;
            if (curControl != null)
            {
                curControl.OnFilterChanged();
            }
        }

        public string FilterTextBoxNullText
        {
            get
            {
                return string.Empty;
            }
        }

        #endregion

        #region IUiHelpProvider Implementation

        public Guid HelpId
        {
            get
            {
                return new Guid("{47FAC1DA-B9A2-49A0-887F-161255B20715}");
            }
        }
        #endregion
        public void OnAccept()
        {
            logger.InfoFormat("OnAccept");
            foreach (var userGroupAccessControl in this.userGroupTabHelper.UserGroupAccessControls)
            {
                userGroupAccessControl.OnAccept();
            }
        }

        /// <summary>
        /// Is called when view should be activated
        /// </summary>
        public void OnActivate()
        {
            SecurityTabControl.logger.InfoFormat("OnActivate");
            this.userGroupTabHelper.OnActivate();
        }

        internal ControlInformationData ControlInformationData
        {
            set
            {
                this.securitySettingsControl.ControlInformationData = value;
            }
        }

        public override string ToString()
        {
            return "Security";
        }
    }
}
