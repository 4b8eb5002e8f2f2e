/*
 * Answers drive queries without touching any machine: it reports no non-system drives, zero
 * figures for every UNC path, and a drive record built only from the given path.
 */
using System.Collections.Generic;
using Ixdalin.Vms.Server.ServerInfo;

namespace Ixdalin.Vms.Config {
    internal class OfflineDriveInfo : IDriveInfo {
        public IEnumerable<RemotableDriveInfo> GetNonSystemDrives() {
            return new List<RemotableDriveInfo>();
        }

        public UncPathInfo GetInfoForUNCPath(string uncPath) {
            return new UncPathInfo(0, 0);
        }

        public RemotableDriveInfo GetDriveInfo(string drivePath) {
            return new RemotableDriveInfo(drivePath);
        }
    }
}
