/*
 * Writes operator actions as text entries into server logbooks. Each per-server method turns its
 * action into the localized name of an event plus a subject, and sends the result through the
 * device control service's WriteToLogbook. The multisite writer forwards each action to the
 * per-server writer of the server its item or id names. An unknown server makes it throw.
 */
using System;
using System.Resources;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Shared.Communication.Client;
using Ixdalin.Vms.Shared.LogbookWriter;
using Ixdalin.Vms.Shared.WebServices.Contracts.DeviceControl;

namespace Ixdalin.Vms.Frontend.OpClient.Wcf
{
    /// <summary>
    /// Writes the operator's actions into the logbook of one server, through its device control service: each entry
    /// is the name of the user action's event (the server's event names) and what it concerns.
    /// </summary>
    public sealed class LogbookWriterClient : SingleSiteClient<IDeviceControlService, ILogbookWriter>, ILogbookWriter
    {
        /// <summary>
        /// Looks up event names from the core resources, found through the assembly that defines
        /// IUserActions. The lookup uses the current UI culture.
        /// </summary>
        private static readonly ResourceManager EventNames = new ResourceManager("Ixdalin.Vms.Core.Resources.Resources", typeof(IUserActions).Assembly);

        public LogbookWriterClient(ICentralServerProxyInfo parent, IClient<IDeviceControlService> communicationClient)
            : base(parent, communicationClient)
        {
        }

        /// <summary>
        /// A camera without a display name is logged by its id.
        /// </summary>
        public void PtzAction(CameraItem camera, string securityContext) => Write("IdPtzActionEvent", camera.DisplayName ?? camera.Id.ToString());
        public void RelayOpen(RelayItem relay) => Write("IdRelayOpenEvent", relay.Id.ToString());
        public void RelayClose(RelayItem relay) => Write("IdRelayCloseEvent", relay.Id.ToString());
        public void Logon(Guid serverId, string computerName) => Write("IdAuthClientOpLogon", computerName);
        public void CallupCamera(CameraItem camera) => Write("IdCallUpCameraEvent", camera.DisplayName ?? camera.Id.ToString());
        public void CloseCamera(CameraItem camera) => Write("IdCloseCameraEvent", camera.DisplayName ?? camera.Id.ToString());
        public void ExecuteScript(Guid serverId, Guid scriptletId, string scriptName) => Write("IdStartCommandScriptEvent", scriptName);
        /// <summary>
        /// The subject always contains at least the joining space, so the entry always has the
        /// "name: subject" form, even when the text is empty.
        /// </summary>
        public void SetReferenceImage(CameraItem camera, string text) => Write("IdSetReferenceImageEvent", (camera.DisplayName ?? camera.Id.ToString()) + " " + text);

        private void Write(string eventName, string subject)
        {
            // With a subject, for example a relay id, the entry reads as the event name, a colon,
            // a space and the subject. With a null or empty subject, only the event name is
            // written.
            string message = string.IsNullOrEmpty(subject) ? EventNames.GetString(eventName) : EventNames.GetString(eventName) + ": " + subject;
            Client.Session.CallOperation(service => service.WriteToLogbook(message, null));
        }
    }

    /// <summary>
    /// The logbook writer of all servers (a multisite client of the central server manager): each entry goes to the
    /// logbook of the server its camera, relay or script belongs to.
    /// </summary>
    public sealed class MultisiteLogbookWriter : MultisiteClientBase<ILogbookWriter, ILogbookWriter>, ILogbookWriter
    {
        /// <summary>
        /// Each method picks the writer by the server id of the camera or relay, or by the server
        /// id it is given, and passes the call on unchanged.
        /// </summary>
        public void PtzAction(CameraItem camera, string securityContext) => Server(camera.ServerId).PtzAction(camera, securityContext);
        public void RelayOpen(RelayItem relay) => Server(relay.ServerId).RelayOpen(relay);
        public void RelayClose(RelayItem relay) => Server(relay.ServerId).RelayClose(relay);
        public void Logon(Guid serverId, string computerName) => Server(serverId).Logon(serverId, computerName);
        public void CallupCamera(CameraItem camera) => Server(camera.ServerId).CallupCamera(camera);
        public void CloseCamera(CameraItem camera) => Server(camera.ServerId).CloseCamera(camera);
        public void ExecuteScript(Guid serverId, Guid scriptletId, string scriptName) => Server(serverId).ExecuteScript(serverId, scriptletId, scriptName);
        public void SetReferenceImage(CameraItem camera, string text) => Server(camera.ServerId).SetReferenceImage(camera, text);

        /// <summary>
        /// An unknown server id throws instead of silently dropping the logbook entry.
        /// </summary>
        private ILogbookWriter Server(Guid serverId) =>
            Clients.TryGetValue(serverId, out ILogbookWriter client) ? client : throw new InvalidOperationException("No logbook writer for server " + serverId);
    }
}
