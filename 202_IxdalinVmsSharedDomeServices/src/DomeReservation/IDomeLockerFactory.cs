using Ixdalin.Vms.Core;

namespace Ixdalin.Vms.Shared.Dome.Services.DomeReservation;

/// <summary>
/// Makes the dome locker of one user (a keyboard's login) at the dome reservation server of an address, and releases it.
/// </summary>
public interface IDomeLockerFactory
{
    IDomeLocker CreateDomeLocker(string serverAddress, ICredentialProvider credentials, IConnectionCloser connectionCloser);

    void ReleaseDomeLocker(IDomeLocker domeLocker);
}
