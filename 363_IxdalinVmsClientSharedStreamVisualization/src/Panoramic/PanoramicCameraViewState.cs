namespace Ixdalin.Vms.Client.Shared.StreamVisualization.Panoramic
{
    using System;
    using Ixdalin.Cctv.DeviceApi;

    /// <summary>
    /// The view a pane keeps of a panoramic camera's picture (stored with the pane's layout, so serializable); a
    /// pane copies it before its stream is reconnected and puts the copy back afterwards.
    /// </summary>
    [Serializable]
    public class PanoramicCameraViewState : IDewarperState
    {
        public PanoramicCameraViewState()
        {
        }

        public PanoramicCameraViewState(PanoramicCameraViewMode viewMode, float panAngle, float tiltAngle, float angleOfView)
        {
            ViewMode = viewMode;
            PanAngle = panAngle;
            TiltAngle = tiltAngle;
            AngleOfView = angleOfView;
        }

        public PanoramicCameraViewMode ViewMode { get; set; }

        public float PanAngle { get; set; }

        public float TiltAngle { get; set; }

        public float AngleOfView { get; set; }

        public PanoramicCameraViewState Clone()
        {
            return (PanoramicCameraViewState)this.MemberwiseClone();
        }
    }
}
