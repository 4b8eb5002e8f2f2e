using System;
using Ixdalin.Utilities;

namespace Ixdalin.Vms.Shared.Dome.Services;

/// <summary>
/// Locks PTZ domes for exclusive steering. Lock and unlock run asynchronously; the outcome of each
/// lock request comes with <see cref="LockDomeResultAvailable"/>, a lost connection to the lock
/// provider with <see cref="LockerNotAvailable"/>.
/// </summary>
public interface IDomeLocker
{
    event EventHandler<PtzLockResultAvailableEventArgs> LockDomeResultAvailable;

    event EventHandler LockerNotAvailable;

    void LockDomeAsynchronously(InstanceId resourceId);

    void UnLockDomeAsynchronously(InstanceId resourceId);

    bool IsDomeLockerAvailable(InstanceId resourceId);
}
