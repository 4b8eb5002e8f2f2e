/*
 * Tests the dome aux command and preset grids with their controllers over a repository file. Fill
 * registers the VCS package types and adds an encoder and one camera with two aux command slots
 * and two preset slots. Each fact goes through RepositoryFile.Run: Fill builds the content, the
 * second delegate edits through the broker, and the third checks the values in the broker it is
 * given. The edits are typed into the grid of a shown form, and the control's private
 * after-cell-update handler is invoked by reflection. The row is then made active, and the
 * controller sends the command to Dome and writes the repository. Dome keeps each move, save and
 * aux call as text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.DeviceApi.DeviceData;
using Ixdalin.Vms.Client.Shared.StreamVisualization.Panoramic;
using Ixdalin.Vms.Config.RecordingSettings;
using Ixdalin.Vms.Shared.Dome.Services;
using ObjectRepository;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.Vms;
using Xunit;

namespace Ixdalin.Tests.RecordingSettings
{
    /// <summary>The dome settings' preset and aux command grids (114) with their controllers, as the recording settings page's
    /// dome form uses them: edits are stored on the camera, commands go to the dome through the PTZ handler.</summary>
    public class DomeControlsTests
    {
        /// <summary>
        /// Only move, save and aux calls are recorded, with their numbers; focus, iris and
        /// completion calls and both events do nothing.
        /// </summary>
        private class Dome : IPTZHandler, IPanoramicCameraViewStateProvider
        {
            public readonly List<string> Calls = new List<string>();
            public PanoramicCameraViewState PanoramicCameraViewState { get; set; }
            public void MoveToSavedPosAsynchronously(ICameraDeviceData camera, int posNr, object requester) => Calls.Add("move " + posNr);
            public void SavePositionAsynchronously(ICameraDeviceData camera, int posNr, object requester) => Calls.Add("save " + posNr);
            public void CallCommandAsynchronously(ICameraDeviceData camera, int commandNr, object requester) => Calls.Add("aux " + commandNr);
            public void FocusAsynchronously(ICameraDeviceData camera, int focus, object requester) { }
            public void IrisAsynchronously(ICameraDeviceData camera, int iris, object requester) { }
            public void CompletePTZActionAsynchronously(ICameraDeviceData camera, object requester, DomeActionType action) { }
            public event EventHandler<ActionCompletedEventArgs> FocusCompleted { add { } remove { } }
            public event EventHandler<ActionCompletedEventArgs> IrisCompleted { add { } remove { } }
        }

        /// <summary>
        /// Fill adds exactly one camera, so Single finds it and throws if there were none or more.
        /// </summary>
        private static VcsCameraDataObject Camera(ObjectBroker broker) => broker[typeof(VcsCameraDataObject)].Cast<VcsCameraDataObject>().Single();

        private static void Fill(ObjectBroker broker)
        {
            // The types of the assembly holding VcsPackage are registered with the type manager
            // before any of its data objects are made.
            global::ObjectRepository.TypeSystem.TypeManager.RegisterPackages(typeof(VcsPackage).Assembly);
            var encoder = new VcsEncoderDeviceDataObject();
            broker.Add(encoder);
            var camera = new VcsCameraDataObject(encoder) { DisplayName = "Gate", DomeProtocol = "Onvif PTZ" };
            broker.Add(camera);
            // Two slots of each kind, so the grids offer the rows numbered 1 and 2 that the facts
            // look up.
            camera.MaxAuxCommands = 2;
            camera.MaxPredefinedPositions = 2;
        }

        private static void OnForm(Control control, Action<UltraGrid> act)
        {
            using (var form = new Form())
            {
                form.Controls.Add(control);
                // The form shows the control as the settings page would; it is disposed as soon as
                // the action returns.
                form.Show();
                // The control must hold exactly one UltraGrid among its descendants, or Single
                // throws.
                act(ControlTree.Descendants(control).OfType<UltraGrid>().Single());
            }
        }

        [Fact]
        public void An_aux_command_typed_into_the_grid_is_stored_and_called_on_the_dome_by_its_number()
        {
            var dome = new Dome();
            RepositoryFile.Run(Fill, broker =>
            {
                var control = new AuxCommandControl();
                var controller = new AuxCommandsController(control, Camera(broker), broker);
                OnForm(control, grid =>
                {
                    var row = Row(grid, 1);
                    row.Cells["ColName"].Value = "Wiper";
                    row.Cells["ColCode"].Value = "tt:Wiper|On";
                    // The handler is private and normally runs on the grid's after-cell-update
                    // event; invoking it with the grid as sender and null arguments applies the
                    // typed name and code as that event would.
                    control.GetType().GetMethod("AuxCommandsGridAfterCellUpdate", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { grid, null });
                    // The active row is the one the controller's Execute acts on, so aux command 1
                    // goes to the dome.
                    grid.ActiveRow = row;
                    controller.Execute(dome);
                    // Writes the grid's content into the camera's aux commands in the repository.
                    controller.UpdateRepository();
                });
            }, saved =>
            {
                var command = Camera(saved).AuxCommands.Cast<AuxCommandDataObject>().Single();
                // The stored command keeps the row number 1 with the name and code typed in.
                Assert.Equal(new object[] { 1, "Wiper", "tt:Wiper|On" }, new object[] { command.Number, command.Name, command.Code });
            });
            // Checked after Run returns, so every call made during the edit is in the list.
            Assert.Equal(new[] { "aux 1" }, dome.Calls);
        }

        [Fact]
        public void A_preset_named_in_the_grid_is_stored_and_saved_on_the_dome_by_its_number()
        {
            var dome = new Dome();
            RepositoryFile.Run(Fill, broker =>
            {
                var control = new PredefinedPositionsControl();
                var controller = new PredefinedPositionsController(control, Camera(broker), broker);
                OnForm(control, grid =>
                {
                    // Preset row 2, so the number sent to the dome and stored has to be 2, not the
                    // first row.
                    var row = Row(grid, 2);
                    row.Cells["ColName"].Value = "Door";
                    control.GetType().GetMethod("PrePosGridAfterCellUpdate", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { grid, null });
                    grid.ActiveRow = row;
                    // The same Dome fills both arguments, since it implements both the PTZ handler
                    // and the panoramic view state provider.
                    controller.Save(dome, dome);
                    controller.UpdateRepository();
                });
            }, saved =>
            {
                // Single with PosNr 2 picks the edited preset among whatever other presets the
                // camera holds.
                var preset = Camera(saved).PredefinedPositions.Cast<PredefinedPositionDataObject>().Single(p => p.PosNr == 2);
                Assert.Equal("Door", preset.PosName);
            });
            Assert.Equal(new[] { "save 2" }, dome.Calls);
        }

        /// <summary>
        /// Rows are found by their ColNr cell; Convert.ToInt32 is needed because the cell value is
        /// typed as object.
        /// </summary>
        private static UltraGridRow Row(UltraGrid grid, int number) => grid.Rows.Cast<UltraGridRow>().Single(r => Convert.ToInt32(r.Cells["ColNr"].Value) == number);
    }
}
