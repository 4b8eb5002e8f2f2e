/*
 * Represents a network video recorder as a stored data object that owns a composite collection of
 * encoders and records its address, credentials and parent. The IConfigurableRecorder and
 * IRecorder members expose those encoders and a RecorderType built on demand, whose Protocol reads
 * back through this object. The storage and failover members return fixed results: RemoveStorage
 * gives false, Storages an empty list and GetFailover null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using Ixdalin.Cctv;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.DeviceApi.Config;
using Ixdalin.Cctv.DeviceApi.Storage;
using Ixdalin.Collections.Generic;
using Ixdalin.HostApplication.Api;
using Ixdalin.Utilities;
using Ixdalin.Vms.Shared.Cryptography;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using log4net;
using ObjectRepository.Attributes;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.MonitorLayout;
using ObjectRepository.Packages.Network;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Nvr
{
    [DataClass(typeof(NvrPackage))]
    public class VidosNvrDataObject : DeviceDataObject, INamedObject, IConfigurableRecorder, Composite, IMappableNetworkDevice, Vms.INetworkDevice
    {
        [Child]
        [DataMember(typeof(EncoderDeviceDataObject), Binding.Composite)]
        public ValueCollection<EncoderDeviceDataObject> Encoders
        {
            get
            {
                // Each read wraps the stored member in a new ValueCollection tied to this object.
                return new ValueCollection<EncoderDeviceDataObject>(
                    this[MethodInfo.GetCurrentMethod()], this);
            }
        }

        public bool RemoveStorage(IStorage storage)
        {
            return false;
        }

        /// <summary>
        /// Only an EncoderDeviceDataObject already in Encoders is removed and yields true; another
        /// encoder type, null, or an absent encoder returns false.
        /// </summary>
        public bool RemoveEncoder(IConfigurableEncoder encoder)
        {
            EncoderDeviceDataObject encodeDO = encoder as EncoderDeviceDataObject;
            // The wrapper is read once, so the check and the removal use the same collection
            // object.
            ValueCollection<EncoderDeviceDataObject> curEncoders = Encoders;
            if (encodeDO != null && curEncoders.Contains(encodeDO))
            {
                curEncoders.Remove(encodeDO);
                return true;
            }
            return false;
        }


        IEnumerable<IConfigurableEncoder> IConfigurableRecorder.Encoders
        {
            // Adapts the typed collection to the IConfigurableEncoder element type that
            // IConfigurableRecorder expects.
            get { return Adapt.Covariant<EncoderDeviceDataObject, IConfigurableEncoder>(Encoders); }
        }

        IEnumerable<IStorage> IConfigurableRecorder.Storages
        {
            get { return new List<IStorage>(); }
        }

        public Guid ID
        {
            get { return Id; }
        }

        InstanceId IRecorder.InstanceId
        {
            get { return new InstanceId(Id, ServerId); }
        }

        public IRecorderType Type
        {
            // Creates a new RecorderType on each read; its Protocol is read live from this object,
            // so address changes show up without rebuilding it.
            get { return new RecorderType(this); }
        }

        public IRecorder GetFailover()
        {
            return null;
        }

        [DataMember(TypeKey = "NetworkAddress")]
        public string LocalNetworkAddress
        {
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }


        [DataMemberReference]
        public string NetworkAddress
        {
            // No transient override exists here, so the stored address always goes through
            // TranslateAddress.
            get { return TranslateAddress(LocalNetworkAddress); }
            set { LocalNetworkAddress = value; }
        }

        public NetworkCredential Credentials
        {
            // Pairs UserName with UserPassword; the setter copies both fields from the given
            // credential.
            get { return new NetworkCredential(UserName, UserPassword); }
            set
            {
                UserName = value.UserName;
                UserPassword = value.Password;
            }
        }

        [DataMember]
        public string UserName
        {
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public string UserPassword
        {
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        string INamedObject.DisplayName
        {
            get { return DisplayName; }
            set { DisplayName = value; }
        }

        [DataMember(Binding.Aggregate)]
        public DataObject Parent
        {
            get { return (DataObject)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        object Composite.Owner
        {
            get { return Parent; }
            // An owner that is not a DataObject is stored as null through the as cast.
            set { Parent = value as DataObject; }
        }

        internal string Protocol
        {
            // The base protocol is fixed to rcpp and passed with the stored address to
            // TranslateProtocol.
            get { return TranslateProtocol("rcpp", LocalNetworkAddress); }
        }

        /// <summary>
        /// Describes this recorder to callers of IRecorder.Type with fixed identifiers; only
        /// Protocol depends on the parent object.
        /// </summary>
        private class RecorderType : IRecorderType
        {
            private readonly VidosNvrDataObject parent;

            public RecorderType(VidosNvrDataObject parent)
            {
                this.parent = parent;
            }

            public bool IsVideoApiCompatible
            {
                get { return true; }
            }

            public string ProgId
            {
                get { return "GCA.NVR.DeviceProxy"; }
            }

            public string Protocol
            {
                get { return parent.Protocol; }
            }

            public string DeviceType
            {
                get { return "dteNVR"; }
            }

            public RecorderDeviceType RecorderDeviceType
            {
                get { return RecorderDeviceType.Nvr; }
            }
        }
    }
}
