/*
 * Dialog that hosts SnmpConfigurationControl with OK and Cancel buttons. The constructor hands the
 * event manager to the control before it loads and registers areas with AreaServiceAccessor, and
 * OK commits through ApplyChanges.
 */
using Ixdalin.Vms.Client.ConfigClient.ConfigPermissions;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions;

namespace Ixdalin.Vms.Config.SnmpConfiguration
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    public partial class SnmpConfigurationForm : Form
    {
        public SnmpConfigurationForm(IEventManager eventManager)
        {
            this.InitializeComponent();

            this.snmpConfigurationControl.EventManager = eventManager;
            AreaServiceAccessor.SetArea(AreasEnum.SnmpSettingsForm, this);
            AreaServiceAccessor.SetArea(AreasEnum.CloseForm, this.cancelButton);
        }

        private void OnOkButtonClick(object sender, EventArgs e)
        {
            // DialogResult.None keeps the dialog open when ApplyChanges rejects the port.
            this.DialogResult = this.snmpConfigurationControl.ApplyChanges() ? DialogResult.OK : DialogResult.None;
        }

        private IContainer components;
    }
}
