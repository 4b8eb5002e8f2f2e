/*
 * Device-tree editor for one POS bridge. OnActivate fills the address box and the two port boxes
 * from the first selected object. Each control's change handler writes its value straight back
 * into that bridge, so Accept and Cancel have nothing left to do. The posBridge field also serves
 * as the write guard: while it is null, change events are not applied to any bridge.
 */
using System.Collections;
using System.Windows.Forms;
using Ixdalin.HostApplication.Api;
using ObjectRepository.Packages.PosBridge;

namespace Ixdalin.Vms.Config
{
    /// <summary>
    /// Gap fill: the device tree's editor of a POS bridge (the fields of the Add Bridge dialog); each change is
    /// written straight into the selected bridge.
    /// </summary>
    public class PosBridgeEditor : UserControl, IDeviceEditor
    {
        private readonly TextBox networkAddress = new TextBox { Dock = DockStyle.Top };
        /// <summary>
        /// Both port boxes keep values between 0 and 9999. OnActivate assigns the stored ports
        /// directly, so they must lie in that range.
        /// </summary>
        private readonly NumericUpDown port1 = new NumericUpDown { Dock = DockStyle.Top, Maximum = 9999 };
        private readonly NumericUpDown port2 = new NumericUpDown { Dock = DockStyle.Top, Maximum = 9999 };
        private PosBridgeDeviceDataObject posBridge;

        public PosBridgeEditor()
        {
            // Added in reverse order because docking to the top stacks them that way. On screen,
            // the address box comes first, then port1, then port2.
            Controls.AddRange(new Control[] { port2, port1, networkAddress });
            networkAddress.TextChanged += (s, e) => { if (posBridge != null) posBridge.IpAddress = networkAddress.Text; };
            port1.ValueChanged += (s, e) => { if (posBridge != null) posBridge.KeepAlivePort = (int)port1.Value; };
            port2.ValueChanged += (s, e) => { if (posBridge != null) posBridge.ReceiverPort = (int)port2.Value; };
        }

        public Control Editor => this;

        /// <summary>No help page of its own.</summary>
        public System.Guid HelpId => System.Guid.Empty;

        public EditorActionResult OnActivate(IList objects)
        {
            // Cleared first so the change events raised while the controls are filled are not
            // written back, either to the new bridge or to the one edited before.
            posBridge = null;
            var bridge = (PosBridgeDeviceDataObject)objects[0];
            networkAddress.Text = bridge.IpAddress;
            port1.Value = bridge.KeepAlivePort;
            port2.Value = bridge.ReceiverPort;
            // Set only after the controls hold the bridge's values, so every change from here on
            // is a user edit.
            posBridge = bridge;
            return EditorActionResult.Success;
        }

        public EditorActionResult OnDeActivate()
        {
            // After deactivation, edits in the controls are no longer applied to any bridge.
            posBridge = null;
            return EditorActionResult.Success;
        }

        public EditorActionResult OnAccept() => EditorActionResult.Success;

        public EditorActionResult OnCancel() => EditorActionResult.Success;

        public EditorActionResult OnAppearanceChanged(Ixdalin.HostApplication.Api.Appearance appearance) => EditorActionResult.Success;
    }
}
