using System;

namespace Ixdalin.Vms.Frontend.OpClient.Communication
{
    /// <summary>
    ///     Allows the configuration of the current permission status of the Operator Client.
    /// </summary>
    public interface IOperatorClientPermissions
    {
        /// <summary>
        ///     Returns whether Power Viewer Mode for the current user is enabled.
        /// </summary>
        /// <returns>
        ///     Whether Power Viewer Mode is enabled.
        /// </returns>
        bool IsPowerViewerMode();

        /// <summary>
        ///     Returns whether use of the resources is in general allowed.
        /// </summary>
        /// <param name="deviceId">
        ///     The identification of the resource in question.
        /// </param>
        /// <param name="serverId">
        ///     The server where the device resides.
        /// </param>
        /// <returns>
        ///     Whether use of the resources is in general allowed.
        /// </returns>
        bool IsAllowed(Guid deviceId, Guid serverId);
    }
}
