/*
 * Edits the single SnmpSettingsDataObject from the object repository: the port, the three system
 * texts, the trap receiver strings and the set of denied event types. On Load the settings object
 * is fetched, and FillForm copies its values into the editors and builds a checkbox event tree
 * over a working copy of the denied types. Edits stay in the controls and in that copy until
 * ApplyChanges checks the port and writes only the differing values back, syncing both lists item
 * by item. EventManager must be set before Load, because FillForm reads its device types.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ixdalin.Controls.Toolkit;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Vms.Client.ConfigClient.ConfigPermissions;
using Ixdalin.Vms.Config.SnmpConfiguration.Resources;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Core.EventTree;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinTree;
using ObjectRepository;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.SnmpTrap;
using ObjectRepository.Vms;
using MessageBox = Ixdalin.HostApplication.GuiHost.MessageBox;

namespace Ixdalin.Vms.Config.SnmpConfiguration
{
    public partial class SnmpConfigurationControl : UserControl
    {
        #region attributes

        private Panel leftPanel;
        private Panel rightPanel;

        private UltraTextEditor systemLocationTextEditor;
        private UltraTextEditor systemDescriptionTextEditor;
        private UltraTextEditor systemContactTextEditor;
        private UltraNumericEditor snmpGetPortNumericEditor;

        private GroupBox trapReceiversGroupBox;
        private Button removeTrapReceiverButton;
        private Button addTrapReceiverButton;
        private ListBox trapReceiversListBox;
        private TextBox trapReceiverTextBox;

        private Label systemLocationLabel;
        private Label systemDescriptionLabel;
        private Label systemContactLabel;
        private Label snmpGetPortLabel;
        private Label trapFilterlabel;

        private UltraTree eventGuiTree;

        /// <summary>
        /// Fetched on Load and written into by ApplyChanges, so it is null until the control has
        /// loaded.
        /// </summary>
        private SnmpSettingsDataObject snmpSettings;
        /// <summary>
        /// Working copy of the denied event types, shared by the tree's check state provider and
        /// consumer; it goes back to the settings only in ApplyChanges.
        /// </summary>
        private List<EventTypeDataObject> deniedEventTypes;

        public IEventManager EventManager { get; set; }

        #endregion attributes

        #region construction

        public SnmpConfigurationControl()
        {
            InitializeComponent();
        }

        private void FillForm()
        {
            // A stored port of 0 shows as an empty editor, which is nullable; ApplyChanges maps
            // empty back to 0, so an unset port round-trips unchanged.
            snmpGetPortNumericEditor.Value = (snmpSettings.SnmpGetPort == 0) ? DBNull.Value : (object)snmpSettings.SnmpGetPort;
            systemContactTextEditor.Text = snmpSettings.SystemContact;
            systemDescriptionTextEditor.Text = snmpSettings.SystemDescription;
            systemLocationTextEditor.Text = snmpSettings.SystemLocation;

            foreach (string trapReceiver in snmpSettings.TrapReceivers)
            {
                this.trapReceiversListBox.Items.Add(trapReceiver);
            }

            // Copied so that tree edits leave the settings list alone until ApplyChanges.
            deniedEventTypes = new List<EventTypeDataObject>(snmpSettings.DeniedEventTypes);

            EventTreeController eventTreeController = new EventTreeController(this.eventGuiTree,
                ObjectRepositoryAccess.Latest,
                new EventStateNodeFilter(),
                new EventTreeImageProvider(),
                this.EventManager.DeviceTypes);

            UltraTreeController ultraTreeController = eventTreeController.UltraTreeController;

            // The provider and the consumer get the same list instance, so both work on one set of
            // denied types.
            ultraTreeController.CheckStateProvider = new SnmpEventsCheckStateProvider(ultraTreeController.ChildrenProvider, deniedEventTypes);

            SnmpEventsCheckStateConsumer checkStateConsumer = new SnmpEventsCheckStateConsumer(ultraTreeController.ChildrenProvider, deniedEventTypes);
            // Each reported check change refreshes the tree so it re-reads check states.
            checkStateConsumer.NotifyCheckStateChanged += (sender, args) =>
            {
                ultraTreeController.Update();
            };

            ultraTreeController.CheckStateConsumer = checkStateConsumer;
            ultraTreeController.Update();

            // Only the first root node is expanded; an empty tree is left as is.
            if (eventGuiTree.Nodes.Count != 0)
            {
                this.eventGuiTree.Nodes[0].Expanded = true;
            }
        }

        #endregion construction

        #region methods

        /// <summary>
        /// Returns false, before writing anything, when the entered port is 0; otherwise it writes
        /// the changes and returns true. Example: an empty editor gives port 0 and is accepted, a
        /// typed 0 is rejected, and 161 warns but is still saved.
        /// </summary>
        public bool ApplyChanges()
        {
            int port = 0;

            if (snmpGetPortNumericEditor.Value != DBNull.Value)
            {
                port = (int)snmpGetPortNumericEditor.Value;
                if (port == 0)
                {
                    MessageBox.ShowError(Resources.Resource.SnmpGetPortNumericEditorValidationError);
                    return false;
                }

                if (IsPortReserved(port))
                {
                    MessageBox.ShowWarningOkOnly(Resources.Resource.SnmpWarningUsingReservedPort);
                }
            }

            if (!snmpSettings.SnmpGetPort.Equals(port))
            {
                snmpSettings.SnmpGetPort = port;
            }

            // Null and empty compare equal, so a null stored value is not replaced by an empty
            // string just because it was shown.
            if (!string.Equals((snmpSettings.SystemContact ?? string.Empty), (systemContactTextEditor.Text ?? string.Empty)))
            {
                snmpSettings.SystemContact = systemContactTextEditor.Text;
            }

            if (!string.Equals((snmpSettings.SystemDescription ?? string.Empty), (systemDescriptionTextEditor.Text ?? string.Empty)))
            {
                snmpSettings.SystemDescription = systemDescriptionTextEditor.Text;
            }

            if (!string.Equals((snmpSettings.SystemLocation ?? string.Empty), (systemLocationTextEditor.Text ?? string.Empty)))
            {
                snmpSettings.SystemLocation = systemLocationTextEditor.Text;
            }

            ApplyListChanges<string>(snmpSettings.TrapReceivers, this.trapReceiversListBox.Items);
            ApplyListChanges<EventTypeDataObject>(snmpSettings.DeniedEventTypes, this.deniedEventTypes);

            return true;
        }

        /// <summary>
        /// 161 and 162 are the standard SNMP agent and trap ports.
        /// </summary>
        private static bool IsPortReserved(int port)
        {
            return port == 161 || port == 162;
        }

        /// <summary>
        /// Makes sourceList hold the same items as changedList without clearing it. Example: source
        /// {a,b} and changed {b,c} remove a and append c, giving {b,c}. Removals are collected
        /// first so that sourceList is not changed while it is being enumerated. An item that
        /// appears twice in changedList is added once, because of the Contains check.
        /// </summary>
        private static void ApplyListChanges<T>(IValueList sourceList, IList changedList)
        {
            // Remove any items from the settings which were removed from the changed list
            List<T> toBeRemoved = new List<T>();

            foreach (T sourceItem in sourceList)
            {
                if (!changedList.Contains(sourceItem))
                {
                    toBeRemoved.Add(sourceItem);
                }
            }

            foreach (T item in toBeRemoved)
            {
                sourceList.Remove(item);
            }

            // Add any items to the settings which were added to the changed list
            foreach (T item in changedList)
            {
                if (!sourceList.Contains(item))
                {
                    sourceList.Add(item);
                }
            }
        }

        #endregion methods

        #region event handlers

        private void OnSnmpConfigurationControlLoad(object sender, EventArgs e)
        {
            // In the designer there is no repository or EventManager to read.
            if (this.DesignMode)
            {
                return;
            }

            // Takes the first SnmpSettingsDataObject in the latest repository.
            this.snmpSettings = ObjectRepositoryAccess.Latest[typeof(SnmpSettingsDataObject)].GetFirst<SnmpSettingsDataObject>();

            this.FillForm();
        }

        private void OnAddTrapReceiverButtonClick(object sender, EventArgs e)
        {
            // Trimmed before the duplicate check, so text that differs only by surrounding spaces
            // counts as a duplicate.
            string trapIpAddress = trapReceiverTextBox.Text.Trim();
            if (trapReceiversListBox.Items.Contains(trapIpAddress))
            {
                MessageBox.ShowError(string.Format(Resource.SnmpConfControlErrorTrapReceiverAlreadyExists, trapIpAddress));
            }
            else
            {
                trapReceiversListBox.Items.Add(trapIpAddress);
                // Clearing the box raises TextChanged, which disables the add button again.
                trapReceiverTextBox.Text = string.Empty;
            }
        }

        private void OnRemoveTrapReceiverButtonClick(object sender, EventArgs e)
        {
            // Relies on the remove button being enabled only while an item is selected, as set by
            // the selection handler below.
            trapReceiversListBox.Items.RemoveAt(trapReceiversListBox.SelectedIndex);
        }

        private void OnTrapReceiverTextBoxTextChanged(object sender, EventArgs e)
        {
            this.addTrapReceiverButton.Enabled = !string.IsNullOrWhiteSpace(trapReceiverTextBox.Text);
        }

        private void OnTrapReceiversListBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            // Removing also requires that the SnmpSettingsForm area is not restricted.
            this.removeTrapReceiverButton.Enabled = AreaServiceAccessor.IsRestricted(AreasEnum.SnmpSettingsForm) == false
                                                    && trapReceiversListBox.SelectedIndex != -1;
        }

        #endregion event handlers
    }
}
