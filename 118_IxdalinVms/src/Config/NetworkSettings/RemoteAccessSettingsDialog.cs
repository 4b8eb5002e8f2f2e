/*
 * Edits remote-access settings held by an IRemoteAccessSettingsModel: whether mapping is on, the
 * external and local server addresses, and a list of port ranges. OnLoad copies the model into the
 * controls, and ViewToModel copies them back either when the dialog closes with OK and
 * CheckValidity passes, or before the model is asked to show port mappings. Each ListView item
 * keeps its parsed PortRange in Tag. In-place label edits are parsed, checked against the other
 * ranges and the reserved ranges, and only then written to Tag and Text. Enabled states are
 * recomputed after every checkbox, address text or selection change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Ixdalin.Configuration;
using Ixdalin.HostApplication;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Net;
using Ixdalin.Vms.Config.Resources;
using Ixdalin.Vms.Frontend.Shared.PortAllocation;

namespace Ixdalin.Vms.Config.NetworkSettings
{
    public class RemoteAccessSettingsDialog : Form
    {
        /// <summary>
        /// Parsed values above this are clamped rather than rejected, so "70000-80000" becomes
        /// 65535 - 65535.
        /// </summary>
        private const int MaxPort = 65535;

        /// <summary>
        /// Keeps the designer text as a format string, because ModelToView overwrites the label
        /// with the formatted device count.
        /// </summary>
        private readonly string devicesInfoLabelOriginalText;
        /// <summary>
        /// A range touching either of these is rejected. For example, 1000-2000 overlaps 0-1023,
        /// and the error message names that range's bounds.
        /// </summary>
        private readonly PortRange[] reservedRanges = new PortRange[] { new PortRange(0, 1023), new PortRange(5390, 5399) };
        /// <summary>
        /// Matches two unsigned digit runs separated by a hyphen, with optional spaces around it,
        /// or by whitespace alone. Leading and trailing whitespace is allowed, so "100-200" and "
        /// 100  200 " match, while "100,200" and "-5-10" do not.
        /// </summary>
        private static readonly Regex RangeRegex = new Regex(@"^\s*(?'min'[0-9]+)(\s*-\s*|\s+)(?'max'[0-9]+)\s*$", RegexOptions.ExplicitCapture);

        private readonly IRemoteAccessSettingsModel model;
        private IContainer components;
        private Button okButton;
        private Button cancelButton;
        private CheckBox mappingEnabledCheckBox;
        private GroupBox portRangeGroupBox;
        private Button removeRangeButton;
        private Button addRangeButton;
        private Button showPortMappingsButton;
        private ListView portRangesListView;
        private ColumnHeader portRangeListViewColumn;
        private Button editRangeButton;
        private Label portRangeNoteLabel;
        private Label mappingEnabledLabel;
        private Label devicesInfoLabel;
        private GroupBox serverSettingsGroupBox;
        private Label localNetworkAddressLabel;
        private ComboBox localNetworkAddressComboBox;
        private TextBox externalNetworkAddressTextBox;
        private Label externalNetworkAddressLabel;

        public RemoteAccessSettingsDialog(IRemoteAccessSettingsModel model)
        {
            this.model = model;
            InitializeComponent();
            devicesInfoLabelOriginalText = devicesInfoLabel.Text;

            portRangeListViewColumn.Width = portRangesListView.Width - 30;
            portRangesListView.AfterLabelEdit += OnAfterPortRangeEdit;
            // Keeps the list ordered by range start, with a just-added blank item (null Tag)
            // first.
            portRangesListView.ListViewItemSorter = new PortRangeListItemComparer();

            // UI update and validation
            mappingEnabledCheckBox.CheckedChanged += UpdateEnabledStates;
            localNetworkAddressComboBox.TextChanged += UpdateEnabledStates;
            portRangesListView.SelectedIndexChanged += UpdateEnabledStates;
            portRangesListView.ItemSelectionChanged += UpdateEnabledStates;

            // port infos
            var ports = ServerPortsInformation.VmsBackendPorts.ToArray();
            // The label text is a format string whose {0} and {1} receive the lowest and highest
            // backend port. Min and Max throw if the port sequence is empty.
            portRangeNoteLabel.Text = string.Format(portRangeNoteLabel.Text, ports.Min(), ports.Max());
        }

        protected override void OnLoad(EventArgs e)
        {
            // The controls are filled before enabled states are computed. The explicit call covers
            // the case where setting Checked to its current value raises no CheckedChanged.
            ModelToView();
            UpdateEnabledStates(this, null);
            base.OnLoad(e);
        }

        private void UpdateEnabledStates(object sender, EventArgs eventArgs)
        {
            portRangeGroupBox.Enabled = mappingEnabledCheckBox.Checked;
            serverSettingsGroupBox.Enabled = mappingEnabledCheckBox.Checked;
            // Showing mappings needs mapping on, a non-blank local address and at least one range.
            showPortMappingsButton.Enabled = mappingEnabledCheckBox.Checked
                                             && !String.IsNullOrEmpty(localNetworkAddressComboBox.Text.Trim())
                                             && portRangesListView.Items.Count > 0;
            removeRangeButton.Enabled = portRangesListView.SelectedItems.Count > 0;
            editRangeButton.Enabled = portRangesListView.SelectedItems.Count == 1;
        }

        private void ModelToView()
        {
            mappingEnabledCheckBox.Checked = model.MappingEnabled;
            externalNetworkAddressTextBox.Text = model.ExternalServerAddress;
            localNetworkAddressComboBox.Text = model.LocalServerAddress;
            BindToList(localNetworkAddressComboBox, model.LocalServerAddressList);

            // Items are appended without clearing, so this relies on running once per load.
            foreach (PortRange portRange in model.PortRanges)
            {
                portRangesListView.Items.Add(CreateListViewItem(portRange));
            }

            devicesInfoLabel.Text = string.Format(devicesInfoLabelOriginalText, model.DeviceCount);
        }

        private void ViewToModel()
        {
            model.MappingEnabled = mappingEnabledCheckBox.Checked;
            model.ExternalServerAddress = externalNetworkAddressTextBox.Text.Trim();
            model.LocalServerAddress = localNetworkAddressComboBox.Text.Trim();
            // Rebuilds the model list in display order, which after any edit is sorted by Min. The
            // cast relies on each remaining item having a Tag, which OnAfterPortRangeEdit ensures
            // by removing blank items whose first edit fails.
            model.PortRanges.Clear();
            foreach (ListViewItem item in portRangesListView.Items)
            {
                model.PortRanges.Add((PortRange)item.Tag);
            }
        }

        /// <summary>
        /// Only an OK close is validated. Cancelling the close keeps the dialog open so the user
        /// can correct the input, while Cancel or the close box skips both validation and
        /// write-back.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                if (CheckValidity())
                {
                    ViewToModel();
                }
                else
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// An empty range list is allowed only while mapping is off. The local address is checked
        /// as IPv4 only when something was entered.
        /// </summary>
        private bool CheckValidity()
        {
            if (mappingEnabledCheckBox.Checked && portRangesListView.Items.Count == 0)
            {
                GuiHost.MessageBox.ShowError(Config.Resources.Resources.NoRangeDefined);
                return false;
            }

            if (!String.IsNullOrEmpty(localNetworkAddressComboBox.Text) && !IpAddress.IsValidV4(localNetworkAddressComboBox.Text))
            {
                GuiHost.MessageBox.ShowError(Config.Resources.Resources.LocalNetworkAddressInvalid);
                return false;
            }

            return true;
        }

        private void OnAddRangeButtonClick(object sender, EventArgs e)
        {
            // Selection is cleared so the new blank item is edited alone. Its null Tag marks it as
            // new for OnAfterPortRangeEdit.
            portRangesListView.SelectedItems.Clear();
            ListViewItem item = portRangesListView.Items.Add(new ListViewItem());
            item.BeginEdit();
            item.EnsureVisible();
        }

        private void OnEditRangeButtonClick(object sender, EventArgs e)
        {
            if (portRangesListView.SelectedItems.Count > 0)
            {
                portRangesListView.SelectedItems[0].BeginEdit();
            }
        }

        private void OnRemoveRangeButtonClick(object sender, EventArgs e)
        {
            // Removing ranges can empty the list, so the enabled states are refreshed afterwards.
            foreach (ListViewItem item in portRangesListView.SelectedItems.Cast<ListViewItem>())
            {
                portRangesListView.Items.Remove(item);
            }

            UpdateEnabledStates(this, null);
        }

        private void OnAfterPortRangeEdit(object sender, LabelEditEventArgs e)
        {
            // The raw typed text is never committed. On success Text is replaced with the
            // normalized form, so "100 200" is shown as "100 - 200".
            e.CancelEdit = true;

            ListViewItem item = portRangesListView.Items[e.Item];
            PortRange oldRange = (PortRange)item.Tag;
            string message = null;

            // Label is null when the edit was cancelled. That path shows no message and only
            // removes the item if it was new.
            if (e.Label != null)
            {
                PortRange newRange = ParsePortRange(e.Label);
                if (newRange != null)
                {
                    if (CheckPortRangeValidity(newRange, oldRange, out message))
                    {
                        // An unchanged range skips the Tag and Text update and the re-sort.
                        if (!newRange.Equals(oldRange))
                        {
                            item.Tag = newRange;
                            item.Text = PortRangeToString(newRange);
                            portRangesListView.Sort();
                        }

                        item.EnsureVisible();
                        UpdateEnabledStates(this, null);
                        return;
                    }
                }
                else
                {
                    // Also reached when the regex matched but min is greater than max, e.g.
                    // "200-100", or a number overflowed int.
                    message = Config.Resources.Resources.RangeInvalid;
                }
            }

            if (message != null)
            {
                GuiHost.MessageBox.ShowError(message);
            }

            // A blank item from Add is removed after a failed or cancelled first edit. An existing
            // item keeps its previous range and text.
            if (oldRange == null)
            {
                portRangesListView.Items.Remove(item);
            }

            UpdateEnabledStates(this, null);
        }

        /// <summary>
        /// The range being edited is skipped by Equals, so changing 6000-6010 to 6005-6020 passes.
        /// Adding 6005-6020 as a new item while 6000-6010 is listed fails with RangeOverlaps.
        /// </summary>
        private bool CheckPortRangeValidity(PortRange range, PortRange currentlyEditedRange, out string errorMessage)
        {
            errorMessage = null;

            foreach (ListViewItem item in portRangesListView.Items)
            {
                // Blank items still being added have no Tag and are ignored.
                PortRange existingRange = item.Tag as PortRange;
                if (existingRange != null && !existingRange.Equals(currentlyEditedRange))
                {
                    if (range.Overlaps(existingRange))
                    {
                        errorMessage = Config.Resources.Resources.RangeOverlaps;
                        return false;
                    }
                }
            }

            foreach (var reservedRange in reservedRanges)
            {
                if (range.Overlaps(reservedRange))
                {
                    errorMessage = string.Format(Config.Resources.Resources.RangeOverlapsReservedRange, reservedRange.Min, reservedRange.Max);
                    return false;
                }
            }

            return true;
        }

        private static ListViewItem CreateListViewItem(PortRange range)
        {
            return new ListViewItem(PortRangeToString(range)) { Tag = range };
        }

        private static string PortRangeToString(PortRange range)
        {
            return String.Format("{0} - {1}", range.Min, range.Max);
        }

        private static PortRange ParsePortRange(string text)
        {
            Match match = RangeRegex.Match(text);
            if (match.Success)
            {
                try
                {
                    // Each bound is clamped separately before the order check. "65000 70000"
                    // yields 65000-65535, while "70000 65000" yields 65535-65000 and is rejected.
                    int min = Math.Min(int.Parse(match.Groups["min"].Value), MaxPort);
                    int max = Math.Min(int.Parse(match.Groups["max"].Value), MaxPort);
                    if (min <= max)
                    {
                        return new PortRange(min, max);
                    }
                }
                catch (OverflowException)
                {
                    // text too large to fit into int, hence not a valid port number
                    return null;
                }
            }
            return null;
        }

        private void OnShowPortMappingsButtonClick(object sender, EventArgs e)
        {
            // The model is validated and updated before ShowPortMappings, so it sees the current
            // view. Those changes stay in the model even if the dialog is later cancelled.
            if (!CheckValidity())
            {
                return;
            }

            ViewToModel();
            model.ShowPortMappings(this);
        }

        private static void BindToList(ComboBox comboBox, BindingList<string> list)
        {
            if (list != null)
            {
                // Any change to the model's list rebuilds the combo items from the whole list,
                // keeping the drop-down in step with the model.
                list.ListChanged += (sender, args) => OnModelListChanged(comboBox, (IList<string>)sender, args);
                comboBox.Items.AddRange(list.ToArray());
            }
        }

        private static void OnModelListChanged(ComboBox comboBox, IList<string> sourceList, ListChangedEventArgs e)
        {
            comboBox.Items.Clear();
            comboBox.Items.AddRange(sourceList.ToArray());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The OK and Cancel buttons set DialogResult, which OnClosing reads. The add, edit, remove
        /// and show-mappings Click handlers are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RemoteAccessSettingsDialog));
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.mappingEnabledCheckBox = new System.Windows.Forms.CheckBox();
            this.portRangeGroupBox = new System.Windows.Forms.GroupBox();
            this.devicesInfoLabel = new System.Windows.Forms.Label();
            this.portRangeNoteLabel = new System.Windows.Forms.Label();
            this.portRangesListView = new System.Windows.Forms.ListView();
            this.portRangeListViewColumn = new System.Windows.Forms.ColumnHeader();
            this.editRangeButton = new System.Windows.Forms.Button();
            this.removeRangeButton = new System.Windows.Forms.Button();
            this.addRangeButton = new System.Windows.Forms.Button();
            this.showPortMappingsButton = new System.Windows.Forms.Button();
            this.mappingEnabledLabel = new System.Windows.Forms.Label();
            this.serverSettingsGroupBox = new System.Windows.Forms.GroupBox();
            this.externalNetworkAddressTextBox = new System.Windows.Forms.TextBox();
            this.externalNetworkAddressLabel = new System.Windows.Forms.Label();
            this.localNetworkAddressLabel = new System.Windows.Forms.Label();
            this.localNetworkAddressComboBox = new System.Windows.Forms.ComboBox();
            this.portRangeGroupBox.SuspendLayout();
            this.serverSettingsGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Name = "okButton";
            this.okButton.UseVisualStyleBackColor = true;
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // mappingEnabledCheckBox
            // 
            resources.ApplyResources(this.mappingEnabledCheckBox, "mappingEnabledCheckBox");
            this.mappingEnabledCheckBox.Name = "mappingEnabledCheckBox";
            this.mappingEnabledCheckBox.UseVisualStyleBackColor = true;
            // 
            // portRangeGroupBox
            // 
            resources.ApplyResources(this.portRangeGroupBox, "portRangeGroupBox");
            this.portRangeGroupBox.Controls.Add(this.devicesInfoLabel);
            this.portRangeGroupBox.Controls.Add(this.portRangeNoteLabel);
            this.portRangeGroupBox.Controls.Add(this.portRangesListView);
            this.portRangeGroupBox.Controls.Add(this.editRangeButton);
            this.portRangeGroupBox.Controls.Add(this.removeRangeButton);
            this.portRangeGroupBox.Controls.Add(this.addRangeButton);
            this.portRangeGroupBox.Name = "portRangeGroupBox";
            this.portRangeGroupBox.TabStop = false;
            // 
            // devicesInfoLabel
            // 
            resources.ApplyResources(this.devicesInfoLabel, "devicesInfoLabel");
            this.devicesInfoLabel.Name = "devicesInfoLabel";
            // 
            // portRangeNoteLabel
            // 
            resources.ApplyResources(this.portRangeNoteLabel, "portRangeNoteLabel");
            this.portRangeNoteLabel.Name = "portRangeNoteLabel";
            // 
            // portRangesListView
            // 
            resources.ApplyResources(this.portRangesListView, "portRangesListView");
            this.portRangesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.portRangeListViewColumn});
            this.portRangesListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.portRangesListView.LabelEdit = true;
            this.portRangesListView.Name = "portRangesListView";
            this.portRangesListView.UseCompatibleStateImageBehavior = false;
            this.portRangesListView.View = System.Windows.Forms.View.Details;
            // 
            // portRangeListViewColumn
            // 
            resources.ApplyResources(this.portRangeListViewColumn, "portRangeListViewColumn");
            // 
            // editRangeButton
            // 
            resources.ApplyResources(this.editRangeButton, "editRangeButton");
            this.editRangeButton.Name = "editRangeButton";
            this.editRangeButton.UseVisualStyleBackColor = true;
            this.editRangeButton.Click += new System.EventHandler(this.OnEditRangeButtonClick);
            // 
            // removeRangeButton
            // 
            resources.ApplyResources(this.removeRangeButton, "removeRangeButton");
            this.removeRangeButton.Name = "removeRangeButton";
            this.removeRangeButton.UseVisualStyleBackColor = true;
            this.removeRangeButton.Click += new System.EventHandler(this.OnRemoveRangeButtonClick);
            // 
            // addRangeButton
            // 
            resources.ApplyResources(this.addRangeButton, "addRangeButton");
            this.addRangeButton.Name = "addRangeButton";
            this.addRangeButton.UseVisualStyleBackColor = true;
            this.addRangeButton.Click += new System.EventHandler(this.OnAddRangeButtonClick);
            // 
            // showPortMappingsButton
            // 
            resources.ApplyResources(this.showPortMappingsButton, "showPortMappingsButton");
            this.showPortMappingsButton.Name = "showPortMappingsButton";
            this.showPortMappingsButton.UseVisualStyleBackColor = true;
            this.showPortMappingsButton.Click += new System.EventHandler(this.OnShowPortMappingsButtonClick);
            // 
            // mappingEnabledLabel
            // 
            resources.ApplyResources(this.mappingEnabledLabel, "mappingEnabledLabel");
            this.mappingEnabledLabel.Name = "mappingEnabledLabel";
            // 
            // serverSettingsGroupBox
            // 
            resources.ApplyResources(this.serverSettingsGroupBox, "serverSettingsGroupBox");
            this.serverSettingsGroupBox.Controls.Add(this.externalNetworkAddressTextBox);
            this.serverSettingsGroupBox.Controls.Add(this.externalNetworkAddressLabel);
            this.serverSettingsGroupBox.Controls.Add(this.localNetworkAddressLabel);
            this.serverSettingsGroupBox.Controls.Add(this.localNetworkAddressComboBox);
            this.serverSettingsGroupBox.Name = "serverSettingsGroupBox";
            this.serverSettingsGroupBox.TabStop = false;
            // 
            // externalNetworkAddressTextBox
            // 
            resources.ApplyResources(this.externalNetworkAddressTextBox, "externalNetworkAddressTextBox");
            this.externalNetworkAddressTextBox.Name = "externalNetworkAddressTextBox";
            // 
            // externalNetworkAddressLabel
            // 
            resources.ApplyResources(this.externalNetworkAddressLabel, "externalNetworkAddressLabel");
            this.externalNetworkAddressLabel.Name = "externalNetworkAddressLabel";
            // 
            // localNetworkAddressLabel
            // 
            resources.ApplyResources(this.localNetworkAddressLabel, "localNetworkAddressLabel");
            this.localNetworkAddressLabel.Name = "localNetworkAddressLabel";
            // 
            // localNetworkAddressComboBox
            // 
            resources.ApplyResources(this.localNetworkAddressComboBox, "localNetworkAddressComboBox");
            this.localNetworkAddressComboBox.Name = "localNetworkAddressComboBox";
            // 
            // RemoteAccessSettingsDialog
            // 
            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.mappingEnabledLabel);
            this.Controls.Add(this.serverSettingsGroupBox);
            this.Controls.Add(this.showPortMappingsButton);
            this.Controls.Add(this.portRangeGroupBox);
            this.Controls.Add(this.mappingEnabledCheckBox);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RemoteAccessSettingsDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.portRangeGroupBox.ResumeLayout(false);
            this.serverSettingsGroupBox.ResumeLayout(false);
            this.serverSettingsGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Orders items by Min only, and items without a range sort first. Because stored ranges
        /// never overlap, ordering by Min also orders them by Max.
        /// </summary>
        private sealed class PortRangeListItemComparer : System.Collections.IComparer
        {
            public int Compare(object x, object y)
            {
                PortRange rangex = ((ListViewItem)x).Tag as PortRange;
                PortRange rangey = ((ListViewItem)y).Tag as PortRange;

                if (rangex == null && rangey == null)
                {
                    return 0;
                }

                if (rangex == null)
                {
                    return -1;
                }

                if (rangey == null)
                {
                    return 1;
                }

                return rangex.Min.CompareTo(rangey.Min);
            }
        }
    }
}
