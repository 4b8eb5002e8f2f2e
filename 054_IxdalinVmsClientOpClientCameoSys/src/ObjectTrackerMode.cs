using System;

namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video
{
    /// <summary>
    /// Defines the off, user or auto mode
    /// </summary>
    public enum ObjectTrackerMode
    {
        /// <summary>
        /// Object tracker is off
        /// </summary>
        Off,

        /// <summary>
        /// Automatic mode
        /// </summary>
        Auto,

        /// <summary>
        /// User has to select objects
        /// </summary>
        User
    }
}
