using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Cctv.DeviceApi;
using ObjectRepository;
using ObjectRepository.Packages.Allegiant;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.SharedResourcesBroker.ResourceManagement;

/// <summary>
/// The server's trunklines: the Allegiant matrix outputs used as trunks, each feeding an encoder camera. An Allegiant
/// camera needs a trunkline to be shown through a decoder; acquiring one reserves a free trunk for the camera (the
/// camera keeps the trunk it holds) and gives the trunk's encoder camera, releasing frees it again. Nothing here
/// takes a trunk from its holder, so ForcedUnlock is not raised by this service.
/// </summary>
public class ServerTrunklineService : IServerTrunklineService
{
    private readonly ObjectBroker broker;
    private readonly Dictionary<Guid, Guid> trunkOfCamera = new Dictionary<Guid, Guid>();

    public ServerTrunklineService(ObjectBroker broker)
    {
        this.broker = broker;
    }

    public event EventHandler<TrunklineForcedUnlockEventArgs> ForcedUnlock;

    public bool RequiresTrunkline(ICamera camera) => camera is AllegiantCameraDataObject;

    public ICamera AcquireTrunklineCamera(Guid allegiantCameraId, int allegiantCameraLogicalNumber)
    {
        lock (trunkOfCamera)
        {
            List<AllegiantMonitorDataObject> trunks = broker[typeof(AllegiantMonitorDataObject)].Cast<AllegiantMonitorDataObject>()
                .Where(output => output.AllegiantOutputUsage == Usage.Trunk && output.AssignedEncoderCamera != null).ToList();
            AllegiantMonitorDataObject trunk = trunkOfCamera.TryGetValue(allegiantCameraId, out Guid held)
                ? trunks.FirstOrDefault(output => output.DataObjectId == held)
                : trunks.FirstOrDefault(output => !trunkOfCamera.ContainsValue(output.DataObjectId));
            if (trunk == null)
            {
                return null;
            }

            trunkOfCamera[allegiantCameraId] = trunk.DataObjectId;
            return trunk.AssignedEncoderCamera;
        }
    }

    public bool ReleaseTrunkline(Guid allegiantCameraId)
    {
        lock (trunkOfCamera)
        {
            return trunkOfCamera.Remove(allegiantCameraId);
        }
    }
}
