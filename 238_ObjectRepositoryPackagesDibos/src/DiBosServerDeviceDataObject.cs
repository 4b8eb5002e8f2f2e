using Ixdalin.Cctv.DeviceApi;
using INetworkDevice = Ixdalin.Cctv.DeviceApi.INetworkDevice;
using Ixdalin.Cctv.DeviceApi.Config;
using Ixdalin.Cctv.DeviceApi.Storage;
using Ixdalin.Utilities;
using ObjectRepository.Attributes;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.Network;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;
using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using ObjectBroker = ObjectRepository.ObjectBroker;
using Ixdalin.Diagnostics;

namespace ObjectRepository.Packages.Dibos
{
    /// <summary>
    /// DiBos specific RecorderDataObject
    /// </summary>
    [DataClass(typeof(DiBosPackage))]
    public class DiBosServerDeviceDataObject : RecorderDataObject, IConfigurableRecorder, IRecorder, INetworkDevice, IConfigurableEncoder, IEncoder, IConfigurableNetworkDevice, IMappableNetworkDevice, IDibosDevice, IDibosServerDevice
    {
        /// <summary>
        /// Static maximum allowed recorders by TState server: 50
        /// </summary>
        public const int MaxDcomDibos = 50;

        /// <summary>
        /// A collection of DiBosCameraDataObject that contains the cameras reported by TState server
        /// </summary>
        [Child]
        [DataMember(typeof(DiBosCameraDataObject), Binding.Composite)]
        public ValueCollection<DiBosCameraDataObject> Cameras
        {
            get => new ValueCollection<DiBosCameraDataObject>(base[MethodBase.GetCurrentMethod()], this);
        }

        /// <summary>
        /// A collection of DiBosRelayDataObject that contains the relays reported by TState server
        /// </summary>
        [Child]
        [DataMember(typeof(DiBosRelayDataObject), Binding.Composite)]
        public ValueCollection<DiBosRelayDataObject> Relays
        {
            get => new ValueCollection<DiBosRelayDataObject>(base[MethodBase.GetCurrentMethod()], this);
        }

        /// <summary>
        /// A collection of DiBosInputDataObject that contains the inputs reported by TState server
        /// </summary>
        [Child]
        [DataMember(typeof(DiBosInputDataObject), Binding.Composite)]
        public ValueCollection<DiBosInputDataObject> Inputs
        {
            get => new ValueCollection<DiBosInputDataObject>(base[MethodBase.GetCurrentMethod()], this);
        }

        #region IRecorder members

        /// <summary>
        /// Encoder type has no meaning here, so reading it through IEncoder always throws.
        /// </summary>
        IEncoderType IEncoder.Type => throw new NotSupportedException();
        public virtual string Protocol => string.Empty;

        public bool SupportsUDPEncryption => false;

        /// <summary>
        /// Retrieves an IRecorder object that serves as a failover destination for this object's IRecorder.
        /// </summary>
        /// <returns>An IRecorder object.</returns>
        public IRecorder GetFailover()
        {
            return null;
        }

        #endregion IRecorder members

        #region IConfigurableEncoder

        /// <summary>
        /// The only supported cast is to a type this server implements; any other T throws
        /// InvalidCastException.
        /// </summary>
        T IConfigurableEncoder.Parent<T>()
        {
            return (T)(object)this;
        }

        Guid IEncoder.ID => Id;

        InstanceId IEncoder.InstanceId => new InstanceId(Id, ServerId);

        IEnumerable<ICamera> IEncoder.Cameras
        {
            get
            {
                foreach (var camera in Cameras)
                {
                    yield return camera;
                }
            }
        }

        #endregion

        #region IConfigurableRecorder

        /// <summary>
        /// A new empty list on every read; the server exposes no storages.
        /// </summary>
        IEnumerable<IStorage> IConfigurableRecorder.Storages => new List<IStorage>();

        IEnumerable<IConfigurableEncoder> IConfigurableRecorder.Encoders
        {
            get
            {
                // The server acts as its own single encoder.
                yield return this;
            }
        }

