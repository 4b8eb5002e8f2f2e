/*
 * Represents one relay (alarm output) on a DiBos server, reached through that server's relay web
 * service. Initialize takes the relay's DiBos id and builds the WsSettings for the "/RelayService"
 * endpoint from the server's binding, URI and credentials. Open and Close send switch commands
 * through RelayProxy. Update, called by the server with status records, refreshes the id and
 * raises RelayStateChanged.
 */
using System;
using System.Collections.Generic;

using log4net;

using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces;
using Ixdalin.Vms.Core;

using System.ServiceModel;

using Ixdalin.VideoSDKs.DVR.DVRService.DataContracts;

namespace Ixdalin.Vms.Server.WebServices
{
    /// <summary>
    /// Class representing a DiBos relay over web services.
    /// </summary>
    internal class DibosWsRelay : IDibosWsDevice, IDibosRelay
    {
        protected static readonly log4net.ILog Logger = LogManager.GetLogger(typeof(DibosWsRelay));

        private Guid dibosGuid;
        /// <summary>
        /// Replaced as a whole in Initialize and read by Open and Close. It is volatile so a
        /// command running on another thread sees the latest settings.
        /// </summary>
        private volatile WsSettings wsSettings;
        private string name;

        internal WsSettings WsSettings
        {
            get { return wsSettings; }
            set { wsSettings = value; }
        }

        #region IDibosDevice
        public void Initialize(
            Guid deviceId,
            string relayName,
            IDeviceAdapter adapter,
            IDictionary<string, object> args)
        {
            name = relayName;
            // The indexer throws if "DibosGuid" or "DibosServer" is missing from args.
            dibosGuid = (Guid)args["DibosGuid"];

            DibosWsServer dibosServer = (DibosWsServer) args["DibosServer"];
            // The server's Binding comes from its proxy. It is null if the proxy could not be
            // created.
            WsSettings = new WsSettings(dibosServer.Binding, new EndpointAddress(dibosServer.Uri + "/RelayService"), dibosServer.UserCredentials);
        }

        public void Stop()
        {
        }

        public void Shutdown()
        {
        }

        #endregion

        #region IDibosRelay
        public event Action<IDibosRelay, RelayState> RelayStateChanged;

        public void Close()
        {
            // Closing the relay is done by switching it on, and opening it (below) by switching it
            // off.
            RelayProxy.SwitchOn(WsSettings, dibosGuid);
        }

        public void Open()
        {
            RelayProxy.SwitchOff(WsSettings, dibosGuid);
        }

        public void SetError()
        {
            RelayStateChanged.Raise(this, RelayState.Error);
        }

        public void Update(SubDeviceInfo subDeviceInfo)
        {
            if (subDeviceInfo == null)
            {
                return;
            }

            // Set before the type check, so later Open and Close calls target the id from the most
            // recent record, even one with the wrong type.
            dibosGuid = subDeviceInfo.Id;

            if (subDeviceInfo.DeviceType == SubDeviceType.AlarmOutput)
            {
                RelayStateChanged.Raise(this, Converter.Convert(((RelayInfo) subDeviceInfo).Status));
            }
            else
            {
                Logger.Error(name + ": wrong device type");
            }
        }

        #endregion
    }
}
