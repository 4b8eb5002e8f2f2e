/*
 * Answers IDomeLocker calls without any lock service. Lock and unlock requests at once raise
 * LockDomeResultAvailable on the calling thread, with true for lock and false for unlock.
 * Availability is always true, and LockerNotAvailable drops its subscribers, so it never fires.
 */
using Ixdalin.Utilities;
using Ixdalin.Vms.Shared.Dome.Services;
using System;

namespace Ixdalin.Vms.Config
{
    internal class DomeLockerStub : IDomeLocker

    {
        public void LockDomeAsynchronously(InstanceId resourceId)
        {
            this.LockDomeResultAvailable?.Invoke(this, new PtzLockResultAvailableEventArgs(resourceId, true));
        }

        public event EventHandler<PtzLockResultAvailableEventArgs> LockDomeResultAvailable;
        event EventHandler IDomeLocker.LockerNotAvailable
        {
            add
            {

            }
            remove
            {

            }
        }

        public void UnLockDomeAsynchronously(InstanceId resourceId)
        {
            this.LockDomeResultAvailable?.Invoke(this, new PtzLockResultAvailableEventArgs(resourceId, false));
        }

        public bool IsDomeLockerAvailable(InstanceId resourceId)
        {
            return true;
        }
    }
}
