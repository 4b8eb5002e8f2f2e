using interop.DomeCameraUnit;

namespace Ixdalin.Vms.Shared.Dome.DiBosDome.DomeAction
{
    /// <summary>
    /// Stores pan, tilt and zoom speeds. Execute sends pan and tilt through the same ICamera.Move
    /// call that MoveDomeAction uses, then the zoom speed through ICamera.Zoom.
    /// </summary>
    internal class PanTiltZoomDomeAction : DiBosDomeAction
    {
        private readonly int panSpeed;
        private readonly int tiltSpeed;
        private readonly int zoomSpeed;

        public PanTiltZoomDomeAction(ICamera diBosDomeCamera, int panSpeed, int tiltSpeed, int zoomSpeed) :
            base(diBosDomeCamera)
        {
            this.panSpeed = panSpeed;
            this.tiltSpeed = tiltSpeed;
            this.zoomSpeed = zoomSpeed;
        }

        public override void Execute()
        {
            this.diBosDomeCamera.Move(this.panSpeed, this.tiltSpeed);
            this.diBosDomeCamera.Zoom(this.zoomSpeed);
        }
    }
}
