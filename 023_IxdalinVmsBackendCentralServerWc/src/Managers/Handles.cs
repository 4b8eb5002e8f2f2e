/*
 * Defines a hierarchy of serializable handle types that add no state of their own and pass an
 * object id and a server id to SdkHandle. Camera, Input and Schedule derive from Device,
 * DomeCamera from Camera and VirtualInput from Input.
 */
namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DeviceControlService.Controllers.Managers
{
    using System;

    /// <summary>
    /// SerializableAttribute is not inherited, so each subclass carries it itself.
    /// </summary>
    [Serializable]
    public class Camera : Device
    {
        /// <summary>
        /// The internal constructor means only code in this assembly can create handles.
        /// </summary>
        internal Camera(Guid objectId, Guid serverId) : base(objectId, serverId)
        {
        }
    }

    [Serializable]
    public class DomeCamera: Camera
    {
        internal DomeCamera(Guid objectId, Guid serverId) : base(objectId, serverId)
        {
        }
    }

    [Serializable]
    public class Device : SdkHandle
    {
        internal Device(Guid objectId, Guid serverId) : base(objectId, serverId)
        {
        }
    }

    [Serializable]
    public class Input : Device
    {
        internal Input(Guid objectId, Guid serverId) : base(objectId, serverId)
        {
        }
    }

    [Serializable]
    public class Schedule : Device
    {
        internal Schedule(Guid objectId, Guid serverId) : base(objectId, serverId)
        {
        }
    }

    /// <summary>
    /// Providers derive from SdkHandle directly, so a parameter typed as Device rejects them.
    /// </summary>
    [Serializable]
    public class MailProvider : SdkHandle
    {
        internal MailProvider(Guid objectId, Guid serverId) : base(objectId, serverId)
        {
        }
    }

    [Serializable]
    public class SmsProvider : SdkHandle
    {
        internal SmsProvider(Guid id, Guid serverId) : base(id, serverId)
        {
        }
    }

    [Serializable]
    public class VirtualInput : Input
    {
        internal VirtualInput(Guid objectId, Guid serverId) : base(objectId, serverId)
        {
        }
    }
}
