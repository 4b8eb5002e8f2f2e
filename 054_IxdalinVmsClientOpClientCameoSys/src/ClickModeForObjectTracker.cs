namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video
{
    /// <summary>
    /// Defines the object tracker mode
    /// </summary>
    public enum ClickModeForObjectTracker
    {
        /// <summary>
        /// No click mode defined
        /// </summary>
        None,

        /// <summary>
        /// User selects an area to move the camera to (pen PTZ)
        /// </summary>
        PTZ,

        /// <summary>
        /// User selects an object to be tracked
        /// </summary>
        ObjectTracker,

        /// <summary>The renderer's name of <see cref="PTZ"/> (084).</summary>
        Pan = PTZ,

        /// <summary>The renderer's name of <see cref="ObjectTracker"/> (084).</summary>
        RubberBandZoom = ObjectTracker
    }
}
