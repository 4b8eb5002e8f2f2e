/*
 * Edits a camera's preset positions through a grid control and writes them back to the dome camera
 * object and the broker. When panoramic mode is on, a preset is a dewarped view state kept in a
 * dictionary keyed by position number. The constructor fills that dictionary from stored positions
 * and Save adds to it. Otherwise Execute and Save drive the physical camera through the PTZ
 * handler. When cell edits, Delete or a panoramic Save have set the dirty flag, UpdateRepository
 * applies the model's maximum and removes positions above it. It then matches each grid row to the
 * model by number, replaces changed entries with new data objects and moves alarm references onto
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.DeviceApi.DeviceData;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Vms.Client.Shared.StreamVisualization.Panoramic;
using Ixdalin.Vms.Shared.Dome.Services;

using ObjectRepository;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.Vms;

using log4net;



namespace Ixdalin.Vms.Config.RecordingSettings
{
    public class PredefinedPositionsController
    {
        public PredefinedPositionsController(
            IPredefinedPositionsControl predefinedPositionsControl,
            ICamera cameraObject,
            IObjectBroker broker)
        {
            this.predefinedPositionsControl = predefinedPositionsControl;
            this.camera = cameraObject;
            // domeCamera is used without a null check by the model and the update helpers, so the
            // camera is expected to implement IDomeCamera.
            this.domeCamera = cameraObject as IDomeCamera;
            this.broker = broker;
            this.cameraData = CameraDeviceData.FromCamera(this.camera);
            this.dataModel = new PredefinedPositionListModel(this.domeCamera);
            this.predefinedPositionsControl.SetPredefinedPositions(this.dataModel);

            // Loads stored dewarper states so Execute can recall them and saving rewrites them;
            // Dictionary.Add throws if two positions share a number.
            foreach (IPredefinedPosition predefinedPosition in this.dataModel.PredefinedPositions)
            {
                if (predefinedPosition.DewarperState != null)
                {
                    this.panoramicCameraPresets.Add(predefinedPosition.PosNr, predefinedPosition.DewarperState);
                }
            }

            this.predefinedPositionsControl.CellUpdatedEvent += (s, a) => this.isDirty = true;
        }

        public void Execute(IPTZHandler cameraController, IPanoramicCameraViewStateProvider imageControl)
        {
            // A PTZ handler is required even in panoramic mode, where that branch does not use it.
            if (cameraController == null)
            {
                return;
            }

            var predefinedPosition = this.predefinedPositionsControl.SelectedItem;

            if (predefinedPosition == null)
            {
                return;
            }

            try
            {
                // In panoramic mode, recalling a preset only changes the displayed view: a copy of
                // the stored state is set on the image control, and a position with no stored
                // state does nothing. Otherwise the camera moves to the saved position number.
                if (this.camera.PanoramicMode != PanoramicMode.Off)
                {
                    if (this.panoramicCameraPresets.ContainsKey(predefinedPosition.PosNr))
                    {
                        var currentState = this.panoramicCameraPresets[predefinedPosition.PosNr];

                        var viewState = new PanoramicCameraViewState(currentState.ViewMode, currentState.PanAngle, currentState.TiltAngle, currentState.AngleOfView);
                        
                        imageControl.PanoramicCameraViewState = viewState;
                    }
                }
                else
                {
                    cameraController.MoveToSavedPosAsynchronously(CameraDeviceData.FromCamera(this.camera), predefinedPosition.PosNr, this);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and reported as a preset not sent, without rethrowing.
                this.logger.Error("PrePos execution failed", ex);
                MessageBox.ShowError(Resources.PreposNotSent);
            }
        }

        public void Save(IPTZHandler cameraController, IPanoramicCameraViewStateProvider imageControl)
        {
            if (cameraController == null)
            {
                return;
            }

            var predefinedPosition = this.predefinedPositionsControl.SelectedItem;

            if (predefinedPosition == null)
            {
                return;
            }

            try
            {
                if (this.camera.PanoramicMode != PanoramicMode.Off)
                {
                    // The indexer adds or overwrites, so saving position 4 twice keeps the later
                    // view. The cast throws if the view state is not an IDewarperState, which the
                    // catch reports. Only this branch sets the dirty flag; the hardware branch
                    // leaves the repository unchanged.
                    this.panoramicCameraPresets[predefinedPosition.PosNr] = (IDewarperState)imageControl.PanoramicCameraViewState;
                    this.isDirty = true;
                }
                else
                {
                    // Without panoramic mode, the camera stores its current position under the
                    // row's number.
                    cameraController.SavePositionAsynchronously(CameraDeviceData.FromCamera(this.camera), predefinedPosition.PosNr, this);
                }
            }
            catch (Exception ex)
            {
                this.logger.Error("Save PrePos failed", ex);
                MessageBox.ShowError(Resources.PreposNotSent);
            }
        }

        public void Rename()
        {
            this.predefinedPositionsControl.EnterEditMode();
        }

        public void Delete()
        {
            if (this.predefinedPositionsControl.SelectedItem == null)
            {
                return;
            }

            // The row is blanked but keeps its number; the next UpdateRepository sees the empty
            // name and removes the stored position.
            this.predefinedPositionsControl.SelectedItem = new PredefinedPosition { PosName = string.Empty, PosNr = this.predefinedPositionsControl.SelectedItem.PosNr };
            this.isDirty = true;
        }

        public void UpdateRepository()
        {
            // Ending the edit first lets a value still being typed reach the items before the
            // dirty check.
            this.predefinedPositionsControl.EndEditing();
            if (!this.isDirty)
            {
                return;
            }

            this.UpdateMaxPredefinedPositions();

            foreach (IPredefinedPosition iPredefinedPosition in this.predefinedPositionsControl.ItemCollection)
            {
                this.UpdatePredefinedPosition(iPredefinedPosition);
            }
        }


        private void UpdateMaxPredefinedPositions()
        {
            this.domeCamera.MaxPredefinedPositions = this.dataModel.MaxPredefinedPositions;

            // Remove stored PrePositions out of the extended range.
            var aboveRangeItems = this.dataModel.AllPossiblePredefinedPositions.Where(item => item.PosNr > this.dataModel.MaxPredefinedPositions);
            // With a maximum of 16, stored positions numbered 17 and up are removed from the
            // camera and the broker; entries that are not PredefinedPositionDataObject are
            // skipped.
            foreach (var predefinedPosition in aboveRangeItems)
            {
                var dataObject = predefinedPosition as PredefinedPositionDataObject;
                if (dataObject != null)
                {
                    this.domeCamera.PredefinedPositions.Remove(dataObject);
                    this.broker.Remove(dataObject);
                    this.dataModel.Update();
                }
            }
        }

        private void UpdatePredefinedPosition(IPredefinedPosition predefinedPosition)
        {
            // Only positions the model already lists are updated; a row whose number it lacks is
            // ignored, and SingleOrDefault throws if a number appears twice.
            var matchingPredefinedPosition = this.dataModel.PredefinedPositions.SingleOrDefault(x => x.PosNr == predefinedPosition.PosNr);
            if (matchingPredefinedPosition == null)
            {
                return;
            }

            // A position is skipped only when its name is unchanged and it has no panoramic
            // preset. Any number with a preset in the dictionary is rewritten on every save, even
            // when nothing changed.
            if (string.Equals(predefinedPosition.PosName, matchingPredefinedPosition.PosName, StringComparison.Ordinal) && (this.panoramicCameraPresets.ContainsKey(predefinedPosition.PosNr) == false))
            {
                return;
            }

            // An empty name, as left by Delete, removes the stored position.
            if (predefinedPosition.PosName == string.Empty)
            {
                PredefinedPositionDataObject dataObject = matchingPredefinedPosition as PredefinedPositionDataObject;
                if (dataObject != null)
                {
                    this.domeCamera.PredefinedPositions.Remove(dataObject);
                    this.broker.Remove(dataObject);
                    this.dataModel.Update();
                }
            }
            else
            {
                var dataObject = matchingPredefinedPosition as PredefinedPositionDataObject;
                // Starts empty so the relinking loop below does nothing when the matching entry is
                // not a stored data object.
                AlarmCameraItem[] alarmCameraItems = new AlarmCameraItem[0];

                if (dataObject != null)
                {
                    // Alarm camera items that point at the old object are collected before it is
                    // removed, so they can be pointed at its replacement.
                    alarmCameraItems = this.broker[typeof(AlarmCameraItem)].Filter("PredefinedPosition", dataObject).ToArray<AlarmCameraItem>();
                    this.domeCamera.PredefinedPositions.Remove(dataObject);
                    this.broker.Remove(dataObject);
                    this.dataModel.Update();
                }

                // In order to avoid a "DuplicateEntryException" we are not using the object from the broker.
                matchingPredefinedPosition = new PredefinedPositionDataObject { PosNr = predefinedPosition.PosNr, PosName = predefinedPosition.PosName };

                // The preset is copied field by field into a new DewarperStateDataObject instead
                // of storing the dictionary's object itself.
                if (this.panoramicCameraPresets.ContainsKey(predefinedPosition.PosNr))
                {
                    var panoramicCameraPreset = this.panoramicCameraPresets[predefinedPosition.PosNr];
                    if (panoramicCameraPreset != null)
                    {
                        matchingPredefinedPosition.DewarperState = new DewarperStateDataObject { ViewMode = panoramicCameraPreset.ViewMode, AngleOfView = panoramicCameraPreset.AngleOfView, PanAngle = panoramicCameraPreset.PanAngle, TiltAngle = panoramicCameraPreset.TiltAngle };
                    }
                }

                this.domeCamera.PredefinedPositions.Add(matchingPredefinedPosition as PredefinedPositionDataObject);

                // To keep the references for existing entities
                foreach (var eventAlarmItem in alarmCameraItems) 
                {
                    eventAlarmItem.PredefinedPosition = matchingPredefinedPosition as PredefinedPositionDataObject;
                }

                this.dataModel.Update();
            }
        }

        /// <summary>
        /// Contains the not-yet-persisted panoramic camera presets.
        /// Maps from the associated preposition index to the camera dewarper state.
        /// </summary>
        private readonly Dictionary<int, IDewarperState> panoramicCameraPresets = new Dictionary<int, IDewarperState>();

        private readonly IPredefinedPositionsControl predefinedPositionsControl;
        private readonly IDomeCamera domeCamera;
        private readonly ICamera camera;
        private readonly ICameraDeviceData cameraData;
        private readonly IObjectBroker broker;
        private readonly PredefinedPositionListModel dataModel;
        private readonly ILog logger = LogManager.GetLogger(typeof(PredefinedPositionsController));
        private bool isDirty;
    }
}
