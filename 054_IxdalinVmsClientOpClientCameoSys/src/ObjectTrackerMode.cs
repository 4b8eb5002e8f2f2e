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
        User,

        /// <summary>The renderer's name of <see cref="Off"/> (084).</summary>
        Disabled = Off,

        /// <summary>The renderer's name of <see cref="Auto"/> (084).</summary>
        Preview = Auto,

        /// <summary>The renderer's name of <see cref="User"/> (084).</summary>
        Track = User
    }
}
