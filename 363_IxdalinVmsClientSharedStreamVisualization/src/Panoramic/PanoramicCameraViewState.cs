namespace Ixdalin.Vms.Client.Shared.StreamVisualization.Panoramic
{
    using System;

    /// <summary>
    /// The view a pane keeps of a panoramic camera's picture (stored with the pane's layout, so serializable); a
    /// pane copies it before its stream is reconnected and puts the copy back afterwards.
    /// </summary>
    [Serializable]
    public class PanoramicCameraViewState
    {
        public PanoramicCameraViewState Clone()
        {
            return (PanoramicCameraViewState)this.MemberwiseClone();
        }
    }
}
