/*
 * Gives read access to the configuration's VCS encoders and decoders, DVR servers and VRMs through
 * the configuration API interfaces. Each public query asks the broker of the ManagementRegistry
 * for all data objects of one type, passes each through the context registry's
 * RegisterIfNotExistent with a factory for a small sealed adapter class, and materialises the
 * result. The adapters hold no values of their own: every property reads the underlying data
 * object when it is asked. VRMs reach their pools, and pools reach their streaming gateways,
 * through the same registry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.Base;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.Allegiant;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.AnalogMonitorGroup;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.Cameras;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.Decoder;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.Dibos;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.Dvr;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.Encoder;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.Network;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.Nvr;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.OtherDevices;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.StreamingGateway;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.Vrm;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.Workstation;
using ObjectRepository;
using ObjectRepository.Packages.Dvr;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.Vms;

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.Devices
{
    /// <summary>
    /// The configuration's devices as the Config Wizard reads them: the VCS encoders and decoders, the DVR servers and
    /// the VRMs with their pools' streaming gateways. Creating devices and the other device kinds are in no file.
    /// </summary>
    internal class DeviceManagement : BaseManagement, IDeviceManagement
    {
        /// <summary>
        /// Takes the shared Registry, which BaseManagement exposes as ManagementRegistry to reach
        /// the broker and the context registry.
        /// </summary>
        public DeviceManagement(Registry registry) : base(registry)
        {
        }

        /// <summary>
        /// The filter works on the adapter: only encoders whose adapter is a T reach the predicate.
        /// The list is built at once, so the broker is queried only here.
        /// </summary>
        public IEnumerable<T> GetEncoders<T>(Predicate<T> predicate) where T : class, IEncoder
        {
            return Items<VcsEncoderDeviceDataObject, Encoder>(d => new Encoder(d)).OfType<T>().Where(e => predicate(e)).ToList();
        }

        public IEnumerable<IDecoder> GetAllDecoders()
        {
            // ToList<IDecoder> evaluates the deferred query and fixes the element type to the
            // interface.
            return Items<VcsDecoderDeviceDataObject, Decoder>(d => new Decoder(d)).ToList<IDecoder>();
        }

        public IEnumerable<IDvrServer> GetAllDvrServer()
        {
            return Items<DvrServerDeviceDataObject, DvrServer>(d => new DvrServer(d)).ToList<IDvrServer>();
        }

        /// <summary>
        /// Each Vrm adapter gets the ManagementRegistry, so that reading its Pools can register
        /// pool adapters in the same context registry.
        /// </summary>
        public IEnumerable<T> GetAllVrm<T>() where T : class, IBaseVrm
        {
            return Items<VrmDataObject, Vrm>(d => new Vrm(d, ManagementRegistry)).OfType<T>().ToList();
        }

        /// <summary>
        /// Returns a deferred sequence: nothing is read from the broker until a caller enumerates
        /// it, which each public query does once through ToList. The factory is handed to
        /// RegisterIfNotExistent rather than called here, which leaves it to the registry to decide
        /// when a new adapter is made for a data object.
        /// </summary>
        private IEnumerable<TItem> Items<TData, TItem>(Func<ObjectRepository.DataObject, TItem> create) where TData : ObjectRepository.DataObject where TItem : ConfigApiItem
        {
            return ManagementRegistry.Broker.GetAllObjects<TData>().Select(d => ManagementRegistry.ContextRegistry.RegisterIfNotExistent(d, create));
        }

        /// <summary>
        /// Builds a new NetworkCredential from the device's user name and password on every call,
        /// so a changed password shows on the next read.
        /// </summary>
        private static NetworkCredential Credential(IProtectedDevice device)
        {
            return new NetworkCredential(device.UserName, device.Password);
        }

        /// <summary>
        /// Adapter for a VCS encoder; besides IEncoder, it also answers the user password and live
        /// password interfaces.
        /// </summary>
        private sealed class Encoder : ConfigApiItem, IEncoder, If.Devices.IUserPasswordDevice, If.Devices.ILivePasswordDevice
        {
            public Encoder(ObjectRepository.DataObject dataObject) : base(dataObject) { }
            /// <summary>
            /// Fetched through DataObject on every access rather than stored, so each property
            /// shows the data object's current value.
            /// </summary>
            private VcsEncoderDeviceDataObject Data => DataObject<VcsEncoderDeviceDataObject>();
            public NetworkCredential NetworkCredential => Credential(Data);
            public string Prog => Data.ProgId;
            /// <summary>
            /// The device type, type name and address are read through the data object's IVcsDevice
            /// and INetworkDevice interfaces.
            /// </summary>
            public int DeviceType => ((IVcsDevice)Data).DeviceType;
            public string VsdkDeviceTypeName => ((IVcsDevice)Data).VsdkDeviceTypeName;
            public string NetworkAddress => ((INetworkDevice)Data).NetworkAddress;
            public string DisplayName => Data.DisplayName;
            public bool HasAudio => Data.HasAudio;
            public string UserPassword => Data.UserPassword;
            public string LivePassword => Data.LivePassword;
        }

        private sealed class Decoder : ConfigApiItem, IDecoder
        {
            public Decoder(ObjectRepository.DataObject dataObject) : base(dataObject) { }
            private VcsDecoderDeviceDataObject Data => DataObject<VcsDecoderDeviceDataObject>();
            public NetworkCredential NetworkCredential => Credential(Data);
            public int DeviceType => ((IVcsDevice)Data).DeviceType;
            public string VsdkDeviceTypeName => ((IVcsDevice)Data).VsdkDeviceTypeName;
            public string NetworkAddress => ((INetworkDevice)Data).NetworkAddress;
            public string ProgId => Data.ProgId;
            public string DisplayName => Data.DisplayName;
            public bool HasAudio => Data.HasAudio;
            public string UserPassword => Data.UserPassword;
        }

        private sealed class DvrServer : ConfigApiItem, IDvrServer
        {
            public DvrServer(ObjectRepository.DataObject dataObject) : base(dataObject) { }
            private DvrServerDeviceDataObject Data => DataObject<DvrServerDeviceDataObject>();
            /// <summary>
            /// Unlike the VCS adapters, the DVR server's credential comes ready made from its data
            /// object.
            /// </summary>
            public NetworkCredential NetworkCredential => Data.Credentials;
            /// <summary>
            /// The device type here is a string, not the integer code that the VCS adapters report.
            /// </summary>
            public string DeviceType => Data.DeviceType;
            public string NetworkAddress => Data.NetworkAddress;
            public string ProgId => Data.ProgId;
            public string DisplayName => Data.DisplayName;
        }

        private sealed class Vrm : ConfigApiItem, IVrm
        {
            /// <summary>
            /// Kept only so that reading Pools can wrap the VRM's pools.
            /// </summary>
            private readonly Registry registry;

            public Vrm(ObjectRepository.DataObject dataObject, Registry registry) : base(dataObject)
            {
                this.registry = registry;
            }

            /// <summary>
            /// Built anew on every read: each pool data object is registered through the shared
            /// registry, and each pool in turn gets the registry for its gateways.
            /// </summary>
            public IEnumerable<IVrmPool> Pools => DataObject<VrmDataObject>().Pools
                .Select(p => registry.ContextRegistry.RegisterIfNotExistent(p, d => new VrmPool(d, registry))).ToList<IVrmPool>();
        }

        private sealed class VrmPool : ConfigApiItem, IVrmPool
        {
            private readonly Registry registry;

            public VrmPool(ObjectRepository.DataObject dataObject, Registry registry) : base(dataObject)
            {
                this.registry = registry;
            }

            /// <summary>
            /// The pool number is read from the pool data object on each access.
            /// </summary>
            public int Number => DataObject<VrmPoolDataObject>().Number;

            /// <summary>
            /// Only pool entries that are VCS streaming gateway data objects are kept; entries of
            /// any other type are skipped.
            /// </summary>
            public IEnumerable<IStreamingGateway> StreamingGateways => DataObject<VrmPoolDataObject>().StreamingGateways.OfType<VcsStreamingGatewayDataObject>()
                .Select(g => registry.ContextRegistry.RegisterIfNotExistent(g, d => new StreamingGateway(d))).ToList<IStreamingGateway>();
        }

        private sealed class StreamingGateway : ConfigApiItem, IStreamingGateway
        {
            public StreamingGateway(ObjectRepository.DataObject dataObject) : base(dataObject) { }
            private VcsStreamingGatewayDataObject Data => DataObject<VcsStreamingGatewayDataObject>();
            public NetworkCredential NetworkCredential => Credential(Data);
            public int DeviceType => ((IVcsDevice)Data).DeviceType;
            public string VsdkDeviceTypeName => ((IVcsDevice)Data).VsdkDeviceTypeName;
            public string NetworkAddress => ((INetworkDevice)Data).NetworkAddress;
            public string ProgId => Data.ProgId;
            /// <summary>
            /// The display name is read through the INamedObject interface.
            /// </summary>
            public string DisplayName => ((Ixdalin.Vms.Shared.Infrastructure.Services.INamedObject)Data).DisplayName;
            /// <summary>
            /// The comparison ignores case, so "HTTPS" or "Https" gives true, while "http", any
            /// other value or null gives false.
            /// </summary>
            public bool SupportsHttps => string.Equals(Data.LocalProtocol, "https", StringComparison.OrdinalIgnoreCase);
            public bool HasAudio => Data.HasAudio;
            public string UserPassword => Data.UserPassword;
            public string LivePassword => Data.LivePassword;
        }

        public IVrm CreateVrm(string networkAddress, string displayName) => throw NotInFiles();
        public IDvrServer CreateDvrServer(string networkAddress, string userName, string password, string displayName) => throw NotInFiles();
        public IEnumerable<T> GetVrm<T>(Predicate<T> predicate) where T : class, IBaseVrm => throw NotInFiles();
        public bool TryGetVrmByIpAddress<T>(string networkAddress, out T vrm) where T : class, IBaseVrm => throw NotInFiles();
        public IEnumerable<IDvrServer> GetDvrServer(Predicate<IDvrServer> predicate) => throw NotInFiles();
        public IEnumerable<IDibosServer> GetAllDibosServer() => throw NotInFiles();
        public IEnumerable<IAdam> GetAllAdam() => throw NotInFiles();
        public IEnumerable<IAllegiant> GetAllAllegiant() => throw NotInFiles();
        public IEnumerable<IAtm> GetAllAtm() => throw NotInFiles();
        public IEnumerable<IAnalogMonitorGroup> GetAllAnalogMonitorGroup() => throw NotInFiles();
        public IEnumerable<IWorkstation> GetAllWorkstation() => throw NotInFiles();
        public IEnumerable<IMobileVideoService> GetAllMobileVideoService() => throw NotInFiles();
        public IEnumerable<IESeriesStorage> GetAllESeriesStorage() => throw NotInFiles();
        public IEnumerable<INvr> GetAllNvr() => throw NotInFiles();
        public IEnumerable<IVidosNvr> GetAllVidosNvr() => throw NotInFiles();
        public IEnumerable<IPosBridge> GetAllPosBridge() => throw NotInFiles();
        public IEnumerable<ISmtp> GetAllSmtp() => throw NotInFiles();
        public IEnumerable<IVirtualInput> GetAllVirtualInput() => throw NotInFiles();
        public IEnumerable<IEncoder> GetLocalStorageEncoders() => throw NotInFiles();
        public IEnumerable<IKeyboard> GetAllKeyboards() => throw NotInFiles();
        public IEnumerable<IEncoder> GetAllEncoders() => throw NotInFiles();
        public IEnumerable<IEncoder> GetLiveOnlyEncoders() => throw NotInFiles();
        public IEnumerable<ICamera> GetAllCameras() => throw NotInFiles();
        public IEnumerable<IPortMapping> GetAllPortMappings() => throw NotInFiles();
        public IDecoder CreateDecoder(IDeviceData deviceData, GenericCapabilities capabilities) => throw NotInFiles();
        public IMobileVideoService CreateMobileVideoService(string networkAddress, string userName, string password, string displayName) => throw NotInFiles();

        private static NotSupportedException NotInFiles()
        {
            return new NotSupportedException("This part of the configuration API's device management is in no file.");
        }
    }
}
