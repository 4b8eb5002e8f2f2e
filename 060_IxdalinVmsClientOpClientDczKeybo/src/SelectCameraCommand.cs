/*
 * Puts the camera whose number was typed on the keyboard into the cameo that is currently
 * selected. The number comes from the base class, already offset by the default server in
 * multisite mode. It is resolved with the multisite lookup in multisite mode and with the plain
 * lookup otherwise. If the new content is a dome camera, it becomes the dome selection and PTZ
 * switches to camera mode.
 */
using System;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.OpClient.DczKeyboard.Imp.StateProvider;
using Ixdalin.Vms.Client.OpClient.DczKeyboard.States;
using Ixdalin.Vms.Client.OpClient.DczKeyboard.StateProvider;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Shared.Infrastructure.Services;

namespace Ixdalin.Vms.Client.OpClient.DczKeyboard.Imp.Command
{
    public class SelectCameraCommand : SelectCameoContentCommand
    {
        private readonly ICameraDiscoveryService cameraDiscoveryService;
        private readonly DomeCameraSelectionProvider domeCameraSelectionProvider;
        private readonly PtzModeStateProvider ptzModeStateProvider;
        private readonly ICameoDisplayableProxyFactory cameoDisplayableProxyFactory;

        public SelectCameraCommand(IMultisiteStatusProvider multisiteStatusProvider, 
            ICameraDiscoveryService cameraDiscoveryService, 
            IKeyboardNumericStateProvider keyboardNumericStateProvider,
            ServerSelectionService serverSelectionService, 
            DomeCameraSelectionProvider domeCameraSelectionProvider, 
            PtzModeStateProvider ptzModeStateProvider,
            ICameoDisplayableProxyFactory cameoDisplayableProxyFactory)
            : base(multisiteStatusProvider, keyboardNumericStateProvider, serverSelectionService)
        {
            if (cameraDiscoveryService == null)
                throw new ArgumentNullException(nameof(cameraDiscoveryService));
            if (domeCameraSelectionProvider == null)
                throw new ArgumentNullException(nameof(domeCameraSelectionProvider));
            if (ptzModeStateProvider == null)
                throw new ArgumentNullException(nameof(ptzModeStateProvider));
         
            this.cameraDiscoveryService = cameraDiscoveryService;
            this.domeCameraSelectionProvider = domeCameraSelectionProvider;
            this.ptzModeStateProvider = ptzModeStateProvider;
            this.cameoDisplayableProxyFactory = cameoDisplayableProxyFactory;
        }

        public override void Execute()
        {
            int? number = this.GetKeyboardNumeric();

            if (number != null)
            {
                // In multisite mode the number is a logical number such as 30042, so it goes
                // through the multisite lookup instead of FindCamera.
                ICamera camera = this.isMultisite ? 
                    this.cameraDiscoveryService.FindCameraByMultisSiteLogicalNumber(number.Value) : 
                    this.cameraDiscoveryService.FindCamera(number.Value);

                // Read from the static CameoService when the command runs, so the target is
                // whichever cameo is selected at the moment the key is pressed.
                ICameo selectedCameo = CameoService.SelectedCameo;

                // If the camera is unknown or no cameo is selected, nothing is changed, including
                // the PTZ mode.
                if ((camera != null) && (selectedCameo != null))
                {
                    selectedCameo.Displayable = cameoDisplayableProxyFactory.CreateCameoDisplayable(camera);

                    // The dome test runs on the cameo after its displayable has been replaced, so
                    // it reflects the camera just assigned.
                    if (this.domeCameraSelectionProvider.IsDomeCamera(selectedCameo))
                    {
                        this.domeCameraSelectionProvider.SetCamera(selectedCameo);

                        // Set without first comparing to the current state; only dome cameras
                        // change the mode, and other cameras leave it as it was.
                        this.ptzModeStateProvider.SetState(PtzModeState.CameraMode);
                    }
                }
            }
        }
    }
}
