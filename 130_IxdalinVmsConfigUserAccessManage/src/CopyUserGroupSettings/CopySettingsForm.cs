/*
 * A dialog that copies chosen sections of settings from one source user group to one target group
 * of the same type. The constructor fills the target combo box, hides check boxes for sections
 * that do not apply to the source's type, and preselects a target. OnLoad runs the combo handlers
 * once by hand, before subscribing them, so the enabled state of the boxes and the Security box
 * match that first selection. Check and enable changes on the boxes keep the OK button and the
 * select/unselect menu in step. On OK, every section copier is called with its box's state,
 * directive objects are then verified, and the dialog closes with OK.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Ixdalin.Controls.Toolkit;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Vms.Config.UserAccessManagement.Common;
using Ixdalin.Vms.Config.UserAccessManagement.Interfaces;
using Ixdalin.Vms.Config.UserAccessManagement.Resources;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;

using log4net;

using ObjectRepository;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.Vms;

namespace Ixdalin.Vms.Config.UserAccessManagement.CopyUserGroupSettings {
  public class CopySettingsForm : Form {
    private static readonly ILog Logger = LogManager.GetLogger(
      System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
    /// <summary>
    /// Read once when the type is initialised; GetTargetGroups enumerates every user group from it,
    /// and ButtonOkClick looks up directive objects through it.
    /// </summary>
    private static readonly ObjectBroker broker = ObjectRepositoryAccess.Latest;
    private readonly UserGroupBaseDataObject srcUserGroup;
    private readonly UserGroupBaseDataObject currentLoginUserGroup;
    /// <summary>
    /// When true, OnSelectedValueChanged leaves the enabled state of the boxes alone for any
    /// non-null target, so an admin can copy even onto their own group.
    /// </summary>
    private readonly bool isLoggedOnUserAdmin;
    public UltraTreeController controllerUserGroup;
    /// <summary>
    /// Built once from the controls found under settingsGroupBox; the OK-button checks,
    /// select/unselect all and the enable logic act only on the editors in this list.
    /// </summary>
    private readonly IList<UltraCheckEditor> checkEditors;
    private readonly IStatefulUserAccessModelProvider modelProvider;

    /// <summary>
    /// Order matters: InitializeComponent must create the controls before they are collected, and
    /// InitializeCopyTo must fill the combo before InitializeCopyToSelectedItem picks from it. The
    /// combo handlers are not subscribed yet, so selecting here fires nothing; OnLoad catches up.
    /// </summary>
    internal CopySettingsForm(UserGroupBaseDataObject userGroup, IStatefulUserAccessModelProvider amodelProvider,
                              ControlInformationData controlInformationData) {
      if (userGroup == null) {
        throw new ArgumentNullException("userGroup");
      }

      if (amodelProvider == null) {
        throw new ArgumentNullException("amodelProvider");
      }

      if (controlInformationData == null) {
        throw new ArgumentNullException("controlInformationData");
      }

      InitializeComponent();
      checkEditors = new List<UltraCheckEditor>(new ControlDetectorService<UltraCheckEditor>().DetectControls(settingsGroupBox));
      srcUserGroup = userGroup;
      currentLoginUserGroup = controlInformationData.CurrentLoginGroup;
      isLoggedOnUserAdmin = controlInformationData.IsLoggedOnUserAdmin;
      modelProvider = amodelProvider;

      ultraLabelSourceUserGroup.Text = userGroup.InternalName;

      InitializeCopyTo();
      InitializeCheckboxVisibility();
      InitializeCopyToSelectedItem();
    }

    /// <summary>
    /// Prefers the first group in DisplayName order that is not the logged-in user's own group.
    /// With items [A, B] and login group A, B is chosen; with only [A], A is chosen; with no items
    /// nothing is selected and OK later shows an error.
    /// </summary>
    private void InitializeCopyToSelectedItem() {
      // Only then there is real copy to possible
      var allUserGroups = new List<UserGroupBaseDataObject>();

      foreach (var item in cbCopyTo.Items) {
        allUserGroups.Add((UserGroupBaseDataObject) item);
      }

      var userGroupToSelectInitially = allUserGroups.
        FirstOrDefault(userGroup => !userGroup.Equals(currentLoginUserGroup));

      if (userGroupToSelectInitially != null) {
        cbCopyTo.SelectedItem = userGroupToSelectInitially;
      } else if (allUserGroups.Any()) {
        cbCopyTo.SelectedItem = allUserGroups.First();
      }
    }

    #region Control_Overrides

    protected override void OnLoad(EventArgs eventArgs) {
      base.OnLoad(eventArgs);

      // manual set event on first time
      OnSelectedValueChanged(cbCopyTo, new EventArgs());
      OnSelectedIndexChanged(cbCopyTo, new EventArgs());

      // attach value change event
      cbCopyTo.SelectedValueChanged += OnSelectedValueChanged;
      cbCopyTo.SelectedIndexChanged += OnSelectedIndexChanged;

      // Computed explicitly because the handlers above only refresh the button when an editor's
      // Enabled value actually changes.
      ultraButtonOk.Enabled = IsAnyEditorCheckedAndEnabled();

      // A group type not listed keeps the title from the form's resources.
      switch (srcUserGroup.UserGroupType) {
        case UserGroupType.Local:
          Text = Resources.Resources.COPY_USERGROUP_PERMISSIONS_TITLE_LOCAL;
          break;
        case UserGroupType.Multisite:
          Text = Resources.Resources.COPY_USERGROUP_PERMISSIONS_TITLE_MULTISITE;
          break;
        case UserGroupType.Remote:
          Text = Resources.Resources.COPY_USERGROUP_PERMISSIONS_TITLE_REMOTE;
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// GetTargetGroups never returns null here; an empty result leaves the combo empty.
    /// </summary>
    private void InitializeCopyTo() {
      UserGroupBaseDataObject[] targetUserGroups = GetTargetGroups(srcUserGroup);
      if (targetUserGroups != null && targetUserGroups.Length > 0) {
        cbCopyTo.Items.AddRange(targetUserGroups);
      }
    }

    /// <summary>
    /// Hidden boxes are also unchecked, so their copier gets false and they drop out of every
    /// Visible check. Local hides one box, Multisite seven and Remote six. Security is handled
    /// separately because it depends on the selected target as well.
    /// </summary>
    private void InitializeCheckboxVisibility() {
      switch (srcUserGroup.UserGroupType) {
        case UserGroupType.Local:
          UncheckAndHide(ultraCheckEditorServerAccess);
          break;
        case UserGroupType.Multisite:
          UncheckAndHide(ultraCheckEditorLogicalTree);
          UncheckAndHide(ultraCheckEditorEventsAndAlarms);
          UncheckAndHide(ultraCheckEditorControlPriorities);
          UncheckAndHide(ultraCheckEditorCameraPermissions);
          UncheckAndHide(ultraCheckEditorDecoderPermissions);
          UncheckAndHide(ultraCheckEditConfigPermissions);
          UncheckAndHide(ultraCheckEditorAllowedUserGroupsPermission);
          break;
        case UserGroupType.Remote:
          UncheckAndHide(ultraCheckEditorServerAccess);
          UncheckAndHide(ultraCheckEditorOpFeatures);
          UncheckAndHide(ultraCheckEditorPriorities);
          UncheckAndHide(ultraCheckEditorUserInterface);
          UncheckAndHide(ultraCheckEditConfigPermissions);
          UncheckAndHide(ultraCheckEditorAllowedUserGroupsPermission);
          break;
        default:
          break;
      }

      UpdateSecurityCheckboxState();
    }

    private static void UncheckAndHide(UltraCheckEditor ultraCheckEditor) {
      ultraCheckEditor.Checked = false;
      ultraCheckEditor.Visible = false;
    }
    #endregion

    #region Common

    /// <summary>
    /// A target must differ from the source, have the ClassicTypes configuration capability and
    /// share the source's UserGroupType. The list is sorted by DisplayName with string.CompareTo,
    /// which is culture-sensitive.
    /// </summary>
    private static UserGroupBaseDataObject[] GetTargetGroups(UserGroupBaseDataObject sourceUserGroup) {
      var targetList = new List<UserGroupBaseDataObject>();

      foreach (UserGroupBaseDataObject group in broker[typeof (UserGroupBaseDataObject)]) {
        bool userGroupIsClassicConfigurable =
          UserGroupPredefinedDataObject.HasConfigurationCapability(group, UserGroupConfigurationCapabilities.ClassicTypes, true);

        if (!group.Equals(sourceUserGroup) && userGroupIsClassicConfigurable) {
          if (group.UserGroupType == sourceUserGroup.UserGroupType) {
            targetList.Add(group);
          }
        }
      }

      targetList.Sort((a, b) => a.DisplayName.CompareTo(b.DisplayName));

      return targetList.ToArray();
    }

    /// <summary>
    /// For a user, the decision rests on the user's own group. For example, if that group is the
    /// only classic group of its type, there is no target and the result is false. Any other object
    /// type gives false.
    /// </summary>
    public static bool CanBeCopied(ObjectRepository.DataObject obj) {
      if (obj is UserGroupBaseDataObject) {
        UserGroupBaseDataObject group = (UserGroupBaseDataObject)obj;
        var targetgroups = GetTargetGroups(group);
        return targetgroups.Length > 0;
      }
      if (obj  is UserDataObject) {
        UserDataObject user = (UserDataObject) obj;
        UserGroupBaseDataObject group = (UserGroupBaseDataObject)user.UserGroup;
        var targetgroups = GetTargetGroups(group);
        return targetgroups.Length > 0;
      }

      return false;
    }

    #endregion

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows_Form_Designer_generated_code

    /// <summary>
    /// Every editor starts checked. All editors except Security are wired to
    /// OnCheckEditorCheckStateChanged and OnCheckEditorEnabledStateChanged.
    /// </summary>
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CopySettingsForm));
      Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
      this.ultraCheckEditorLogicalTree = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
      this.settingsGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
      this.selectionContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.selectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.unselectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
      this.ultraCheckEditorEventsAndAlarms = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
      this.ultraCheckEditorControlPriorities = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
      this.ultraCheckEditorCameraPermissions = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
      this.ultraCheckEditorDecoderPermissions = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
      this.ultraCheckEditorOpFeatures = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
      this.ultraCheckEditConfigPermissions = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
      this.ultraCheckEditorAllowedUserGroupsPermission = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
      this.ultraCheckEditorPriorities = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
      this.ultraCheckEditorUserInterface = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
      this.ultraCheckEditorServerAccess = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
      this.ultraButtonCancel = new Infragistics.Win.Misc.UltraButton();
      this.ultraButtonOk = new Infragistics.Win.Misc.UltraButton();
      this.ultraLabelSourceUserGroup = new Infragistics.Win.Misc.UltraLabel();
      this.copyFromLabel = new System.Windows.Forms.Label();
      this.copyToLabel = new System.Windows.Forms.Label();
      this.cbCopyTo = new System.Windows.Forms.ComboBox();
      this.ultraCheckEditorSecurity = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
      ((System.ComponentModel.ISupportInitialize)(this.ultraCheckEditorLogicalTree)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.ultraCheckEditorLogicalTree)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.settingsGroupBox)).BeginInit();
      this.settingsGroupBox.SuspendLayout();
      this.selectionContextMenuStrip.SuspendLayout();
      this.flowLayoutPanel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.ultraCheckEditorEventsAndAlarms)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.ultraCheckEditorControlPriorities)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.ultraCheckEditorCameraPermissions)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.ultraCheckEditorDecoderPermissions)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.ultraCheckEditorOpFeatures)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.ultraCheckEditConfigPermissions)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.ultraCheckEditorAllowedUserGroupsPermission)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.ultraCheckEditorPriorities)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.ultraCheckEditorUserInterface)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.ultraCheckEditorServerAccess)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.ultraCheckEditorSecurity)).BeginInit();
      this.SuspendLayout();
      // 
      // ultraCheckEditorLogicalTree
      // 
      this.ultraCheckEditorLogicalTree.BackColor = System.Drawing.Color.Transparent;
      this.ultraCheckEditorLogicalTree.BackColorInternal = System.Drawing.Color.Transparent;
      this.ultraCheckEditorLogicalTree.Checked = true;
      this.ultraCheckEditorLogicalTree.CheckState = System.Windows.Forms.CheckState.Checked;
      resources.ApplyResources(this.ultraCheckEditorLogicalTree, "ultraCheckEditorLogicalTree");
      this.ultraCheckEditorLogicalTree.Name = "ultraCheckEditorLogicalTree";
      this.ultraCheckEditorLogicalTree.CheckStateChanged += new System.EventHandler(this.OnCheckEditorCheckStateChanged);
      this.ultraCheckEditorLogicalTree.EnabledChanged += new System.EventHandler(this.OnCheckEditorEnabledStateChanged);
      // 
      // settingsGroupBox
      // 
      appearance1.BorderColor = System.Drawing.SystemColors.ControlText;
      this.settingsGroupBox.Appearance = appearance1;
      this.settingsGroupBox.ContextMenuStrip = this.selectionContextMenuStrip;
      this.settingsGroupBox.Controls.Add(this.flowLayoutPanel);
      resources.ApplyResources(this.settingsGroupBox, "settingsGroupBox");
      this.settingsGroupBox.Name = "settingsGroupBox";
      // 
      // selectionContextMenuStrip
      // 
      this.selectionContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.selectAllToolStripMenuItem,
            this.unselectAllToolStripMenuItem});
      this.selectionContextMenuStrip.Name = "selectionContextMenuStrip";
      resources.ApplyResources(this.selectionContextMenuStrip, "selectionContextMenuStrip");
      // 
      // selectAllToolStripMenuItem
      // 
      this.selectAllToolStripMenuItem.Name = "selectAllToolStripMenuItem";
      resources.ApplyResources(this.selectAllToolStripMenuItem, "selectAllToolStripMenuItem");
      this.selectAllToolStripMenuItem.Click += new System.EventHandler(this.OnSelectAllSettings);
      // 
      // unselectAllToolStripMenuItem
      // 
      this.unselectAllToolStripMenuItem.Name = "unselectAllToolStripMenuItem";
      resources.ApplyResources(this.unselectAllToolStripMenuItem, "unselectAllToolStripMenuItem");
      this.unselectAllToolStripMenuItem.Click += new System.EventHandler(this.OnUnselectAllSettings);
      // 
      // flowLayoutPanel
      // 
      resources.ApplyResources(this.flowLayoutPanel, "flowLayoutPanel");
      this.flowLayoutPanel.Controls.Add(this.ultraCheckEditorLogicalTree);
      this.flowLayoutPanel.Controls.Add(this.ultraCheckEditorEventsAndAlarms);
      this.flowLayoutPanel.Controls.Add(this.ultraCheckEditorControlPriorities);
      this.flowLayoutPanel.Controls.Add(this.ultraCheckEditorCameraPermissions);
      this.flowLayoutPanel.Controls.Add(this.ultraCheckEditorDecoderPermissions);
      this.flowLayoutPanel.Controls.Add(this.ultraCheckEditorOpFeatures);
      this.flowLayoutPanel.Controls.Add(this.ultraCheckEditConfigPermissions);
      this.flowLayoutPanel.Controls.Add(this.ultraCheckEditorAllowedUserGroupsPermission);
      this.flowLayoutPanel.Controls.Add(this.ultraCheckEditorPriorities);
      this.flowLayoutPanel.Controls.Add(this.ultraCheckEditorUserInterface);
      this.flowLayoutPanel.Controls.Add(this.ultraCheckEditorServerAccess);
      this.flowLayoutPanel.Controls.Add(this.ultraCheckEditorSecurity);
      this.flowLayoutPanel.Name = "flowLayoutPanel";
      // 
      // ultraCheckEditorEventsAndAlarms
      // 
      this.ultraCheckEditorEventsAndAlarms.BackColor = System.Drawing.Color.Transparent;
      this.ultraCheckEditorEventsAndAlarms.BackColorInternal = System.Drawing.Color.Transparent;
      this.ultraCheckEditorEventsAndAlarms.Checked = true;
      this.ultraCheckEditorEventsAndAlarms.CheckState = System.Windows.Forms.CheckState.Checked;
      resources.ApplyResources(this.ultraCheckEditorEventsAndAlarms, "ultraCheckEditorEventsAndAlarms");
      this.ultraCheckEditorEventsAndAlarms.Name = "ultraCheckEditorEventsAndAlarms";
      this.ultraCheckEditorEventsAndAlarms.CheckStateChanged += new System.EventHandler(this.OnCheckEditorCheckStateChanged);
      this.ultraCheckEditorEventsAndAlarms.EnabledChanged += new System.EventHandler(this.OnCheckEditorEnabledStateChanged);
      // 
      // ultraCheckEditorControlPriorities
      // 
      this.ultraCheckEditorControlPriorities.BackColor = System.Drawing.Color.Transparent;
      this.ultraCheckEditorControlPriorities.BackColorInternal = System.Drawing.Color.Transparent;
      this.ultraCheckEditorControlPriorities.Checked = true;
      this.ultraCheckEditorControlPriorities.CheckState = System.Windows.Forms.CheckState.Checked;
      resources.ApplyResources(this.ultraCheckEditorControlPriorities, "ultraCheckEditorControlPriorities");
      this.ultraCheckEditorControlPriorities.Name = "ultraCheckEditorControlPriorities";
      this.ultraCheckEditorControlPriorities.CheckStateChanged += new System.EventHandler(this.OnCheckEditorCheckStateChanged);
      this.ultraCheckEditorControlPriorities.EnabledChanged += new System.EventHandler(this.OnCheckEditorEnabledStateChanged);
      // 
      // ultraCheckEditorCameraPermissions
      // 
      this.ultraCheckEditorCameraPermissions.BackColor = System.Drawing.Color.Transparent;
      this.ultraCheckEditorCameraPermissions.BackColorInternal = System.Drawing.Color.Transparent;
      this.ultraCheckEditorCameraPermissions.Checked = true;
      this.ultraCheckEditorCameraPermissions.CheckState = System.Windows.Forms.CheckState.Checked;
      resources.ApplyResources(this.ultraCheckEditorCameraPermissions, "ultraCheckEditorCameraPermissions");
      this.ultraCheckEditorCameraPermissions.Name = "ultraCheckEditorCameraPermissions";
      this.ultraCheckEditorCameraPermissions.CheckStateChanged += new System.EventHandler(this.OnCheckEditorCheckStateChanged);
      this.ultraCheckEditorCameraPermissions.EnabledChanged += new System.EventHandler(this.OnCheckEditorEnabledStateChanged);
      // 
      // ultraCheckEditorDecoderPermissions
      // 
      this.ultraCheckEditorDecoderPermissions.BackColor = System.Drawing.Color.Transparent;
      this.ultraCheckEditorDecoderPermissions.BackColorInternal = System.Drawing.Color.Transparent;
      this.ultraCheckEditorDecoderPermissions.Checked = true;
      this.ultraCheckEditorDecoderPermissions.CheckState = System.Windows.Forms.CheckState.Checked;
      resources.ApplyResources(this.ultraCheckEditorDecoderPermissions, "ultraCheckEditorDecoderPermissions");
      this.ultraCheckEditorDecoderPermissions.Name = "ultraCheckEditorDecoderPermissions";
      this.ultraCheckEditorDecoderPermissions.CheckStateChanged += new System.EventHandler(this.OnCheckEditorCheckStateChanged);
      this.ultraCheckEditorDecoderPermissions.EnabledChanged += new System.EventHandler(this.OnCheckEditorEnabledStateChanged);
      // 
      // ultraCheckEditorOpFeatures
      // 
      this.ultraCheckEditorOpFeatures.BackColor = System.Drawing.Color.Transparent;
      this.ultraCheckEditorOpFeatures.BackColorInternal = System.Drawing.Color.Transparent;
      this.ultraCheckEditorOpFeatures.Checked = true;
      this.ultraCheckEditorOpFeatures.CheckState = System.Windows.Forms.CheckState.Checked;
      resources.ApplyResources(this.ultraCheckEditorOpFeatures, "ultraCheckEditorOpFeatures");
      this.ultraCheckEditorOpFeatures.Name = "ultraCheckEditorOpFeatures";
      this.ultraCheckEditorOpFeatures.CheckStateChanged += new System.EventHandler(this.OnCheckEditorCheckStateChanged);
      this.ultraCheckEditorOpFeatures.EnabledChanged += new System.EventHandler(this.OnCheckEditorEnabledStateChanged);
      // 
      // ultraCheckEditConfigPermissions
      // 
      this.ultraCheckEditConfigPermissions.BackColor = System.Drawing.Color.Transparent;
      this.ultraCheckEditConfigPermissions.BackColorInternal = System.Drawing.Color.Transparent;
      this.ultraCheckEditConfigPermissions.Checked = true;
      this.ultraCheckEditConfigPermissions.CheckState = System.Windows.Forms.CheckState.Checked;
      resources.ApplyResources(this.ultraCheckEditConfigPermissions, "ultraCheckEditConfigPermissions");
      this.ultraCheckEditConfigPermissions.Name = "ultraCheckEditConfigPermissions";
      this.ultraCheckEditConfigPermissions.CheckStateChanged += new System.EventHandler(this.OnCheckEditorCheckStateChanged);
      this.ultraCheckEditConfigPermissions.EnabledChanged += new System.EventHandler(this.OnCheckEditorEnabledStateChanged);
      // 
      // ultraCheckEditorAllowedUserGroupsPermission
      // 
      this.ultraCheckEditorAllowedUserGroupsPermission.BackColor = System.Drawing.Color.Transparent;
      this.ultraCheckEditorAllowedUserGroupsPermission.BackColorInternal = System.Drawing.Color.Transparent;
      this.ultraCheckEditorAllowedUserGroupsPermission.Checked = true;
      this.ultraCheckEditorAllowedUserGroupsPermission.CheckState = System.Windows.Forms.CheckState.Checked;
      resources.ApplyResources(this.ultraCheckEditorAllowedUserGroupsPermission, "ultraCheckEditorAllowedUserGroupsPermission");
      this.ultraCheckEditorAllowedUserGroupsPermission.Name = "ultraCheckEditorAllowedUserGroupsPermission";
      this.ultraCheckEditorAllowedUserGroupsPermission.CheckStateChanged += new System.EventHandler(this.OnCheckEditorCheckStateChanged);
      this.ultraCheckEditorAllowedUserGroupsPermission.EnabledChanged += new System.EventHandler(this.OnCheckEditorEnabledStateChanged);
      // 
      // ultraCheckEditorPriorities
      // 
      this.ultraCheckEditorPriorities.BackColor = System.Drawing.Color.Transparent;
      this.ultraCheckEditorPriorities.BackColorInternal = System.Drawing.Color.Transparent;
      this.ultraCheckEditorPriorities.Checked = true;
      this.ultraCheckEditorPriorities.CheckState = System.Windows.Forms.CheckState.Checked;
      resources.ApplyResources(this.ultraCheckEditorPriorities, "ultraCheckEditorPriorities");
      this.ultraCheckEditorPriorities.Name = "ultraCheckEditorPriorities";
      this.ultraCheckEditorPriorities.CheckStateChanged += new System.EventHandler(this.OnCheckEditorCheckStateChanged);
      this.ultraCheckEditorPriorities.EnabledChanged += new System.EventHandler(this.OnCheckEditorEnabledStateChanged);
      // 
      // ultraCheckEditorUserInterface
      // 
      this.ultraCheckEditorUserInterface.BackColor = System.Drawing.Color.Transparent;
      this.ultraCheckEditorUserInterface.BackColorInternal = System.Drawing.Color.Transparent;
      this.ultraCheckEditorUserInterface.Checked = true;
      this.ultraCheckEditorUserInterface.CheckState = System.Windows.Forms.CheckState.Checked;
      resources.ApplyResources(this.ultraCheckEditorUserInterface, "ultraCheckEditorUserInterface");
      this.ultraCheckEditorUserInterface.Name = "ultraCheckEditorUserInterface";
      this.ultraCheckEditorUserInterface.CheckStateChanged += new System.EventHandler(this.OnCheckEditorCheckStateChanged);
      this.ultraCheckEditorUserInterface.EnabledChanged += new System.EventHandler(this.OnCheckEditorEnabledStateChanged);
      // 
      // ultraCheckEditorServerAccess
      // 
      this.ultraCheckEditorServerAccess.BackColor = System.Drawing.Color.Transparent;
      this.ultraCheckEditorServerAccess.BackColorInternal = System.Drawing.Color.Transparent;
      this.ultraCheckEditorServerAccess.Checked = true;
      this.ultraCheckEditorServerAccess.CheckState = System.Windows.Forms.CheckState.Checked;
      resources.ApplyResources(this.ultraCheckEditorServerAccess, "ultraCheckEditorServerAccess");
      this.ultraCheckEditorServerAccess.Name = "ultraCheckEditorServerAccess";
      this.ultraCheckEditorServerAccess.CheckStateChanged += new System.EventHandler(this.OnCheckEditorCheckStateChanged);
      this.ultraCheckEditorServerAccess.EnabledChanged += new System.EventHandler(this.OnCheckEditorEnabledStateChanged);
      // 
      // ultraButtonCancel
      // 
      resources.ApplyResources(this.ultraButtonCancel, "ultraButtonCancel");
      this.ultraButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.ultraButtonCancel.Name = "ultraButtonCancel";
      this.ultraButtonCancel.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
      // 
      // ultraButtonOk
      // 
      resources.ApplyResources(this.ultraButtonOk, "ultraButtonOk");
      this.ultraButtonOk.Name = "ultraButtonOk";
      this.ultraButtonOk.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
      this.ultraButtonOk.Click += new System.EventHandler(this.ButtonOkClick);
      // 
      // ultraLabelSourceUserGroup
      // 
      this.ultraLabelSourceUserGroup.BackColorInternal = System.Drawing.SystemColors.ControlLightLight;
      this.ultraLabelSourceUserGroup.BorderStyleInner = Infragistics.Win.UIElementBorderStyle.Solid;
      resources.ApplyResources(this.ultraLabelSourceUserGroup, "ultraLabelSourceUserGroup");
      this.ultraLabelSourceUserGroup.Name = "ultraLabelSourceUserGroup";
      this.ultraLabelSourceUserGroup.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
      // 
      // copyFromLabel
      // 
      resources.ApplyResources(this.copyFromLabel, "copyFromLabel");
      this.copyFromLabel.Name = "copyFromLabel";
      // 
      // copyToLabel
      // 
      resources.ApplyResources(this.copyToLabel, "copyToLabel");
      this.copyToLabel.Name = "copyToLabel";
      // 
      // cbCopyTo
      // 
      this.cbCopyTo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbCopyTo.FormattingEnabled = true;
      resources.ApplyResources(this.cbCopyTo, "cbCopyTo");
      this.cbCopyTo.Name = "cbCopyTo";
      // 
      // ultraCheckEditorSecurity
      // 
      this.ultraCheckEditorSecurity.BackColor = System.Drawing.Color.Transparent;
      this.ultraCheckEditorSecurity.BackColorInternal = System.Drawing.Color.Transparent;
      this.ultraCheckEditorSecurity.Checked = true;
      this.ultraCheckEditorSecurity.CheckState = System.Windows.Forms.CheckState.Checked;
      resources.ApplyResources(this.ultraCheckEditorSecurity, "ultraCheckEditorSecurity");
      this.ultraCheckEditorSecurity.Name = "ultraCheckEditorSecurity";
      // 
      // CopySettingsForm
      // 
      this.AcceptButton = this.ultraButtonOk;
      resources.ApplyResources(this, "$this");
      this.CancelButton = this.ultraButtonCancel;
      this.Controls.Add(this.cbCopyTo);
      this.Controls.Add(this.copyToLabel);
      this.Controls.Add(this.copyFromLabel);
      this.Controls.Add(this.ultraButtonOk);
      this.Controls.Add(this.ultraLabelSourceUserGroup);
      this.Controls.Add(this.ultraButtonCancel);
      this.Controls.Add(this.settingsGroupBox);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.KeyPreview = true;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "CopySettingsForm";
      this.ShowIcon = false;
      ((System.ComponentModel.ISupportInitialize)(this.ultraCheckEditorLogicalTree)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.settingsGroupBox)).EndInit();
      this.settingsGroupBox.ResumeLayout(false);
      this.settingsGroupBox.PerformLayout();
      this.selectionContextMenuStrip.ResumeLayout(false);
      this.flowLayoutPanel.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.ultraCheckEditorEventsAndAlarms)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.ultraCheckEditorControlPriorities)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.ultraCheckEditorCameraPermissions)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.ultraCheckEditorDecoderPermissions)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.ultraCheckEditorOpFeatures)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.ultraCheckEditConfigPermissions)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.ultraCheckEditorAllowedUserGroupsPermission)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.ultraCheckEditorPriorities)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.ultraCheckEditorUserInterface)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.ultraCheckEditorServerAccess)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.ultraCheckEditorSecurity)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// Raised by every wired editor, including when select/unselect all or UncheckAndHide changes a
    /// box in code.
    /// </summary>
    private void OnCheckEditorCheckStateChanged(object sender, EventArgs e) {
      ultraButtonOk.Enabled = IsAnyEditorCheckedAndEnabled();
    }

    /// <summary>
    /// Indeterminate counts as checked, because only Unchecked is excluded.
    /// </summary>
    private bool IsAnyEditorCheckedAndEnabled() {
      return checkEditors.Any(checkEditor => checkEditor.Visible && checkEditor.CheckState != CheckState.Unchecked && checkEditor.Enabled);
    }

    private bool IsAnyEditorEnabled() {
      return checkEditors.Any(checkEditor => checkEditor.Visible && checkEditor.Enabled);
    }

    /// <summary>
    /// Both menu items share one state: they stay enabled while any visible editor is enabled.
    /// </summary>
    private void OnCheckEditorEnabledStateChanged(object sender, EventArgs e) {
      ultraButtonOk.Enabled = IsAnyEditorCheckedAndEnabled();
      selectAllToolStripMenuItem.Enabled = IsAnyEditorEnabled();
      unselectAllToolStripMenuItem.Enabled = IsAnyEditorEnabled();
    }

    /// <summary>
    /// A single target is copied per click. Update and Invalidate on the model provider run before
    /// any copier.
    /// </summary>
    private void ButtonOkClick(object sender, EventArgs e) {
      if (srcUserGroup == null) {
        return;
      }

      Stopwatch clock = new Stopwatch();
      clock.Start();

      List<UserGroupBaseDataObject> targetList = GetTargetUserGroups();
      // Reached when the combo has no selection, for example when GetTargetGroups found no groups.
      if (targetList.Count == 0) {
        Ixdalin.HostApplication.GuiHost.MessageBox.ShowError(Resources.Resources.MESSAGE_COPY_USERSETTINGS);
        return;
      }

      Cursor = Cursors.WaitCursor;

      modelProvider.Update();
      modelProvider.Invalidate();

      // Every section's copier runs in this fixed order, each with its box's Checked state and its
      // own ArrayList built from targetList.
      new CopyUserGroupLogicalTree().CopySettings(srcUserGroup, new ArrayList(targetList), ultraCheckEditorLogicalTree.Checked);
      new CopyUserGroupPermissionsAndPriorities(CopyUserGroupPermissionsAndPriorities.SectionToCopy.Features).CopySettings(srcUserGroup, new ArrayList(targetList), ultraCheckEditorOpFeatures.Checked);
      new CopyUserGroupPermissionsAndPriorities(CopyUserGroupPermissionsAndPriorities.SectionToCopy.AlarmPriorities).CopySettings(srcUserGroup, new ArrayList(targetList), ultraCheckEditorPriorities.Checked);
      new CopyUserGroupPermissionsAndPriorities(CopyUserGroupPermissionsAndPriorities.SectionToCopy.ControlPriorities).CopySettings(srcUserGroup, new ArrayList(targetList), ultraCheckEditorControlPriorities.Checked);
      new CopyUserGroupCameraPermissions().CopySettings(srcUserGroup, new ArrayList(targetList), ultraCheckEditorCameraPermissions.Checked);
      new CopyUserGroupEventAlarm().CopySettings(srcUserGroup, new ArrayList(targetList), ultraCheckEditorEventsAndAlarms.Checked);
      new CopyUserGroupDecoderPermissions().CopySettings(srcUserGroup, new ArrayList(targetList), ultraCheckEditorDecoderPermissions.Checked);
      new CopyUserGroupInterface().CopySettings(srcUserGroup, new ArrayList(targetList), ultraCheckEditorUserInterface.Checked);
      new CopyUserGroupServerAccess().CopySettings(srcUserGroup, new ArrayList(targetList), ultraCheckEditorServerAccess.Checked);
      new CopyUserGroupConfigPermissions().CopySettings(srcUserGroup, new ArrayList(targetList), ultraCheckEditConfigPermissions.Checked);
      new CopyUserGroupAllowedGroupsPermissions(ObjectRepositoryAccess.Latest).CopySettings(srcUserGroup, new ArrayList(targetList), ultraCheckEditorAllowedUserGroupsPermission.Checked);
      new CopyUserGroupSecurity().CopySettings(srcUserGroup, new ArrayList(targetList), ultraCheckEditorSecurity.Checked);

      // Changing UserGroup doesn't touch UserGroupDirective, so we need to verify source usergroup and all target usergroups for having UserGroupDirective.
      var srcDirective = broker[typeof (UserGroupDirectiveObject)].Filter("Target", srcUserGroup).GetFirst() as UserGroupDirectiveObject;
      // These checks run only after all copiers have been called. A missing directive therefore
      // throws after the copying, and the cursor reset and Close below are skipped.
      if (srcDirective == null) {
        throw new ArgumentOutOfRangeException(string.Format("User Group {0} has no UserGroupDirectiveObject", srcUserGroup.DisplayName));
      }

      foreach (var userGroup in targetList) {
        var trgDirective = broker[typeof (UserGroupDirectiveObject)].Filter("Target", userGroup).GetFirst() as UserGroupDirectiveObject;
        if (trgDirective == null) {
          throw new ArgumentOutOfRangeException(string.Format("User Group {0} has no UserGroupDirectiveObject", userGroup.DisplayName));
        }
      }
      // The measured time covers the model refresh, all copiers and the directive checks, but not
      // the message box that follows.
      Logger.DebugFormat("Duration of copying settings {0} msec", clock.ElapsedMilliseconds);
      Ixdalin.HostApplication.GuiHost.MessageBox.Show(Resources.Resources.MESSAGE_SETTINGS_COPIED);
      Cursor = Cursors.Default;
      DialogResult = DialogResult.OK;
      Close();
    }

    /// <summary>
    /// Returns zero or one group, depending on whether the combo has a selection.
    /// </summary>
    private List<UserGroupBaseDataObject> GetTargetUserGroups() {
      var targetUserGroups = new List<UserGroupBaseDataObject>();

      var userGroup = cbCopyTo.SelectedItem as UserGroupBaseDataObject;
      if (userGroup != null) {
        targetUserGroups.Add(userGroup);
      }

      return targetUserGroups;
    }

    /// <summary>
    /// Only visible boxes change, so sections hidden for this group type stay unchecked. Visible
    /// but disabled boxes are still checked.
    /// </summary>
    private void OnSelectAllSettings(object sender, EventArgs e) {
      foreach (var settingsCheckBox in checkEditors) {
        if (settingsCheckBox.Visible) {
          settingsCheckBox.CheckState = CheckState.Checked;
        }
      }
    }

    private void OnUnselectAllSettings(object sender, EventArgs e) {
      foreach (var settingsCheckBox in checkEditors) {
        if (settingsCheckBox.Visible) {
          settingsCheckBox.CheckState = CheckState.Unchecked;
        }
      }
    }

    /// <summary>
    /// For a non-admin, choosing their own login group disables every visible editor; choosing any
    /// other group enables them. No selection disables them for everyone. Each Enabled change fires
    /// OnCheckEditorEnabledStateChanged, which refreshes OK and the menu.
    /// </summary>
    private void OnSelectedValueChanged(object sender, EventArgs e) {
      ComboBox comboBoxCopyTo = (ComboBox) sender;
      UserGroupBaseDataObject selectedUserGroup = comboBoxCopyTo.SelectedItem as UserGroupBaseDataObject;

      if (selectedUserGroup != null) {
        // only set enabled flag on some settings if not admin is logged on
        if (!isLoggedOnUserAdmin) {
          // ToList takes a snapshot of the visible editors before any Enabled value is changed.
          foreach (var checkEditor in checkEditors.Where(checkEditor => checkEditor.Visible).ToList()) {
            checkEditor.Enabled = !selectedUserGroup.Equals(currentLoginUserGroup);
          }
        }
      } else {
        foreach (var checkEditor in checkEditors.Where(checkEditor => checkEditor.Visible).ToList()) {
          checkEditor.Enabled = false;
        }
      }
    }

    private void OnSelectedIndexChanged(object sender, EventArgs e) {
      UpdateSecurityCheckboxState();
    }

    /// <summary>
    /// If either the source or the target is a FourEyesGroupDataObject, the box is hidden and
    /// unchecked; otherwise it is shown again. For example, if the box is Checked and a FourEyes
    /// target is picked, Checked is saved and the box is hidden; picking a normal group shows it
    /// and restores Checked.
    /// </summary>
    private void UpdateSecurityCheckboxState() {
      if (cbCopyTo.SelectedItem is FourEyesGroupDataObject || srcUserGroup is FourEyesGroupDataObject) {
        // The state is saved only while visible, so hiding twice in a row cannot overwrite the
        // saved state with Unchecked.
        if (ultraCheckEditorSecurity.Visible) {
          visibleSecurityCheckState = ultraCheckEditorSecurity.CheckState;
        }
        UncheckAndHide(ultraCheckEditorSecurity);
        return;
      }

      ultraCheckEditorSecurity.Visible = true;
      // The saved state is restored once and then cleared, so a user's later change is not
      // overwritten on the next reshow.
      if (visibleSecurityCheckState != null) {
        ultraCheckEditorSecurity.CheckState = (CheckState) visibleSecurityCheckState;
        visibleSecurityCheckState = null;
      }
    }

    #region Fields

    private Label copyFromLabel;
    private Label copyToLabel;
    private ComboBox cbCopyTo;
    private UltraCheckEditor ultraCheckEditorAllowedUserGroupsPermission;
    private UltraCheckEditor ultraCheckEditorCameraPermissions;
    private UltraCheckEditor ultraCheckEditConfigPermissions;
    private UltraCheckEditor ultraCheckEditorControlPriorities;
    private UltraCheckEditor ultraCheckEditorDecoderPermissions;
    private UltraCheckEditor ultraCheckEditorEventsAndAlarms;
    private UltraCheckEditor ultraCheckEditorLogicalTree;
    private UltraCheckEditor ultraCheckEditorOpFeatures;
    private UltraCheckEditor ultraCheckEditorPriorities;
    private UltraCheckEditor ultraCheckEditorServerAccess;
    private UltraCheckEditor ultraCheckEditorUserInterface;
    private UltraGroupBox settingsGroupBox;
    private UltraButton ultraButtonCancel;
    private UltraButton ultraButtonOk;
    private UltraLabel ultraLabelSourceUserGroup;
    private FlowLayoutPanel flowLayoutPanel;
    // Security (aka Four-Eyes)
    private UltraCheckEditor ultraCheckEditorSecurity;
    private ContextMenuStrip selectionContextMenuStrip;
    private ToolStripMenuItem selectAllToolStripMenuItem;
    private ToolStripMenuItem unselectAllToolStripMenuItem;

    /// <summary>
    /// Null means nothing is waiting to be restored; it holds the Security box's state from before
    /// it was hidden.
    /// </summary>
    private CheckState? visibleSecurityCheckState;

    /// <summary>
    ///   Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;

    #endregion
  }
}
