/*
 * Holds the camera currently chosen for dome control. It is either taken from a cameo, which is
 * remembered, or set directly, which clears the cameo. It also tells whether a cameo or a camera's
 * device data stands for a dome camera.
 */
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.DeviceApi.DeviceData;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;

namespace Ixdalin.Vms.Client.OpClient.DczKeyboard.Imp.StateProvider
{
    /// <summary>The dome camera the keyboard's joystick drives: the one in a cameo or on an analog monitor.</summary>
    public class DomeCameraSelectionProvider
    {
        public ICamera Camera { get; private set; }

        public ICameo Cameo { get; private set; }

        public bool IsDomeCamera(ICameo cameo)
        {
            // A null cameo, a null displayable or a displayable without a camera all give false.
            ICamera camera = cameo?.Displayable?.Extract<ICamera>();
            return camera != null && camera.IsDomeEnabled;
        }

        public bool IsDomeCamera(ICameraDeviceData camera)
        {
            return camera != null && camera.IsDome;
        }

        public void SetCamera(ICameo cameo)
        {
            Cameo = cameo;
            // Unlike IsDomeCamera, this dereferences the cameo and its displayable without null
            // checks, and it does not test for a dome.
            Camera = cameo.Displayable.Extract<ICamera>();
        }

        public void SetCamera(ICamera camera)
        {
            Cameo = null;
            Camera = camera;
        }
    }
}
