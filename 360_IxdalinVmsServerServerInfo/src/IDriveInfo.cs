using System.Collections.Generic;

namespace Ixdalin.Vms.Server.ServerInfo
{
    /// <summary>
    /// The drives of a server as the configuration client asks for them (remoted by an NVR, or the central server's
    /// own).
    /// </summary>
    public interface IDriveInfo
    {
        IEnumerable<RemotableDriveInfo> GetNonSystemDrives();

        UncPathInfo GetInfoForUNCPath(string uncPath);

        RemotableDriveInfo GetDriveInfo(string drivePath);
    }
}
