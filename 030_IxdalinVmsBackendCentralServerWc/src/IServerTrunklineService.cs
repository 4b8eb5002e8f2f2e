using System;

using Ixdalin.Cctv.DeviceApi;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.SharedResourcesBroker.ResourceManagement;

/// <summary>
/// Manages reservations for trunkline usage.
/// </summary>
public interface IServerTrunklineService
{
    /// <summary>
    /// Called when a trunkline was unlocked forcibly.
    /// </summary>
    event EventHandler<TrunklineForcedUnlockEventArgs> ForcedUnlock;

    /// <summary>
    /// Checks if the given camera requires a trunkline.
    /// </summary>
    /// <param name="camera">The camera to be checked.</param>
    /// <returns>True if the camera requires a trunkline, false otherwise.</returns>
    bool RequiresTrunkline(ICamera camera);

    /// <summary>
    /// Acquires the trunkline system camera for streaming a given camera who requires a trunkline.
    /// </summary>
    /// <exception cref="ResourceLockedException">If the trunkline could not be acquired.</exception>
    ICamera AcquireTrunklineCamera(Guid allegiantCameraId, int allegiantCameraLogicalNumber);

    /// <summary>
    /// Releases the trunkline system camera when used by a given camera.
    /// </summary>
    bool ReleaseTrunkline(Guid allegiantCameraId);
}
