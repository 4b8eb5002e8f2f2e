/*
 * Builds the encoder entities served by this retriever from two kinds of repository objects,
 * encoder devices and streaming gateways, and turns each into the shared Encoder contract.
 * RetrieveRecords asks the base class once per object type. During service initialization the two
 * CreateEntity overloads build fresh entities; otherwise the base class returns entries already
 * held in the global cache under the device Id. Both builders look up the device type through the
 * injected translator and rewrite the connection string through the network address translator.
 * The gateway version also adds a map from input number to proxy camera ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.VideoApi.Device;
using ObjectRepository;
using ObjectRepository.Packages.Network;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.VideoSDK;
using ObjectRepository.Packages.Vms;
using Encoder = Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess.Encoder;
using ChipSet = ObjectRepository.Packages.Vms.ChipSet;
namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService.Cache.Retrievers
{
    internal sealed class EncoderRetriever : EntityRetriever
    {
        private readonly IDeviceTypeDataTranslator deviceTypeDataTranslator;
        /// <summary>
        /// Called again for every entity built, so RemoteConnectionUri comes from whichever
        /// translator the factory returns at that moment, not one captured at construction.
        /// </summary>
        private readonly Func<INetworkAddressTranslator> getNetworkAddressTranslator;

        public EncoderRetriever(IDeviceTypeDataTranslator deviceTypeDataTranslator,
                                 Func<INetworkAddressTranslator> getNetworkAddressTranslator,
                                 IObjectBroker broker) : base(broker)
        {
            this.deviceTypeDataTranslator = deviceTypeDataTranslator;
            this.getNetworkAddressTranslator = getNetworkAddressTranslator;
        }

        /// <summary>
        /// userGroupId is not used, so every user group receives the same encoder set. Outside
        /// initialization, a device with no entry in the global cache is left out.
        /// </summary>
        protected override IList<InternalEntity> RetrieveRecords(bool duringServiceInitialization, Guid userGroupId)
        {
            var vcsEncoderEntities = RetrieveEntities<VcsEncoderDeviceDataObject>(duringServiceInitialization,
                                                                                  CreateEntity,
                                                                                  vcsEncDevDo => vcsEncDevDo.Id);

            var streamingGatewayEntities = RetrieveEntities<VcsStreamingGatewayDataObject>(duringServiceInitialization,
                                                                                           CreateEntity,
                                                                                           vcsStreamingGatewayDo => vcsStreamingGatewayDo.Id);

            // Union drops any entry equal to an earlier one under InternalEntity's default
            // equality. The base class later keys the array by Id, and ToDictionary throws on
            // duplicate Ids.
            return vcsEncoderEntities.Union(streamingGatewayEntities).ToArray();
        }

        private InternalEntity CreateEntity(VcsEncoderDeviceDataObject device)
        {
            var connectString = device.ConnectionString;
            var name = device.DisplayName;
            var ipAddress = device.NetworkAddress;
            // For an encoder device the stream limit is its encoder stream count, while the
            // gateway builder uses its line count for the same field.
            var maxCountStreams = device.NumEncoderStreams;

            var entity = new Encoder
                             {
                                 DisplayName = name,
                                 NetworkAddress = ipAddress,
                                 MaxCountStreams = maxCountStreams,
                                 EntityType = (int)Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess.EntityType.EncoderVcs,
                                 Id = device.Id,
                                 ShortId = -1,
                                 ConnectionUri = connectString,
                                 RemoteConnectionUri = getNetworkAddressTranslator().TranslateConnectionString(connectString),
                                 ParentId = device.Parent != null ? device.Parent.DataObjectId : Guid.Empty,
                                 Port = GetPort(device.ConnectionString),
                                 EncoderFamily = (int)ConvertToEncoderFamily(device.EncoderFamily),
                                 SupportsUdpEncryption = device.SupportsUDPEncryption,
                                 FriendlyEncoderTypeName = device.FriendlyName
                             };
            // FindDeviceTypeDataById ignores the boolean from TryGetDataById and returns whatever
            // the out parameter holds. Any exception while building this entity is caught and
            // logged by RetrieveEntities, which then skips the device.
            var deviceTypeData = FindDeviceTypeDataById(device.DeviceType);
            entity.EncoderType = deviceTypeData.DeviceType;
            // The DTE name is the device type name with a dte prefix, so a type X gives dteX.
            entity.DteEncoderType = "dte" + entity.EncoderType;
            entity.ProgId = deviceTypeData.ProgId;
            // The second argument is null here, whereas the folder, map and input retrievers pass
            // ObjectIdData.
            return new InternalEntity(entity, null);
        }

        private InternalEntity CreateEntity(VcsStreamingGatewayDataObject device)
        {
            var connectString = device.ConnectionString;
            var name = device.DisplayName;
            var ipAddress = device.NetworkAddress;
            var maxCountStreams = device.NumberOfLines;

            // Keyed by input number; a channel with no proxy camera is left out of the mapping.
            // Two channels with the same input number make ToDictionary throw.
            var vsgCameraMapping = device.StreamingGatewayChannels.Select(c => c.ProxyCamera)
                                                                  .Where(cam => cam != null)
                                                                  .ToDictionary(cam => cam != null ? cam.InputNumber : 0,
                                                                                cam => cam.ID);
            
            // The family is set to VSG without reading the device's chip set, and the camera
            // mapping built above is attached.
            var entity = new Encoder
                             {
                                 DisplayName = name,
                                 NetworkAddress = ipAddress,
                                 MaxCountStreams = maxCountStreams,
                                 EntityType = (int)Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess.EntityType.EncoderVcs,
                                 Id = device.Id,
                                 ShortId = -1,
                                 ConnectionUri = connectString,
                                 RemoteConnectionUri = getNetworkAddressTranslator().TranslateConnectionString(connectString),
                                 ParentId = device.Parent != null ? device.Parent.DataObjectId : Guid.Empty,
                                 Port = GetPort(device.ConnectionString),
                                 EncoderFamily = (int)Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess.EncoderFamily.VSG,
                                 VsgCameraMapping = vsgCameraMapping,
                                 SupportsUdpEncryption = device.SupportsUDPEncryption,
                                 FriendlyEncoderTypeName = device.FriendlyName
                             };

            var deviceTypeData = FindDeviceTypeDataById(device.DeviceType);
            entity.EncoderType = deviceTypeData.DeviceType;
            // The DTE name comes from the VSG enum member rather than from the looked-up device
            // type, so it is dteVSG for every gateway.
            entity.DteEncoderType = "dte" + Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess.EncoderFamily.VSG;
            entity.ProgId = deviceTypeData.ProgId;
            return new InternalEntity(entity, null);
        }

        private DeviceTypeData FindDeviceTypeDataById(int deviceTypeId)
        {
            DeviceTypeData result;
            deviceTypeDataTranslator.TryGetDataById(deviceTypeId, out result);
            return result;
        }

        /// <summary>
        /// Maps chip sets one to one onto contract families, with JpegV becoming JpegVirtual. Any
        /// chip set not listed is reported as family C.
        /// </summary>
        private static Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess.EncoderFamily ConvertToEncoderFamily(ChipSet chipSet)
        {
            switch (chipSet)
            {
                case ChipSet.C:
                    return Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess.EncoderFamily.C;

                case ChipSet.E:
                    return Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess.EncoderFamily.E;

                case ChipSet.Dec:
                    return Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess.EncoderFamily.Dec;

                case ChipSet.Mp4:
                    return Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess.EncoderFamily.Mp4;

                case ChipSet.JpegV:
                    return Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess.EncoderFamily.JpegVirtual;

                case ChipSet.CPlus:
                    return Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess.EncoderFamily.CPlus;

                case ChipSet.VSG:
                    return Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess.EncoderFamily.VSG;

                default:
                    return Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess.EncoderFamily.C;
            }
        }

    }
}
