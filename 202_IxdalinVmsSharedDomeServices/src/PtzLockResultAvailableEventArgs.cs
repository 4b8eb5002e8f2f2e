using System;
using Ixdalin.Utilities;

namespace Ixdalin.Vms.Shared.Dome.Services;

/// <summary>
/// Outcome of a dome lock request. When the dome is not locked, IsRevoked tells whether a lock
/// the caller held was taken over; Message and OwnerName then name the user who holds the dome.
/// </summary>
public class PtzLockResultAvailableEventArgs : EventArgs
{
    public PtzLockResultAvailableEventArgs(InstanceId resourceId, bool isLocked)
        : this(resourceId, isLocked, false, string.Empty, string.Empty)
    {
    }

    public PtzLockResultAvailableEventArgs(InstanceId resourceId, bool isLocked, bool isRevoked, string message, string ownerName)
    {
        ResourceId = resourceId;
        IsLocked = isLocked;
        IsRevoked = isRevoked;
        Message = message;
        OwnerName = ownerName;
    }

    public InstanceId ResourceId { get; }

    public bool IsLocked { get; }

    public bool IsRevoked { get; }

    public string Message { get; }

    public string OwnerName { get; }
}
