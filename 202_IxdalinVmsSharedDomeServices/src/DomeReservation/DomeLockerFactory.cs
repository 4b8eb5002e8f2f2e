using System;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Shared.Communication.WcfClient;
using Ixdalin.Vms.Shared.WebServices.Contracts.SharedResourcesBroker;

namespace Ixdalin.Vms.Shared.Dome.Services.DomeReservation;

/// <summary>
/// Makes a user's dome locker at the dome reservation broker of a server (its "DomeReservationBroker" endpoint, with the
/// user's credentials); releasing it closes its connection.
/// </summary>
public class DomeLockerFactory : IDomeLockerFactory
{
    public IDomeLocker CreateDomeLocker(string serverAddress, ICredentialProvider credentials, IConnectionCloser connectionCloser)
    {
        return new DomeResourceManager(WcfClientFactory.CreateAuthenticatedWcfClient<IDomeReservationBroker>(credentials, "DomeReservationBroker", serverAddress));
    }

    public void ReleaseDomeLocker(IDomeLocker domeLocker)
    {
        ((IDisposable)domeLocker).Dispose();
    }
}
