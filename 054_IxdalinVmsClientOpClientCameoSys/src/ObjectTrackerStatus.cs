namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video
{
    /// <summary>
    /// Defines the status of the object tracker
    /// </summary>
    public enum ObjectTrackerStatus
    {
        /// <summary>
        /// Object tracker is off
        /// </summary>
        Off,

        /// <summary>
        /// Object tracker is idle
        /// </summary>
        Idle,

        /// <summary>
        /// Object tracker is seeking an object
        /// </summary>
        Seeking,

        /// <summary>
        /// Object tracker is active
        /// </summary>
        Active,

        /// <summary>
        /// Object tracker is passive
        /// </summary>
        Passive
    }
}
