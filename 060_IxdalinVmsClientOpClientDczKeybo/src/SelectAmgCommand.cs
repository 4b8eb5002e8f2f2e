/*
 * Connects a camera to an analog monitor in two keyboard steps that share one numeric entry. The
 * StateChanged subscription re-arms the command each time the entry type becomes
 * MonitorNumber_AmgCamera, and re-arming clears both stored numbers. The first Execute after that
 * stores the entered number as the monitor and clears the entry. Later Executes read the camera
 * number, look up both devices and connect them. After a successful connect, the PTZ mode and the
 * dome flag are set by whether the camera is a dome.
 */
using System;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.Api.StateProvider;
using Ixdalin.Vms.Client.OpClient.DczKeyboard.Imp.StateProvider;
using Ixdalin.Vms.Client.OpClient.DczKeyboard.States;
using Ixdalin.Vms.Client.OpClient.DczKeyboard.StateProvider;
using Ixdalin.Vms.Shared.AnalogMonitor.Services;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using Ixdalin.Cctv.DeviceApi.DeviceData;

namespace Ixdalin.Vms.Client.OpClient.DczKeyboard.Imp.Command
{
    public class SelectAmgCommand : HostApplication.Api.Command
    {
        /// <summary>
        /// True from a re-arm until the first Execute; it decides whether the current entry is read
        /// as the monitor number or the camera number.
        /// </summary>
        private bool isInitialState;
        private int monitorNumber;
        /// <summary>
        /// Kept between executions, so a camera step with no numeric entered reuses the previous
        /// camera number, which is 0 right after a re-arm.
        /// </summary>
        private int cameraNumber;
        private readonly IKeyboardNumericStateProvider keyboardNumericStateProvider;
        private readonly IAnalogMonitorService analogMonitorService;
        private readonly ICameraDiscoveryService cameraDiscoveryService;
        private readonly DomeCameraSelectionProvider domeCameraSelectionProvider;
        private readonly PtzModeStateProvider ptzModeStateProvider;
        private readonly SelectedAmgCameraIsDomeStateProvider selectedAmgCameraIsDomeStateProvider;

        public SelectAmgCommand(IKeyboardNumericStateProvider keyboardNumericStateProvider,
            IAnalogMonitorService analogMonitorService,
            ICameraDiscoveryService cameraDiscoveryService,
            DomeCameraSelectionProvider domeCameraSelectionProvider,
            PtzModeStateProvider ptzModeStateProvider,
            SelectedAmgCameraIsDomeStateProvider selectedAmgCameraIsDomeStateProvider)
        {
            if (keyboardNumericStateProvider == null)
                throw new ArgumentNullException(nameof(keyboardNumericStateProvider));
            if (analogMonitorService == null)
                throw new ArgumentNullException(nameof(analogMonitorService));
            if (cameraDiscoveryService == null)
                throw new ArgumentNullException(nameof(cameraDiscoveryService));
            if (domeCameraSelectionProvider == null)
                throw new ArgumentNullException(nameof(domeCameraSelectionProvider));
            if (ptzModeStateProvider == null)
                throw new ArgumentNullException(nameof(ptzModeStateProvider));
            if (selectedAmgCameraIsDomeStateProvider == null)
                throw new ArgumentNullException(nameof(selectedAmgCameraIsDomeStateProvider));

            this.keyboardNumericStateProvider = keyboardNumericStateProvider;
            this.analogMonitorService = analogMonitorService;
            this.cameraDiscoveryService = cameraDiscoveryService;
            this.domeCameraSelectionProvider = domeCameraSelectionProvider;
            this.ptzModeStateProvider = ptzModeStateProvider;
            this.selectedAmgCameraIsDomeStateProvider = selectedAmgCameraIsDomeStateProvider;

            // Because of this subscription the command tracks entry-type changes even while it is
            // not being executed.
            keyboardNumericStateProvider.StateChanged += keyboardNumericStateProvider_StateChanged;
        }

        private void keyboardNumericStateProvider_StateChanged(object sender, EventArgs e)
        {
            // The sender is cast to the interface, so the event must come from an
            // IKeyboardNumericStateProvider; any other entry type leaves the stored numbers and
            // step untouched.
            if (((IKeyboardNumericStateProvider)sender).KeyboardNumericType == KeyboardNumericType.MonitorNumber_AmgCamera)
            {
                this.isInitialState = true;
                this.monitorNumber = 0;
                this.cameraNumber = 0;
            }
        }

        public override void Execute()
        {
            if (this.isInitialState)
            {
                // If nothing was entered, monitorNumber stays at the 0 set by the re-arm, so the
                // later lookup is for monitor 0.
                if (this.keyboardNumericStateProvider.Numeric != null)
                    this.monitorNumber = (int)this.keyboardNumericStateProvider.Numeric.Value;

                this.isInitialState = false;
                // Clearing the entry lets the operator type the camera number next; the return
                // ends this step without connecting anything.
                this.keyboardNumericStateProvider.ResetNumeric();
                return;
            }
            // isInitialState stays false after the first step, so each further Execute is a camera
            // step that reconnects the same monitor to the newly entered camera, until the entry
            // type is set again.
            if (this.keyboardNumericStateProvider.Numeric != null)
                this.cameraNumber = (int)this.keyboardNumericStateProvider.Numeric.Value;

            ICamera selectedCamera = this.cameraDiscoveryService.FindCamera(this.cameraNumber);
            IAnalogMonitor analogMonitor = this.analogMonitorService.FindAnalogMonitor(this.monitorNumber);

            // Connect is attempted only when both lookups succeed; if either fails or Connect
            // returns false, the PTZ mode and dome flag keep their previous values.
            if (selectedCamera != null && analogMonitor != null && this.analogMonitorService.Connect(analogMonitor, selectedCamera))
            {
                // The dome test uses device data built from the camera: a dome becomes the dome
                // selection and switches to preselection mode, and any other camera turns PTZ off.
                if (this.domeCameraSelectionProvider.IsDomeCamera(CameraDeviceData.FromCamera(selectedCamera)))
                {
                    this.domeCameraSelectionProvider.SetCamera(selectedCamera);

                    if (!Equals(this.ptzModeStateProvider.State, PtzModeState.PreselectionMode))
                    {
                        this.ptzModeStateProvider.SetState(PtzModeState.PreselectionMode);
                    }

                    this.selectedAmgCameraIsDomeStateProvider.SetState(true);
                }
                else
                {
                    if (!Equals(this.ptzModeStateProvider.State, PtzModeState.NotActive))
                    {
                        this.ptzModeStateProvider.SetState(PtzModeState.NotActive);
                    }

                    this.selectedAmgCameraIsDomeStateProvider.SetState(false);
                }
            }
        }
    }
}
