namespace Ixdalin.Vms.Config.UserAccessManagement
{
    using Ixdalin.Controls.Toolkit;
    using Ixdalin.Vms.Config.UserAccessManagement.Common;
    using Ixdalin.Vms.Config.UserAccessManagement.Interfaces;
    using Infragistics.Win.UltraWinTabControl;
    using log4net;
    using ObjectRepository;
    using ObjectRepository.Packages.Core;
    using ObjectRepository.Packages.UserManagement;
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Forms;

    internal class UserGroupTabControl : UserControl, IFilterableUserGroupAccessControl, IUserGroupAccessControl
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(UserGroupTabControl));

        private readonly UserGroupTabHelper userGroupTabHelper;
        private IContainer components;
        private UltraTabControl ultraTabControl;
        private UltraTabSharedControlsPage ultraTabSharedControlsPage1;
        private UltraTabPageControl devicePermissionsTabPage;
        private UltraTabPageControl operatingPermissionsTabPage;
        private UltraTabPageControl securityTabPage;
        private DevicePermissionsTabControl devicePermissionsControl;
        private OperatingPermissionsTabControl operatingPermissionsControl;
        private SecurityTabControl securityControl;

        /// <summary>
        /// Initializes a new instance of the <see cref="UserGroupTabControl"/> class.
        /// </summary>
        public UserGroupTabControl()
        {
            this.InitializeComponent();
            TabHelper.Init(this.ultraTabControl);

            this.userGroupTabHelper = new UserGroupTabHelper(this, this.ultraTabControl);

            // Security
            this.userGroupTabHelper.Add(
                this.securityControl,
                new[] { UserGroupType.Device, UserGroupType.Client },
                selectedUserGroup => !(selectedUserGroup is FourEyesGroupDataObject));

            // Operating permissions.
            this.userGroupTabHelper.Add(this.operatingPermissionsControl, UserGroupType.Device, UserGroupType.Client);

            // Device permissions.
            this.userGroupTabHelper.Add(this.devicePermissionsControl, UserGroupType.Device, UserGroupType.Configuration);
        }

        public void SetUserGroupValidator(IUserGroupValidator userGroupValidator)
        {
            this.devicePermissionsControl.SetUserGroupValidator(userGroupValidator);
            this.operatingPermissionsControl.SetUserGroupValidator(userGroupValidator);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            var temp = this.Handle;
            this.BeginInvoke(new Action<EventArgs>(this.BaseOnSizeChanged), e);
        }

        private void BaseOnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
        }

        #region IUserGroupAccessControl

        public IUserAccessModelProvider ModelProvider
        {
            set
            {
                this.securityControl.ModelProvider = value;
                this.operatingPermissionsControl.ModelProvider = value;
                this.devicePermissionsControl.ModelProvider = value;
            }
        }

        public ISelectionAccessor SelectionAccessor
        {
            set
            {
                this.userGroupTabHelper.SelectionAccessor = value;
                this.securityControl.SelectionAccessor = value;
                this.operatingPermissionsControl.SelectionAccessor = value;
                this.devicePermissionsControl.SelectionAccessor = value;
            }
        }

        public void OnAccept()
        {
            logger.InfoFormat("OnAccept");
            this.securityControl.OnAccept();
            this.operatingPermissionsControl.OnAccept();
            this.devicePermissionsControl.OnAccept();
        }

        /// <summary>Is called when view should be activated</summary>
        public void OnActivate()
        {
            logger.InfoFormat("OnActivate");
            this.userGroupTabHelper.OnActivate();
        }

        public void OnCancel()
        {
            logger.InfoFormat("OnCancel");
            this.securityControl.OnCancel();
            this.operatingPermissionsControl.OnCancel();
            this.devicePermissionsControl.OnCancel();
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

        #region IUiHelpProvider Implementation

        public Guid HelpId
        {
            get
            {
                UltraTabPageControl tabPageControl = this.ultraTabControl.SelectedTab.TabPage;
                var userGroupAccessControl = tabPageControl.Controls[0] as IUserGroupAccessControl;
                return userGroupAccessControl != null ? userGroupAccessControl.HelpId : new Guid("{D3904D0A-0660-4bab-A589-4F2DEA8EE96E}");
            }
        }
        #endregion

        #region IFilterableUserGroupAccessControl

        public void OnFilterChanged()
        {
            UltraTabPageControl tabPageControl = this.ultraTabControl.SelectedTab.TabPage;
            var filterableUserGroupAccessControl = (IFilterableUserGroupAccessControl)tabPageControl.Controls[0];
            filterableUserGroupAccessControl.OnFilterChanged();
        }

        public string FilterTextBoxNullText
        {
            get
            {
                return string.Empty;
            }
        }
        #endregion 

        #region IObjectBrokerControl

        public ObjectBroker Broker
        {
            set
            {
                this.securityControl.Broker = value;
                this.operatingPermissionsControl.Broker = value;
                this.devicePermissionsControl.Broker = value;
            }
        }
        #endregion

        #region ITreeNodeControl

        public UserAccessControl UserTree
        {
            set
            {
                this.operatingPermissionsControl.UserTree = value;
                this.devicePermissionsControl.UserTree = value;
            }
        }
        #endregion

        #region IVmsControlInformationProvider

        internal ControlInformationData ControlInformationData
        {
            set
            {
                this.userGroupTabHelper.ControlInformationData = value;
                this.devicePermissionsControl.ControlInformationData = value;
                this.operatingPermissionsControl.ControlInformationData = value;
                this.securityControl.ControlInformationData = value;
            }
        }

        #endregion

        public override string ToString()
        {
            return "UserGroupTabControl";
        }

        public void ConfigActivationFinished()
        {
            this.devicePermissionsControl.ConfigActivationFinished();
        }

        #region Component Designer generated code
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

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        [SuppressMessage("StyleCop.CSharp.LayoutRules", "SA1500:CurlyBracketsForMultiLineStatementsMustNotShareLine", Justification="Generated code")]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserGroupTabControl));
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab1 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab2 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab3 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            this.devicePermissionsTabPage = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.devicePermissionsControl = new Ixdalin.Vms.Config.UserAccessManagement.DevicePermissionsTabControl();
            this.operatingPermissionsTabPage = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.operatingPermissionsControl = new Ixdalin.Vms.Config.UserAccessManagement.OperatingPermissionsTabControl();
            this.securityTabPage = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.securityControl = new Ixdalin.Vms.Config.UserAccessManagement.SecurityTabControl();
            this.ultraTabControl = new Infragistics.Win.UltraWinTabControl.UltraTabControl();
            this.ultraTabSharedControlsPage1 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
            this.devicePermissionsTabPage.SuspendLayout();
            this.operatingPermissionsTabPage.SuspendLayout();
            this.securityTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTabControl)).BeginInit();
            this.ultraTabControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // devicePermissionsTabPage
            // 
            this.devicePermissionsTabPage.Controls.Add(this.devicePermissionsControl);
            resources.ApplyResources(this.devicePermissionsTabPage, "devicePermissionsTabPage");
            this.devicePermissionsTabPage.Name = "devicePermissionsTabPage";
            // 
            // devicePermissionsControl
            // 
            resources.ApplyResources(this.devicePermissionsControl, "devicePermissionsControl");
            this.devicePermissionsControl.Name = "devicePermissionsControl";
            // 
            // operatingPermissionsTabPage
            // 
            this.operatingPermissionsTabPage.Controls.Add(this.operatingPermissionsControl);
            resources.ApplyResources(this.operatingPermissionsTabPage, "operatingPermissionsTabPage");
            this.operatingPermissionsTabPage.Name = "operatingPermissionsTabPage";
            // 
            // operatingPermissionsControl
            // 
            resources.ApplyResources(this.operatingPermissionsControl, "operatingPermissionsControl");
            this.operatingPermissionsControl.Name = "operatingPermissionsControl";
            this.operatingPermissionsControl.UserTree = null;
            // 
            // securityTabPage
            // 
            this.securityTabPage.Controls.Add(this.securityControl);
            resources.ApplyResources(this.securityTabPage, "securityTabPage");
            this.securityTabPage.Name = "securityTabPage";
            // 
            // securityControl
            // 
            resources.ApplyResources(this.securityControl, "securityControl");
            this.securityControl.Name = "securityControl";
            // 
            // ultraTabSharedControlsPage1
            // 
            resources.ApplyResources(this.ultraTabSharedControlsPage1, "ultraTabSharedControlsPage1");
            this.ultraTabSharedControlsPage1.Name = "ultraTabSharedControlsPage1";
            resources.ApplyResources(this, "$this");
            // 
            // ultraTabControl
            // 
            this.ultraTabControl.Controls.Add(this.ultraTabSharedControlsPage1);
            this.ultraTabControl.Controls.Add(this.devicePermissionsTabPage);
            this.ultraTabControl.Controls.Add(this.operatingPermissionsTabPage);
            this.ultraTabControl.Controls.Add(this.securityTabPage);
            resources.ApplyResources(this.ultraTabControl, "ultraTabControl");
            this.ultraTabControl.Name = "ultraTabControl";
            this.ultraTabControl.SharedControlsPage = this.ultraTabSharedControlsPage1;
            ultraTab1.TabPage = this.devicePermissionsTabPage;
            resources.ApplyResources(ultraTab1, "ultraTab1");
            ultraTab2.TabPage = this.operatingPermissionsTabPage;
            resources.ApplyResources(ultraTab2, "ultraTab2");
            ultraTab3.TabPage = this.securityTabPage;
            resources.ApplyResources(ultraTab3, "ultraTab3");
            this.ultraTabControl.Tabs.AddRange(new Infragistics.Win.UltraWinTabControl.UltraTab[] {
            ultraTab1,
            ultraTab2,
            ultraTab3});
            // 
            // UserGroupTabControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ultraTabControl);
            this.Name = "UserGroupTabControl";
            this.devicePermissionsTabPage.ResumeLayout(false);
            this.operatingPermissionsTabPage.ResumeLayout(false);
            this.securityTabPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultraTabControl)).EndInit();
            this.ultraTabControl.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
