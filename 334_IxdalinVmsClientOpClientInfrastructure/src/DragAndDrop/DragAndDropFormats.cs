using System;
using System.Collections.Generic;
using Ixdalin.Utilities;

namespace Ixdalin.Vms.Client.OpClient.DragAndDrop.DragAndDropFormats
{
    /// <summary>What is dragged when the operator drags one device (from the tree, a map...): its id and its server's.</summary>
    [Serializable]
    public class DeviceDragAndDropFormat
    {
        public DeviceDragAndDropFormat(Guid deviceId, Guid serverId)
        {
            DeviceId = deviceId;
            ServerId = serverId;
        }

        public Guid DeviceId { get; private set; }

        public Guid ServerId { get; private set; }
    }

    /// <summary>What is dragged when the operator drags several devices (a folder): their ids with their servers'.</summary>
    [Serializable]
    public class MultiDeviceDragAndDropFormat
    {
        public MultiDeviceDragAndDropFormat(IEnumerable<InstanceId> deviceIds)
        {
            DeviceIds = new List<InstanceId>(deviceIds);
        }

        public IList<InstanceId> DeviceIds { get; private set; }
    }
}
