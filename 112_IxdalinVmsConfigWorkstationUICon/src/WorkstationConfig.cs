/*
 * Two editors, one for a named workstation and one for the default workstation, show a data
 * object's settings in check boxes and a stream combo box, and write them back under the broker's
 * lock. The host calls OnActivate with the objects to edit, which loads the controls through
 * OnCancel. Leaving the editor calls OnDeActivate, which writes through OnAccept, so switching
 * away keeps the edits. LiveStreamChoices links each combo item index to a stream value, and both
 * editors use it to fill the combo, select a value and read the choice back.
 */
using System.Collections;
using System.Windows.Forms;
using Ixdalin.HostApplication.Api;
using ObjectRepository;
using ObjectRepository.Packages.Core;
using Appearance = Ixdalin.HostApplication.Api.Appearance;

namespace Ixdalin.UIModules.ConfigClient.AnalogMonitorGroupEditor
{
    using Resources = Ixdalin.Vms.Config.WorkstationUIControls.Resources;

    /// <summary>
    /// Editor of a workstation's settings: recordings for live video, direct iSCSI replay and the live
    /// stream (a stream number or automatic stream switching). Changes go to the workstation when the
    /// editor is left or accepted; cancel shows the workstation's values again.
    /// </summary>
    public class WorkstationConfig : UserControl, IDeviceEditor
    {
        /// <summary>
        /// Only its SyncRoot is used, to lock the writes to the data object.
        /// </summary>
        private readonly ObjectBroker broker;
        private readonly CheckBox useRecordingForLive = new CheckBox { Dock = DockStyle.Top, AutoSize = true };
        private readonly CheckBox useDirectIscsiReplay = new CheckBox { Dock = DockStyle.Top, AutoSize = true };
        private readonly ComboBox liveStream = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
        private WorkstationDataObject workstation;

        public WorkstationConfig(ObjectBroker broker)
        {
            this.broker = broker;
            useRecordingForLive.Text = Resources.UseRecordingForLive;
            useDirectIscsiReplay.Text = Resources.UseDirectIscsiReplay;
            LiveStreamChoices.Fill(liveStream);
            // Controls docked to Top stack in reverse order of adding. The check box added last
            // shows at the top, and the stream combo added first sits at the bottom, under its
            // label.
            Controls.Add(liveStream);
            Controls.Add(new Label { Text = Resources.StreamNr, Dock = DockStyle.Top });
            Controls.Add(useDirectIscsiReplay);
            Controls.Add(useRecordingForLive);
        }

        /// <summary>No help page of its own.</summary>
        public System.Guid HelpId => System.Guid.Empty;

        public Control Editor
        {
            get { return this; }
        }

        public EditorActionResult OnActivate(IList objects)
        {
            // Only the first object of the list is edited; the cast throws for any other type.
            workstation = (WorkstationDataObject)objects[0];
            // Reusing OnCancel fills the controls from the object just set, so activation and
            // cancel show the same values.
            return OnCancel();
        }

        public EditorActionResult OnDeActivate()
        {
            // Leaving the editor commits the controls' values. Only OnCancel discards edits, by
            // reloading the controls from the object.
            return OnAccept();
        }

        public EditorActionResult OnAccept()
        {
            // The three values are written under one lock, so code that takes the same lock sees
            // them change together.
            lock (broker.SyncRoot)
            {
                workstation.UseRecordingForLive = useRecordingForLive.Checked;
                workstation.UseDirectIscsiReplay = useDirectIscsiReplay.Checked;
                workstation.LiveStream = LiveStreamChoices.Selected(liveStream);
            }
            return EditorActionResult.Success;
        }

        public EditorActionResult OnCancel()
        {
            useRecordingForLive.Checked = workstation.UseRecordingForLive;
            useDirectIscsiReplay.Checked = workstation.UseDirectIscsiReplay;
            LiveStreamChoices.Select(liveStream, workstation.LiveStream);
            return EditorActionResult.Success;
        }

