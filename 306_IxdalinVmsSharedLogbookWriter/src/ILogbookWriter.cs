using System;

namespace Ixdalin.Vms.Shared.LogbookWriter
{
    /// <summary>Writes the operators' actions on devices into the logbook.</summary>
    public interface ILogbookWriter
    {
        /// <summary>A PTZ action on the camera, done in the given security context.</summary>
        void PtzAction(CameraItem camera, string securityContext);

        /// <summary>
        /// An operator opened (switched off) a relay.
        /// </summary>
        void RelayOpen(RelayItem relay);

        /// <summary>
        /// An operator closed (switched on) a relay.
        /// </summary>
        void RelayClose(RelayItem relay);
        /// <summary>The operator logged on at the server from the given computer.</summary>
        void Logon(Guid serverId, string computerName);

        /// <summary>A camera was called up (shown in a visible pane).</summary>
        void CallupCamera(CameraItem camera);

        /// <summary>A camera that was shown was closed (replaced or hidden).</summary>
        void CloseCamera(CameraItem camera);

        /// <summary>The operator ran the scriptlet (its server, its id, its method "Class.Function").</summary>
        void ExecuteScript(Guid serverId, Guid scriptletId, string scriptName);

        /// <summary>The operator changed the camera's reference image (the text says how).</summary>
        void SetReferenceImage(CameraItem camera, string text);
    }

    /// <summary>A camera as the logbook names it: its server and its id.</summary>
    [Serializable]
    public class CameraItem
    {
        public CameraItem(Guid serverId, Guid id)
        {
            ServerId = serverId;
            Id = id;
        }

        public CameraItem(Guid serverId, Guid id, string displayName)
            : this(serverId, id)
        {
            DisplayName = displayName;
        }

        public Guid ServerId { get; private set; }
        public Guid Id { get; private set; }
        public string DisplayName { get; private set; }
    }

    [Serializable]
    public class RelayItem
    {
        public RelayItem(Guid serverId, Guid id)
        {
            ServerId = serverId;
            Id = id;
        }

        public Guid ServerId { get; private set; }
        public Guid Id { get; private set; }
    }
}
