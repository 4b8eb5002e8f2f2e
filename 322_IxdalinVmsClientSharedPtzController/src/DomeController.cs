using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.DeviceApi.DeviceData;
using Ixdalin.Vms.Shared.Infrastructure.Timers;
using Ixdalin.Vms.Shared.Keyboard;

namespace Ixdalin.Vms.Client.Shared.PtzController
{
    /// <summary>
    /// The keyboard's PTZ control of one dome camera: focus and iris go to the dome's PTZ handler through the
    /// dispatcher, with this controller as the requester.
    /// </summary>
    public class DomeController : IPtzController
    {
        private readonly ICameraDeviceData camera;
        private readonly PTZHandlerDispatcher dispatcher;

        public DomeController(ICamera camera, IKeyboard keyboard, PTZHandlerDispatcher dispatcher, ITimerFactory timerFactory)
        {
            this.camera = CameraDeviceData.FromCamera(camera);
            this.dispatcher = dispatcher;
        }

        public void Focus(int focus)
        {
            dispatcher.Handler.FocusAsynchronously(camera, focus, this);
        }

        public void Iris(int iris)
        {
            dispatcher.Handler.IrisAsynchronously(camera, iris, this);
        }
    }
}