        /// <summary>
        /// No control here depends on the appearance, so this always reports success.
        /// </summary>
        public EditorActionResult OnAppearanceChanged(Appearance appearance)
        {
            return EditorActionResult.Success;
        }
    }

    /// <summary>
    /// Editor of the default workstation's settings (those of a workstation the configuration does not
    /// name): direct iSCSI replay and the live stream.
    /// </summary>
    public class DefaultWorkstationConfig : UserControl, IDeviceEditor
    {
        private readonly ObjectBroker broker;
        private readonly CheckBox useDirectIscsiReplay = new CheckBox { Dock = DockStyle.Top, AutoSize = true };
        private readonly ComboBox liveStream = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
        /// <summary>
        /// The default workstation has no recording-for-live setting, so this editor handles two
        /// values instead of three.
        /// </summary>
        private DefaultWorkstationDataObject workstation;

        public DefaultWorkstationConfig(ObjectBroker broker)
        {
            this.broker = broker;
            useDirectIscsiReplay.Text = Resources.UseDirectIscsiReplay;
            LiveStreamChoices.Fill(liveStream);
            Controls.Add(liveStream);
            Controls.Add(new Label { Text = Resources.StreamNr, Dock = DockStyle.Top });
            Controls.Add(useDirectIscsiReplay);
        }

        /// <summary>No help page of its own.</summary>
        public System.Guid HelpId => System.Guid.Empty;

        public Control Editor
        {
            get { return this; }
        }

        public EditorActionResult OnActivate(IList objects)
        {
            // Only the first object is edited. OnCancel then fills the controls from it, as in
            // WorkstationConfig.
            workstation = (DefaultWorkstationDataObject)objects[0];
            return OnCancel();
        }

        public EditorActionResult OnDeActivate()
        {
            return OnAccept();
        }

        public EditorActionResult OnAccept()
        {
            // Both values are written under the broker's lock, as in WorkstationConfig.OnAccept.
            lock (broker.SyncRoot)
            {
                workstation.UseDirectIscsiReplay = useDirectIscsiReplay.Checked;
                workstation.LiveStream = LiveStreamChoices.Selected(liveStream);
            }
            return EditorActionResult.Success;
        }

        public EditorActionResult OnCancel()
        {
            useDirectIscsiReplay.Checked = workstation.UseDirectIscsiReplay;
            LiveStreamChoices.Select(liveStream, workstation.LiveStream);
            return EditorActionResult.Success;
        }

        public EditorActionResult OnAppearanceChanged(Appearance appearance)
        {
            return EditorActionResult.Success;
        }
    }

    /// <summary>
    /// The live stream choices: streams 1 to 3 and automatic stream switching
    /// (<see cref="WorkstationDataObject.AutomaticStreamSwitching"/>).
    /// </summary>
    internal static class LiveStreamChoices
    {
        /// <summary>
        /// The array order is the combo's item order: indexes 0 to 2 hold streams 1 to 3, and index
        /// 3 holds automatic switching. Example: a stored value of 2 selects index 1, and picking
        /// the last item stores AutomaticStreamSwitching.
        /// </summary>
        private static readonly int[] Streams = { 1, 2, 3, WorkstationDataObject.AutomaticStreamSwitching };

        internal static void Fill(ComboBox box)
        {
            foreach (int stream in Streams)
            {
                // Items are display texts only. The value is recovered from the index, so Fill and
                // the array must keep the same order.
                box.Items.Add(stream == WorkstationDataObject.AutomaticStreamSwitching ? Resources.AutomaticStreamSwitching : stream.ToString());
            }
        }

        internal static void Select(ComboBox box, int stream)
        {
            // Finds the value's index. A value that is not in Streams gives -1, which clears the
            // selection.
            box.SelectedIndex = System.Array.IndexOf(Streams, stream);
        }

        internal static int Selected(ComboBox box)
        {
            // Reads the value at the selected index. This needs a selection, since an index of -1
            // lies outside the array.
            return Streams[box.SelectedIndex];
        }
    }
}
