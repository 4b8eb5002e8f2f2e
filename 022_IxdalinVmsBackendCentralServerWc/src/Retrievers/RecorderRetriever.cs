/*
 * Turns each kind of recorder data object in the broker into a recorder entity for the cache:
 * operating, secondary and failover VRMs, DVRs, DiBos servers, NVRs and Vidos NVRs.
 * RetrieveRecords runs one typed retrieval per kind and concatenates the results in a fixed order.
 * VRM entries get credentialed connection URIs plus a translated remote URI, while the other kinds
 * become simpler Recorder objects. The failoverVrmParents map is shared state: operating VRM
 * creation records which VRM owns each failover VRM, failover creation reads it to set ParentId,
 * and Invalidate clears it.
 */
using System;
using System.Collections.Generic;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.Net;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Dibos;
using ObjectRepository.Packages.Dvr;
using ObjectRepository.Packages.Network;
using ObjectRepository.Packages.Nvr;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService.Cache.Retrievers
{
    internal sealed class RecorderRetriever : EntityRetriever
    {
        private readonly IDeviceTypeDataTranslator deviceTypeDataTranslator;
        private readonly Func<INetworkAddressTranslator> getNetworkAddressTranslator;
        /// <summary>
        /// Maps a failover VRM id to the id of the first operating VRM that named it; a later VRM
        /// with the same failover does not replace the entry.
        /// </summary>
        private readonly Dictionary<Guid, Guid> failoverVrmParents = new Dictionary<Guid, Guid>();

        private const int RcppDefaultPort = 1756; // default VRM port
        private const int WcfDefaultPort = 808;
        private const string ConnectionUriPattern = "{0}://{1}:{2}@{3}:{4}";
        private const string DummyProtocol = "dummy";
        private const string NetTcpProtocol = "net.tcp";

        public RecorderRetriever(IDeviceTypeDataTranslator deviceTypeDataTranslator, Func<INetworkAddressTranslator> getNetworkAddressTranslator, IObjectBroker broker)
            : base(broker)
        {
            this.deviceTypeDataTranslator = deviceTypeDataTranslator;
            this.getNetworkAddressTranslator = getNetworkAddressTranslator;
        }

        /// <summary>
        /// Clearing the map before the base call stops failover parents from one rebuild carrying
        /// over into the next.
        /// </summary>
        public override void Invalidate()
        {
            failoverVrmParents.Clear();
            base.Invalidate();
        }

        protected override IList<InternalEntity> RetrieveRecords(bool duringServiceInitialization, Guid userGroupId)
        {
            // Operating and secondary VRMs come before both failover kinds, here and in the
            // AddRange calls below, because creating them fills failoverVrmParents; if failover
            // VRMs were built first their ParentId would stay Guid.Empty.
            var operatingVrms = RetrieveEntities<VrmDataObject>(duringServiceInitialization, d => CreateOperatingVrmEntity(d, false));
            var secondaryVrms = RetrieveEntities<SecondaryVrmDataObject>(duringServiceInitialization, d => CreateEntity(d, true));
            var failoverVrm = RetrieveEntities<PrimaryFailoverVrmDataObject>(duringServiceInitialization, d => CreateFailoverVrmEntity(d, false));
            var secondaryFailoverVrm = RetrieveEntities<SecondaryFailoverVrmDataObject>(duringServiceInitialization, d => CreateFailoverVrmEntity(d, true));
            var dvrs = RetrieveEntities<DvrServerDeviceDataObject>(duringServiceInitialization, CreateDvrEntity);
            var dibosEntries = RetrieveEntities<DiBosServerDeviceDataObject>(duringServiceInitialization, CreateDibosEntity);
            var nvrEntries = RetrieveEntities<NVRDataObject>(duringServiceInitialization, CreateNvrEntity);
            var vidosEntries = RetrieveEntities<VidosNvrDataObject>(duringServiceInitialization, CreateVidosEntity);

            var entries = new List<InternalEntity>();
            entries.AddRange(operatingVrms);
            entries.AddRange(secondaryVrms);
            entries.AddRange(failoverVrm);
            entries.AddRange(secondaryFailoverVrm);
            entries.AddRange(dvrs);
            entries.AddRange(dibosEntries);
            entries.AddRange(nvrEntries);
            entries.AddRange(vidosEntries);
            return entries;
        }

        /// <summary>
        /// Adapts a creator that returns a bare Entity to the base overload, wrapping each result
        /// with no extra data and keying each object by its DataObjectId.
        /// </summary>
        private IEnumerable<InternalEntity> RetrieveEntities<TDataObject>(
            bool duringServiceInitialization,
            Func<TDataObject, Entity> createEntity)
            where TDataObject : DataObject
        {
            return RetrieveEntities<TDataObject>(
                duringServiceInitialization,
                d => WrapEntity(d, createEntity),
                dataObject => dataObject.DataObjectId);
        }

        private static InternalEntity WrapEntity<TDataObject>(TDataObject dataObject, Func<TDataObject, Entity> createEntity)
        {
            return new InternalEntity(createEntity(dataObject), null);
        }

        private VrmRecorder CreateBaseVrmEntity(BaseVrmDataObject device, bool isSecondary, bool isFailover)
        {
            // publicUrl has no credentials yet when it is turned into a string for translation, so
            // RemoteConnectionUri is built from the credential-free local address and only
            // afterwards gets the user name and password.
            var publicUrl = new DeviceUrl(device.LocalNetworkAddress) {Protocol = device.Protocol};
            var publicUrlRemote = new DeviceUrl(getNetworkAddressTranslator().TranslateConnectionString(publicUrl.ToString())) {UserName = device.UserName, Password = device.Password};

            publicUrl.UserName = device.UserName;
            publicUrl.Password = device.Password;

            string networkAddress;
            int port;
            // Host and port come from parsing the local address with RcppDefaultPort as the
            // default; an address that Parse rejects with FormatException is kept whole as the
            // host and paired with RcppDefaultPort.
            try
            {
                var networkAddressObject = FullNetworkAddress.Parse(device.LocalNetworkAddress, RcppDefaultPort);
                networkAddress = networkAddressObject.Host;
                port = networkAddressObject.Port;
            }
            catch (FormatException)
            {
                networkAddress = device.LocalNetworkAddress;
                port = RcppDefaultPort;
            }

            // ParentId starts empty; the secondary and failover creators overwrite it when a
            // master or owning VRM is known.
            return new VrmRecorder
            {
                DisplayName = device.DisplayName,
                EntityType = (int)EntityType.Recorder,
                Id = device.DataObjectId,
                ShortId = -1,
                ParentId = Guid.Empty,
                ConnectionUri = publicUrl.ToString(),
                RemoteConnectionUri = publicUrlRemote.ToString(),
                NetworkAddress = networkAddress,
                Port = port,
                ProgId = GetProgId(device.VsdkDeviceTypeName),
                RecorderType = RecorderType.Gartevo,
                IsSecondary = isSecondary,
                IsFailover = isFailover,
                HttpsPort = device.HttpsPort
            };
        }

        private DeviceUrl CreateDeviceUrl(string networkAddress, string protocol, string userName, string password)
        {
            return new DeviceUrl(networkAddress) {Protocol = protocol, UserName = userName, Password = password};
        }

        private Entity CreateOperatingVrmEntity(OperatingVrmDataObject device, bool isSecondary)
        {
            var vrmRecorder = CreateBaseVrmEntity(device, isSecondary, false);

            // Two more URIs are built on the same address and protocol, one with the restricted
            // and one with the unrestricted credentials, alongside the ConnectionUri that carries
            // the base VRM credentials.
            var secondaryCredentials = device.RestrictedUserCredentials;
            var secondaryUrl = CreateDeviceUrl(device.LocalNetworkAddress, device.Protocol, secondaryCredentials.UserName, secondaryCredentials.Password);
            vrmRecorder.ConnectionUriForRestrictedUser = secondaryUrl.ToString();

            var primaryCredentials = device.UnrestrictedUserCredentials;
            var primaryUrl = CreateDeviceUrl(device.LocalNetworkAddress, device.Protocol, primaryCredentials.UserName, primaryCredentials.Password);
            vrmRecorder.ConnectionUriForUnrestrictedUser = primaryUrl.ToString();

            // Without a failover VRM the entity has no AssociatedRecorderIds; with one, the array
            // holds only that failover's id.
            var failoverVrm = device.GetFailoverVrm();
            if (failoverVrm == null)
            {
                return vrmRecorder;
            }

            vrmRecorder.AssociatedRecorderIds = new[] {failoverVrm.DataObjectId};
            if (!failoverVrmParents.ContainsKey(failoverVrm.DataObjectId))
            {
                failoverVrmParents.Add(failoverVrm.DataObjectId, device.DataObjectId);
            }

            return vrmRecorder;
        }

        private Entity CreateFailoverVrmEntity(BaseVrmDataObject device, bool isSecondary)
        {
            var vrmRecorder = CreateBaseVrmEntity(device, isSecondary, true);
            // A failover VRM whose owner was not seen earlier in this pass keeps ParentId as
            // Guid.Empty.
            if (failoverVrmParents.ContainsKey(device.DataObjectId))
            {
                vrmRecorder.ParentId = failoverVrmParents[device.DataObjectId];
            }

            return vrmRecorder;
        }

        /// <summary>
        /// Secondary VRMs go through the operating VRM path, so they also get the restricted and
        /// unrestricted URIs and may register a failover parent; their ParentId then points at the
        /// master VRM when one is set.
        /// </summary>
        private Entity CreateEntity(SecondaryVrmDataObject device, bool isSecondary)
        {
            var entity = CreateOperatingVrmEntity(device, isSecondary);
            if (device.MasterVrm != null)
            {
                entity.ParentId = device.MasterVrm.DataObjectId;
            }

            return entity;
        }

        private Entity CreateDvrEntity(DvrServerDeviceDataObject device)
        {
            // ConnectionUri and Port both come from the VideoSDK connection string, while the
            // remote URI translates LocalNetworkAddress rather than NetworkAddress.
            string connectionString = device.VideoSDKConnectable.ConnectionString;
            var recorder =
                new Recorder
                {
                    DisplayName = device.DisplayName,
                    NetworkAddress = device.NetworkAddress,
                    EntityType = (int)EntityType.Recorder,
                    Id = device.Id,
                    ShortId = -1,
                    ConnectionUri = connectionString,
                    RemoteConnectionUri = getNetworkAddressTranslator().TranslateConnectionString(device.LocalNetworkAddress),
                    ParentId = Guid.Empty,
                    Port = GetPort(device.VideoSDKConnectable.ConnectionString),
                    ProgId = GetProgId(device.DeviceType),
                    RecorderType = RecorderType.Dvr
                };
            return recorder;
        }

        private Entity CreateDibosEntity(DiBosServerDeviceDataObject device)
        {
            // The URI uses net.tcp on WcfDefaultPort with the device credentials, while the
            // entity's Port field is set to 0 and no ProgId is assigned.
            string uri = CreateConnectionUri(NetTcpProtocol, device, WcfDefaultPort);
            var recorder =
                new Recorder
                {
                    DisplayName = device.DisplayName,
                    NetworkAddress = device.NetworkAddress,
                    EntityType = (int)EntityType.Recorder,
                    Id = device.Id,
                    ShortId = -1,
                    ConnectionUri = uri,
                    RemoteConnectionUri = getNetworkAddressTranslator().TranslateConnectionString(device.NetworkAddress),
                    ParentId = Guid.Empty,
                    Port = 0,
                    RecorderType = RecorderType.DiBos
                };
            return recorder;
        }

        private Entity CreateNvrEntity(NVRDataObject device)
        {
            // Connection URI and Port both use GartevoPorts.NvrPort so they cannot disagree.
            var connectionString = string.Format("gtcp://{0}:{1}/", device.NetworkAddress, GartevoPorts.NvrPort);
            var recorder =
                new Recorder
                {
                    DisplayName = device.DisplayName,
                    NetworkAddress = device.NetworkAddress,
                    EntityType = (int)EntityType.Recorder,
                    Id = device.Id,
                    ShortId = -1,
                    ConnectionUri = connectionString,
                    RemoteConnectionUri = getNetworkAddressTranslator().TranslateConnectionString(device.NetworkAddress),
                    ParentId = Guid.Empty,
                    Port = GartevoPorts.NvrPort,
                    RecorderType = RecorderType.Nvr
                };
            return recorder;
        }

        private Entity CreateVidosEntity(VidosNvrDataObject device)
        {
            // Vidos NVRs use the rcpp scheme and RcppDefaultPort for both the URI and the Port
            // field.
            string uri = CreateConnectionUri("rcpp", device, RcppDefaultPort);
            var recorder =
                new Recorder
                {
                    DisplayName = device.DisplayName,
                    NetworkAddress = device.NetworkAddress,
                    EntityType = (int)EntityType.Recorder,
                    Id = device.Id,
                    ShortId = -1,
                    ConnectionUri = uri,
                    RemoteConnectionUri = getNetworkAddressTranslator().TranslateConnectionString(device.NetworkAddress),
                    ParentId = Guid.Empty,
                    Port = RcppDefaultPort,
                    RecorderType = RecorderType.Vdb
                };
            return recorder;
        }
        /// <summary>
        /// An unknown device type yields an empty ProgId instead of an exception.
        /// </summary>
        private string GetProgId(string deviceType)
        {
            DeviceTypeData deviceTypeData;
            if (!deviceTypeDataTranslator.TryGetDataByType(deviceType, out deviceTypeData))
            {
                return string.Empty;
            }

            return deviceTypeData.ProgId;
        }

        private static string CreateConnectionUri(string protocol, INetworkDevice networkDevice, int port)
        {
            return string.Format(ConnectionUriPattern, protocol, networkDevice.Credentials.UserName, networkDevice.Credentials.Password ?? "",
                networkDevice.NetworkAddress, port);
        }
    }
}
