using System;
using System.Net;

namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// Gives the permission (user) group of the user logged on to this client.
    /// </summary>
    public interface IPermissionGroupProvider
    {
        Guid GetPermissionGroupIdForLoggedOnUser();
    }

    /// <summary>
    /// Gives the credentials with which a user group reaches a VRM recorder.
    /// </summary>
    public interface IVrmNetworkCredentialProvider
    {
        NetworkCredential GetVrmNetworkCredentialForUserGroup(IRecorder recorder, Guid userGroupId);
    }
}
