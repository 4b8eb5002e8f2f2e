/*
 * A user control that fulfils the tab interfaces for device permissions and keeps no state beyond
 * UserTree and ControlInformationData. The model provider, selection accessor and broker setters
 * store nothing. The activation, filter, accept, cancel and configuration-activation callbacks
 * have empty bodies.
 */
using System;
using System.Windows.Forms;
using Ixdalin.Vms.Config.UserAccessManagement.Common;
using Ixdalin.Vms.Config.UserAccessManagement.Interfaces;
using ObjectRepository;

namespace Ixdalin.Vms.Config.UserAccessManagement
{
    /// <summary>
    /// The device permissions tab of the selected group. Its pages (logical tree, camera, decoder, events and alarms
    /// permissions) are in no file, so it shows none.
    /// </summary>
    internal class DevicePermissionsTabControl : UserControl, IFilterableUserGroupAccessControl, IUserGroupAccessControl, IObjectBrokerControl
    {
        public void SetUserGroupValidator(IUserGroupValidator userGroupValidator)
        {
        }

        public IUserAccessModelProvider ModelProvider
        {
            set { }
        }

        public ISelectionAccessor SelectionAccessor
        {
            set { }
        }

        public ObjectBroker Broker
        {
            set { }
        }

        public UserAccessControl UserTree { get; set; }

        internal ControlInformationData ControlInformationData { get; set; }

        public Guid HelpId
        {
            // A new Guid is parsed from the literal on every read. The results compare equal, and
            // OperatingPermissionsTabControl returns the same value.
            get { return new Guid("{D3904D0A-0660-4bab-A589-4F2DEA8EE96E}"); }
        }

        public string FilterTextBoxNullText
        {
            get { return string.Empty; }
        }

        public void OnFilterChanged()
        {
        }

        public void OnActivate()
        {
        }

        public void OnAccept()
        {
        }

        public void OnCancel()
        {
        }

        public void ConfigActivationFinished()
        {
        }
    }
}
