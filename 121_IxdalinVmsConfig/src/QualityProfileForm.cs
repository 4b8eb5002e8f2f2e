/*
 * Modal dialog that shows recording quality profiles, groups and platforms in a tree and lets the
 * user copy, delete and rename them before writing the result through QualityProfilesProvider.
 * Each node's Tag holds its quality object, and only root nodes take part in naming, deleting and
 * saving. Selecting a node shows either ProfileControl or GroupControl; it first flushes pending
 * edits and moves the NameChanged subscription so renames update the active node's text. Deleting
 * only hides a node and flags its object, and nothing reaches the repository until OK flushes both
 * editors and then adds, updates or removes each root object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Vms.Client.ConfigClient.ConfigPermissions;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Accessor;

using Infragistics.Win.UltraWinTree;

using ObjectRepository;

using Infragistics.Win;
using ToolTip = System.Windows.Forms.ToolTip;

namespace Ixdalin.Vms.Config
{
    public class QualityProfileForm : Form
    {
        /// <summary>
        /// Consulted only to decide whether Delete is enabled.
        /// </summary>
        private readonly IQualityChecker qualityChecker;
        private readonly QualityProfilesProvider profilesProvider;
        private IContainer components;
        private Infragistics.Win.Misc.UltraGroupBox ultraGroupBox2;
        private Infragistics.Win.Misc.UltraButton btnPicDelete;
        private Infragistics.Win.Misc.UltraButton btnPicAdd;
        private Button okButton;
        private Button cancelButton;
        private ToolTip toolTip;
        private UltraTree profilesTree;
        private ProfileControl recordingProfileUserControl11;
        private GroupControl groupControl1;
        private Panel picPanel;
        private Panel okPanel;
        private Panel panel2;

        public QualityProfileForm(ObjectBroker broker, IQualityChecker qualityChecker)
        {
            this.qualityChecker = qualityChecker;

            profilesProvider = new QualityProfilesProvider(broker);
            InitializeComponent();

            this.btnPicAdd.Appearance.Image = Resource.Add_24;
            this.toolTip.SetToolTip(btnPicAdd, Resource.ToolAddQual);
            this.btnPicDelete.Appearance.Image = Resource.Delete_24;
            this.toolTip.SetToolTip(btnPicDelete, Resource.ToolDelQual);

            // Roots are sorted, and each object sorts its own children, before the nodes are
            // built, so the tree shows them in order.
            var profiles = profilesProvider.GetProfiles().ToList();

            profiles.Sort(RecordingQualityData.CompareTo);
            foreach (var data in profiles)
            {
                data.SortChildren();
                CreateNodes(this.profilesTree.Nodes, data);
            }

            // Attached before the first selection, so selecting node 0 already binds an editor.
            this.profilesTree.AfterSelect += this.OnTreeNodeSelect;
            this.profilesTree.Nodes[0].Selected = true;
            this.profilesTree.Select();

            // Both editors check names against the visible root nodes of this tree.
            this.recordingProfileUserControl11.UniqueNameChecker = this.IsUniqueName;
            this.groupControl1.UniqueNameChecker = this.IsUniqueName;

            Client.ConfigClient.ConfigPermissions.AreaServiceAccessor.SetArea(Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions.AreasEnum.RecordingProfiles, this);
            Client.ConfigClient.ConfigPermissions.AreaServiceAccessor.SetArea(Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions.AreasEnum.RecordingProfilesList, okPanel, picPanel);
            Client.ConfigClient.ConfigPermissions.AreaServiceAccessor.SetArea(Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions.AreasEnum.Undefined, cancelButton);
        }

        private static UltraTreeNode CreateNodes(TreeNodesCollection nodesCollection, IRecordingQualityData qualityData)
        {
            // The node key is a fresh GUID, so copies never clash on keys; the visible text is
            // TreeName.
            UltraTreeNode node = nodesCollection.Add(Guid.NewGuid().ToString(), qualityData.TreeName);
            node.Tag = qualityData;

            foreach (var child in qualityData.Children())
            {
                CreateNodes(node.Nodes, child);
            }

            return node;
        }

        private void OnButtonAddClick(object sender, EventArgs e)
        {
            // Flushes unsaved edits of the shown profile, so the copy starts from them.
            this.recordingProfileUserControl11.SaveCurrentQualityData();

            var currentNode = this.profilesTree.ActiveNode;
            UltraTreeNode copy;
            // A profile node is copied alone without its platform; any other node copies its whole
            // root with the platform kept. In both cases the new name comes from the root node's
            // text.
            if (currentNode.Tag is RecordingQualityData)
            {
                copy = this.CopyProfile(false, this.FindCurrentRootNode().Text, currentNode.Tag as IRecordingQualityData);
            }
            else
            {
                currentNode = this.FindCurrentRootNode();
                copy = this.CopyProfile(true, currentNode.Text, currentNode.Tag as IRecordingQualityData);
            }

            // Null means no usable name was found, and the user has already been told.
            if (copy != null)
            {
                copy.Selected = true;
                this.profilesTree.ActiveNode = copy;
                this.profilesTree.Select();
            }
        }

        private void OnButtonDeleteClick(object sender, EventArgs e)
        {
            UltraTreeNode node = this.FindCurrentRootNode();
            var quality = (IRecordingQualityData)node.Tag;
            // Predefined roots are left untouched.
            if (!quality.IsPredefined)
            {
                // The node is hidden rather than removed, so the save still sees the object and
                // can delete its stored data. The name is replaced with a new GUID string.
                node.Visible = false;
                quality.IsRemoved = true;
                quality.Name = Guid.NewGuid().ToString();

                MarkAllChildrenAsRemoved(quality);

                // default selected profile if default deleted
                UltraTreeNode firstNode = this.FindFirstRootNode();
                firstNode.Selected = true;
                this.profilesTree.ActiveNode = firstNode;
            }
        }

        /// <summary>
        /// Flags every descendant recursively; their nodes disappear with the hidden root.
        /// </summary>
        private static void MarkAllChildrenAsRemoved(IRecordingQualityData qualityData)
        {
            foreach (IRecordingQualityData child in qualityData.Children())
            {
                child.IsRemoved = true;
                MarkAllChildrenAsRemoved(child);
            }
        }

        private UltraTreeNode CopyProfile(bool preservePlatform, string oldName, IRecordingQualityData sourceProfile)
        {
            IRecordingQualityData newProfile = sourceProfile.CreateFrom(preservePlatform);
            string newName = this.GenerateUniqueName(oldName);
            // Gives up when every numbered name is taken or the new name exceeds the copy's length
            // limit.
            if ((newName == null) || newProfile.ExceedsTextLengthLimit(newName, out _))
            {
                GuiHost.MessageBox.ShowInformation(Resource.CannotGenerateUniqueName);
                return null;
            }
            newProfile.Name = newName;
            newProfile.SortChildren();

            // The copy is always added as a new root at the end of the tree.
            return CreateNodes(this.profilesTree.Nodes, newProfile);
        }

        private UltraTreeNode FindCurrentRootNode()
        {
            UltraTreeNode currentNode = this.profilesTree.ActiveNode;
            while (currentNode.Parent != null)
            {
                currentNode = currentNode.Parent;
            }

            return currentNode;
        }

        /// <summary>
        /// Strips at most four trailing digits, then appends the first number from 1 to 998 that
        /// gives a name unused by any visible root. "Outdoor2" gives base "Outdoor" and first tries
        /// "Outdoor1". "Cam12345" loses "2345" and tries "Cam11", "Cam12" and so on. An all-digit
        /// "12" leaves an empty base, so "1" is tried first.
        /// </summary>
        private string GenerateUniqueName(string newName)
        {
            // find base name: strip out at most four trailing digits 

            int end = newName.Length - 1;
            int count = 0;
            while (end >= 0)
            {
                if (!Char.IsDigit(newName[end]))
                {
                    newName = newName.Substring(0, end + 1);
                    break;
                }
                // After four digits, or when the whole name is digits, the cut at end also drops
                // the current digit.
                if ((count >= 3) || (end == 0))
                {
                    newName = newName.Substring(0, end);
                    break;
                }
                --end;
                ++count;
            }

            string resultName;
            for (int i = 1; i < 999; ++i)
            {
                resultName = newName + i.ToString();
                // A null quality means no node is exempt from the comparison.
                if (this.IsUniqueName(null, resultName))
                {
                    return resultName;
                }
            }

            return null;
        }

        private bool IsUniqueName(IRecordingQualityData quality, string resultName)
        {
            // Only root texts are compared, and hidden (deleted) roots and the node holding
            // quality itself are skipped.
            foreach (UltraTreeNode node in this.profilesTree.Nodes)
            {
                if (node.Visible)
                {
                    if ((quality == null) || !quality.Equals(node.Tag))
                    {
                        if (node.Text == resultName)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        private UltraTreeNode FindFirstRootNode()
        {
            foreach (UltraTreeNode node in this.profilesTree.Nodes)
            {
                if (node.Visible)
                {
                    return node;
                }
            }

            throw new InvalidOperationException("profilesTree is empty");
        }

        private void EnableRenameAndDelete(IRecordingQualityData quality)
        {
            // Delete stays disabled for predefined qualities and for those the checker reports in
            // use.
            this.btnPicDelete.Enabled = !quality.IsPredefined && !this.qualityChecker.IsQualityInUse(quality.Id, quality.QualityProxyId);
        }

        private void OnButtonOkClick(object sender, EventArgs e)
        {
            // Both editors must flush into their objects before the write, or their last unsaved
            // edits would be lost.
            this.recordingProfileUserControl11.SaveCurrentQualityData();
            this.groupControl1.SaveCurrentData();

            this.WriteRecordingProfilesToRepository();

            this.DialogResult = DialogResult.OK;
            Close();
        }

        private void OnButtonCancelClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// A root without a DataObject is new and is added only if it changed and was not removed,
        /// so a copy deleted before OK is never stored. A stored root is either removed or updated
        /// in place. Groups test SomethingChangedRecursive, while profiles test only
        /// SomethingChanged.
        /// </summary>
        private void WriteRecordingProfilesToRepository()
        {
            foreach (var quality in this.FindAllRootNodeData())
            {
                if (quality is RecordingQualityGroup)
                {
                    var rootGroup = (RecordingQualityGroup)quality;

                    if (rootGroup.DataObject != null)
                    {
                        if (rootGroup.IsRemoved)
                        {
                            this.profilesProvider.RemoveRecordingQualityProxy(rootGroup.DataObject);
                        }
                        else if (rootGroup.SomethingChangedRecursive)
                        {
                            rootGroup.UpdateDataObject();
                        }
                    }
                    else
                    {
                        if (!rootGroup.IsRemoved && rootGroup.SomethingChangedRecursive)
                        {
                            this.profilesProvider.AddRecordingQualityProxy(rootGroup.CreateDataObject());
                        }
                    }
                }
                else if (quality is RecordingQualityData)
                {
                    var rootProfile = (RecordingQualityData)quality;

                    if (rootProfile.DataObject != null)
                    {
                        if (rootProfile.IsRemoved)
                        {
                            this.profilesProvider.RemoveProfile(rootProfile.DataObject);
                        }
                        else if (rootProfile.SomethingChanged)
                        {
                            rootProfile.UpdateDataObject();
                        }
                    }
                    else
                    {
                        if (!rootProfile.IsRemoved && rootProfile.SomethingChanged)
                        {
                            this.profilesProvider.AddProfile(rootProfile.CreateDataObject());
                        }
                    }
                }
            }
        }

        private IEnumerable<IRecordingQualityData> FindAllRootNodeData()
        {
            foreach (UltraTreeNode node in this.profilesTree.Nodes)
            {
                // Includes hidden roots, so removed objects can still be deleted on save.
                yield return (IRecordingQualityData)node.Tag;
            }
        }


        private void OnTreeNodeSelect(object sender, SelectEventArgs e)
        {
            // Events without a new selection are ignored.
            if (e.NewSelections.Count <= 0)
            {
                return;
            }

            UltraTreeNode currentNode = e.NewSelections[0];
            var quality = currentNode.Tag as IRecordingQualityData;
            if (quality != null)
            {
                this.EnableRenameAndDelete(quality);
            }

            var profile = currentNode.Tag as RecordingQualityData;
            if (profile != null)
            {
                // Detaches the hidden editor so its events no longer rename tree nodes, then
                // flushes its pending edits before the other editor is bound.
                this.groupControl1.NameChanged -= this.OnNameChanged;
                this.groupControl1.Visible = false;
                this.groupControl1.SaveCurrentData();

                this.recordingProfileUserControl11.Visible = true;
                this.recordingProfileUserControl11.NameChanged += this.OnNameChanged;
                // Flushes the previously shown profile before SetQualityData rebinds the control.
                this.recordingProfileUserControl11.SaveCurrentQualityData();
                this.recordingProfileUserControl11.SetQualityData(profile);

            }
            else
            {
                this.recordingProfileUserControl11.NameChanged -= this.OnNameChanged;
                this.recordingProfileUserControl11.Visible = false;
                this.recordingProfileUserControl11.SaveCurrentQualityData();

                this.groupControl1.Visible = true;
                this.groupControl1.NameChanged += this.OnNameChanged;

                var qualityGroup = currentNode.Tag as RecordingQualityGroup;
                if (qualityGroup != null)
                {
                    // SetData clears the dirty flag, so pending group edits are saved first.
                    this.groupControl1.SaveCurrentData();
                    this.groupControl1.SetData(qualityGroup);
                }

                var qualityPlatform = currentNode.Tag as RecordingQualityPlatform;
                if (qualityPlatform != null)
                {
                    this.groupControl1.SaveCurrentData();
                    this.groupControl1.SetData(qualityPlatform);
                }
            }
        }

        /// <summary>
        /// Renames the active node only if it still carries the object that raised the event.
        /// </summary>
        private void OnNameChanged(object sender, NameChangedArgs e)
        {
            var changedQuality = sender as IRecordingQualityData;
            if (changedQuality != null)
            {
                UltraTreeNode currentNode = this.profilesTree.ActiveNode;
                if (currentNode == null)
                {
                    return;
                }

                if (changedQuality.Equals(currentNode.Tag))
                {
                    currentNode.Text = e.Name;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QualityProfileForm));
            this.ultraGroupBox2 = new Infragistics.Win.Misc.UltraGroupBox();
            this.picPanel = new System.Windows.Forms.Panel();
            this.btnPicAdd = new Infragistics.Win.Misc.UltraButton();
            this.btnPicDelete = new Infragistics.Win.Misc.UltraButton();
            this.profilesTree = new Infragistics.Win.UltraWinTree.UltraTree();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.okPanel = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.groupControl1 = new GroupControl();
            this.recordingProfileUserControl11 = new ProfileControl();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox2)).BeginInit();
            this.ultraGroupBox2.SuspendLayout();
            this.picPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.profilesTree)).BeginInit();
            this.okPanel.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraGroupBox2
            // 
            resources.ApplyResources(this.ultraGroupBox2, "ultraGroupBox2");
            this.ultraGroupBox2.Controls.Add(this.picPanel);
            this.ultraGroupBox2.Controls.Add(this.profilesTree);
            this.ultraGroupBox2.Name = "ultraGroupBox2";
            // 
            // picPanel
            // 
            this.picPanel.Controls.Add(this.btnPicAdd);
            this.picPanel.Controls.Add(this.btnPicDelete);
            resources.ApplyResources(this.picPanel, "picPanel");
            this.picPanel.Name = "picPanel";
            // 
            // btnPicAdd
            // 
            this.btnPicAdd.ImageSize = new System.Drawing.Size(24, 24);
            resources.ApplyResources(this.btnPicAdd, "btnPicAdd");
            this.btnPicAdd.Name = "btnPicAdd";
            this.btnPicAdd.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            this.btnPicAdd.Click += new System.EventHandler(this.OnButtonAddClick);
            // 
            // btnPicDelete
            // 
            this.btnPicDelete.ImageSize = new System.Drawing.Size(24, 24);
            resources.ApplyResources(this.btnPicDelete, "btnPicDelete");
            this.btnPicDelete.Name = "btnPicDelete";
            this.btnPicDelete.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            this.btnPicDelete.Click += new System.EventHandler(this.OnButtonDeleteClick);
            // 
            // profilesTree
            // 
            resources.ApplyResources(this.profilesTree, "profilesTree");
            this.profilesTree.Name = "profilesTree";
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.okButton.Name = "okButton";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.OnButtonOkClick);
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.OnButtonCancelClick);
            // 
            // okPanel
            // 
            this.okPanel.Controls.Add(this.okButton);
            resources.ApplyResources(this.okPanel, "okPanel");
            this.okPanel.Name = "okPanel";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.cancelButton);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // groupControl1
            // 
            resources.ApplyResources(this.groupControl1, "groupControl1");
            this.groupControl1.Name = "groupControl1";
            // 
            // recordingProfileUserControl11
            // 
            resources.ApplyResources(this.recordingProfileUserControl11, "recordingProfileUserControl11");
            this.recordingProfileUserControl11.Name = "recordingProfileUserControl11";
            // 
            // QualityProfileForm
            // 
            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.okPanel);
            this.Controls.Add(this.groupControl1);
            this.Controls.Add(this.recordingProfileUserControl11);
            this.Controls.Add(this.ultraGroupBox2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "QualityProfileForm";
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox2)).EndInit();
            this.ultraGroupBox2.ResumeLayout(false);
            this.picPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.profilesTree)).EndInit();
            this.okPanel.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
