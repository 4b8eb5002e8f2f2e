/*
 * Edits a dome camera's auxiliary command list through a grid control and writes the changes back
 * to the camera object and the broker. The constructor builds a list model from the camera and
 * hands it to the control. Cell edits and Delete set a dirty flag. When that flag is set,
 * UpdateRepository applies the model's maximum, drops stored commands above it, then matches each
 * grid row to the model by command number. Execute checks that the selected code can be formatted
 * for the camera's dome protocol, then asks the PTZ handler to run that command number.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.DeviceApi.DeviceData;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Vms.Client.Shared.StreamVisualization.Panoramic;
using Ixdalin.Vms.Shared.Dome.Services;
using Ixdalin.Vms.Shared.Dome.Support;

using Infragistics.Win;

using ObjectRepository;
using ObjectRepository.Packages.Vms;

using log4net;



namespace Ixdalin.Vms.Config.RecordingSettings
{
    public class AuxCommandsController
    {
        public AuxCommandsController(
            IAuxCommandsControl auxCommandsControl,
            ICamera cameraObject,
            IAddRemoveBroker broker)
        {
            this.auxCommandsControl = auxCommandsControl;
            // Execute and the update helpers use domeCamera without a null check, so the camera
            // passed in is expected to implement IDomeCamera.
            this.domeCamera = cameraObject as IDomeCamera;
            this.camera = cameraObject;
            this.broker = broker;
            this.dataModel = new AuxCommandListModel(this.domeCamera);
            this.auxCommandsControl.SetAuxCommands(this.dataModel);

            // Any cell edit marks the list dirty; without it UpdateRepository would return without
            // writing the edits.
            this.auxCommandsControl.CellUpdatedEvent += (s, a) => this.isDirty = true;
        }

        public void Execute(IPTZHandler cameraController)
        {
            var auxCommand = this.auxCommandsControl.SelectedItem;
            // Returns silently when there is no handler, no selection, an empty code or no dome
            // protocol, so nothing is formatted or sent.
            if (cameraController == null || auxCommand == null || string.IsNullOrEmpty(auxCommand.Code) 
                || string.IsNullOrEmpty(this.domeCamera.DomeProtocol))
            {
                return;
            }

            byte[] payload;
            try
            {
                // The protocol name picks the formatter, compared without regard to case; every
                // other protocol falls through to the BiPhase/Bilinx formatter.
                if (string.Equals("Rvision FCB-EX780S", this.domeCamera.DomeProtocol, StringComparison.OrdinalIgnoreCase))
                {
                    payload = RvisionSonyViscaCommandProtocol.Format(auxCommand.Code, (short)this.domeCamera.DomeAddress, this.domeCamera.DomeProtocol);
                }
                else if (string.Equals("Onvif PTZ", this.domeCamera.DomeProtocol, StringComparison.OrdinalIgnoreCase))
                {
                    payload = OnvifCommandProtocol.Format(auxCommand.Code);
                }
                else
                {
                    payload = BiPhaseBilinxAuxCommandProtocol.Format(auxCommand.Code, (short)this.domeCamera.DomeAddress, this.domeCamera.DomeProtocol);
                }
            }
            catch (FormatException)
            {
                // The specific catches must precede the general one. An unparsable code reports a
                // wrong format, a number too large for its type reports an overflow, and anything
                // else reports a formatting failure; each shows an error and stops before sending.
                MessageBox.ShowError(Resources.AuxWrongFormat);
                return;
            }
            catch (OverflowException)
            {
                MessageBox.ShowError(Resources.AuxNumberOverflow);
                return;
            }
            catch (Exception)
            {
                MessageBox.ShowError(Resources.AuxFormattingFailed);
                return;
            }

            // A formatter that returns null or no bytes counts as a formatting failure as well.
            if (payload == null || payload.Length == 0)
            {
                MessageBox.ShowError(Resources.AuxFormattingFailed);
                return;
            }

            try
            {
                // The call passes the command's number rather than the formatted bytes, so the
                // formatting above acts as a check on the code; an exception from the call shows
                // AuxNotSent.
                cameraController.CallCommandAsynchronously(CameraDeviceData.FromCamera(this.camera), auxCommand.Number, this);
            }
            catch (Exception)
            {
                MessageBox.ShowError(Resources.AuxNotSent);
            }
        }

        public void Rename()
        {
            this.auxCommandsControl.EnterEditMode();
        }

        public void Delete()
        {
            if (this.auxCommandsControl.SelectedItem == null)
            {
                return;
            }

            // The row is replaced by a blank entry that keeps its number rather than being
            // removed. For example, deleting command 3 leaves row 3 with empty name and code, and
            // the next UpdateRepository removes stored command 3 from the camera and the broker.
            this.auxCommandsControl.SelectedItem = new AuxCommand { Name = string.Empty, Code = string.Empty, Number = this.auxCommandsControl.SelectedItem.Number };
            this.isDirty = true;
        }

        public void UpdateRepository()
        {
            // Ending the edit first lets a value still being typed reach the items before the
            // dirty check and the save.
            this.auxCommandsControl.EndEditing();
            if (!this.isDirty)
            {
                return;
            }

            // The maximum is applied before rows are matched, so commands beyond the new range are
            // removed first.
            this.UpdateMaxAuxCommands();

            foreach (IAuxCommand iAuxCommand in this.auxCommandsControl.ItemCollection)
            {
                this.UpdateAuxCommand(iAuxCommand);
            }
        }


        private void UpdateMaxAuxCommands()
        {
            this.domeCamera.MaxAuxCommands = this.dataModel.MaxAuxCommands;

            // Remove stored Aux-Commands out of the extended range.
            var aboveRangeItems = this.dataModel.AllPossibleAuxCommands.Where(item => item.Number > this.dataModel.MaxAuxCommands);
            // With a maximum of 8, stored commands numbered 9 and up are removed from the camera
            // and the broker; entries that are not AuxCommandDataObject are skipped.
            foreach (var auxCommand in aboveRangeItems)
            {
                var dataObject = auxCommand as AuxCommandDataObject;
                if (dataObject != null)
                {
                    this.domeCamera.AuxCommands.Remove(dataObject);
                    this.broker.Remove(dataObject);
                    this.dataModel.Update();
                }
            }
        }

        private void UpdateAuxCommand(IAuxCommand auxCommand)
        {
            // A row with a code but no name takes its code as name, so it is saved under that name
            // instead of being treated as cleared.
            if (auxCommand.Name == string.Empty && auxCommand.Code != string.Empty)
            {
                auxCommand.Name = auxCommand.Code;
            }

            // SingleOrDefault throws if the model holds two commands with one number, so numbers
            // must be unique.
            var foundAuxCommand = this.dataModel.AuxCommands.SingleOrDefault(x => x.Number == auxCommand.Number);
            if (foundAuxCommand == null)
            {
                // A number the model lacks becomes a new stored command only when both name and
                // code are filled; a half-filled row is ignored.
                if (!string.IsNullOrEmpty(auxCommand.Name) && !string.IsNullOrEmpty(auxCommand.Code))
                {
                    foundAuxCommand = new AuxCommandDataObject { Number = auxCommand.Number, Name = auxCommand.Name, Code = auxCommand.Code };
                    this.domeCamera.AuxCommands.Add(foundAuxCommand as AuxCommandDataObject);
                    this.dataModel.Update();
                }
            }
            else
            {
                // Ordinal comparison, so a change in letter case alone still counts as an edit.
                if (string.Equals(auxCommand.Name, foundAuxCommand.Name, StringComparison.Ordinal) && string.Equals(auxCommand.Code, foundAuxCommand.Code, StringComparison.Ordinal))
                {
                    return;
                }

                // Since a non-empty code already filled an empty name, an empty name here means
                // the row was cleared, as Delete does, and the stored command is removed.
                if (auxCommand.Name == string.Empty)
                {
                    var auxCommandObject = foundAuxCommand as AuxCommandDataObject;
                    if (auxCommandObject != null)
                    {
                        this.domeCamera.AuxCommands.Remove(auxCommandObject);
                        this.broker.Remove(auxCommandObject);
                        this.dataModel.Update();
                    }
                }
                else
                {
                    // A plain AuxCommand from the model has no stored counterpart, so a data
                    // object is created and added to the camera first, then takes the name and
                    // code below.
                    if (foundAuxCommand is AuxCommand)
                    {
                        foundAuxCommand = new AuxCommandDataObject();
                        this.domeCamera.AuxCommands.Add(foundAuxCommand as AuxCommandDataObject);
                        foundAuxCommand.Number = auxCommand.Number;
                        this.dataModel.Update();
                    }

                    foundAuxCommand.Name = auxCommand.Name;
                    foundAuxCommand.Code = auxCommand.Code;
                }
            }
        }

        private readonly IAuxCommandsControl auxCommandsControl;
        private readonly IDomeCamera domeCamera;
        private readonly ICamera camera;
        private readonly IAddRemoveBroker broker;
        private readonly AuxCommandListModel dataModel;
        private readonly ILog logger = LogManager.GetLogger(typeof(AuxCommandsController));
        private bool isDirty;
    }
}
