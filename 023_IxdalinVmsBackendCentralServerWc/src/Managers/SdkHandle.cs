namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DeviceControlService.Controllers.Managers
{
    using System;

    /// <summary>
    /// A handle to an object of the server (a device or a provider): its id and the id of the
    /// server it belongs to. A handle with an empty id stands for no object.
    /// </summary>
    [Serializable]
    public class SdkHandle
    {
        internal SdkHandle(Guid objectId, Guid serverId)
        {
            ObjectId = objectId;
            ServerId = serverId;
        }

        public Guid ObjectId { get; private set; }

        public Guid ServerId { get; private set; }

        public bool IsNull
        {
            get { return ObjectId == Guid.Empty; }
        }
    }
}