        /// <summary>
        /// Removal is never supported, so this always reports failure.
        /// </summary>
        public bool RemoveStorage(IStorage storage)
        {
            return false;
        }

        public bool RemoveEncoder(IConfigurableEncoder encoder)
        {
            return false;
        }
        #endregion

        /// <summary>
        /// Don't connect the dibos via .NET DCOM connection if set to true 
        /// </summary>
        [DataMember]
        public bool UseWebServices
        {
            get => (bool)(base[MethodBase.GetCurrentMethod()]);
            set => base[MethodBase.GetCurrentMethod()] = value;
        }

        #region INetworkDevice Members

        /// <summary>
        /// The DiBOS login name
        /// </summary>
        [DataMember]
        public string UserName
        {
            get => (string)(base[MethodBase.GetCurrentMethod()]);
            set => base[MethodBase.GetCurrentMethod()] = value;
        }

        /// <summary>
        /// The DiBOS password
        /// </summary>
        [DataMember]
        public string UserPassword
        {
            get => (string)(base[MethodBase.GetCurrentMethod()]);
            set => base[MethodBase.GetCurrentMethod()] = value;
        }

        /// <summary>
        /// Gets/Sets the network address used to connect
        /// </summary>
        [DataMember]
        public string NetworkAddress
        {
            // The stored address is translated on every read, so the getter may return something
            // other than what was set.
            get => TranslateAddress((string)(base[MethodBase.GetCurrentMethod()]));
            set => base[MethodBase.GetCurrentMethod()] = value;
        }

        /// <summary>
        /// Gets or sets the network credentials to use for connecting to the device.
        /// </summary>
        public NetworkCredential Credentials
        {
            get => new NetworkCredential(UserName, UserPassword);
            set
            {
                // A null value makes this setter throw; name and password are written as two
                // separate members.
                UserName = value.UserName;
                UserPassword = value.Password;
            }
        }


        public IRecorderType Type { get => RecorderType.DEFAULT; }
        Guid IRecorder.ID => Id;

        InstanceId IRecorder.InstanceId => new InstanceId(Id, ServerId);

        #endregion

        #region Monitoring

        /// <summary>
        /// Warning state is shared by all servers and only changes when UpdateDibosWarning runs; it
        /// is Unknown until then.
        /// </summary>
        public static DibosStateEnum DibosWarning { get; private set; }

        public DibosStateEnum DibosState
        {
            // Servers using web services always report Ok; the others report the shared pool
            // warning.
            get { return UseWebServices ? DibosStateEnum.Ok : DibosWarning; }
        }

        public static DibosStateEnum UpdateDibosWarning(ObjectBroker broker)
        {
            int numberOfDcomDibos;
            return UpdateDibosWarning(broker, out numberOfDcomDibos);
        }

        public static DibosStateEnum UpdateDibosWarning(ObjectBroker broker, out int numberOfDcomDibos)
        {
            int numberOfDibos = 0;

            // Only servers without web services count toward the limit.
            foreach (DiBosServerDeviceDataObject dibos in broker[typeof(DiBosServerDeviceDataObject)])
            {
                if (!dibos.UseWebServices)
                {
                    numberOfDibos++;
                }
            }
            numberOfDcomDibos = numberOfDibos;
            // The limit is exclusive: 50 such servers give Ok, 51 give Warn. The result is also
            // stored in the shared warning.
            return DibosWarning = numberOfDibos > MaxDcomDibos ? DibosStateEnum.Warn : DibosStateEnum.Ok;
        }

        #endregion

        public override string DeviceTypeDisplayName
        {
            get { return Resources.DibosDeviceType; }
        }

        /// <summary>
        /// Holder for recorder device type for DiBos devices
        /// </summary>
        private class RecorderType : IRecorderType
        {
            /// <summary>
            /// Default IRecorderType
            /// </summary>
            internal static readonly IRecorderType DEFAULT = new RecorderType();

            public bool IsVideoApiCompatible => false;

            public string ProgId => string.Empty;

            public string Protocol => string.Empty;

            public string DeviceType => string.Empty;

            public RecorderDeviceType RecorderDeviceType => RecorderDeviceType.DIBOS;
        }
    }
}
