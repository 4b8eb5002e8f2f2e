// Stand-in for the DiBos SDK's DibosCameraPointer: names one dome camera of a DiBos station (its DiBos id, the
// station's address and login) and gives its dome camera object through the connection manager's stand-in
// (ConnectionMgr), as the SDK does over DCOM. Written from the callers in 201.
using interop.DomeCameraUnit;

namespace Ixdalin.Vms.Dvs.Dibos
{
    public class DibosCameraPointer
    {
        private readonly uint cameraId;
        private readonly string ipAddress;
        private readonly string userName;
        private readonly string password;

        public DibosCameraPointer(uint cameraId, string ipAddress, string userName, string password)
        {
            this.cameraId = cameraId;
            this.ipAddress = ipAddress;
            this.userName = userName;
            this.password = password;
        }

        /// <summary>The station's dome camera object; null when the station does not answer to this login.</summary>
        public ICamera Object
        {
            get
            {
                var manager = ConnectionMgr.GetInterface(typeof(IDomeCameraManager).GUID, ipAddress, userName, password) as IDomeCameraManager;
                return manager?.CreateDomeCamera(cameraId, 0);
            }
        }
    }
}
