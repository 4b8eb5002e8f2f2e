/*
 * Models a device that acts as a configurable recorder over local storage, with its encoders and
 * storages held as repository-backed child collections. Stored properties pass the current
 * accessor's MethodBase to the base indexer, and each collection getter builds a new
 * ValueCollection around the stored value with this object as owner. The explicit interface
 * members adapt these collections and the Id/ServerId pair to the recorder interfaces.
 * RemoveStorage and RemoveEncoder take interface-typed arguments but act only when the argument is
 * the concrete stored type and is already in the list.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using Ixdalin.Cctv.DeviceApi;
using INetworkDevice = Ixdalin.Cctv.DeviceApi.INetworkDevice;
using Ixdalin.Cctv.DeviceApi.Config;
using Ixdalin.Cctv.DeviceApi.Storage;
using Ixdalin.Utilities;
using Ixdalin.Collections.Generic;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;
using ObjectRepository.Attributes;

namespace ObjectRepository.Packages.Nvr
{
    [DataClass(typeof(NvrPackage))]
    public class LocalStorageDataObject : DeviceDataObject, INamedObject, IConfigurableRecorder
    {
        #region Implementation of IRecorder

        Guid IRecorder.ID
        {
            get { return Id; }
        }

        InstanceId IRecorder.InstanceId
        {
            // A new InstanceId is built on every read from Id and ServerId.
            get { return new InstanceId(Id, ServerId); }
        }

        [DataMember]
        public string NetworkAddress
        {
            // The cast requires the stored value to be a string or null.
            get { return (string) this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        string INetworkDevice.NetworkAddress
        {
            get { return NetworkAddress; }
        }

        public NetworkCredential Credentials
        {
            // Every read returns a new, empty NetworkCredential, so no credentials are kept for
            // this device.
            get { return new NetworkCredential(); }
        }

        #endregion

        #region Implementation of INamedObject

        string INamedObject.DisplayName
        {
            get { return DisplayName; }
            set { DisplayName = value; }
        }

        #endregion

        #region Implementation of IConfigurableRecorder

        IEnumerable<IConfigurableEncoder> IConfigurableRecorder.Encoders
        {
            get
            {
                // Presents the concrete encoder collection as a sequence of IConfigurableEncoder
                // for the interface.
                return Encoders.Covariant<
                    EncoderDeviceDataObject, IConfigurableEncoder>();
            }
        }

        public bool RemoveStorage(IStorage storage)
        {
            // The as-cast yields null for a null argument or any IStorage that is not a
            // VrmStorage; such calls return false and leave the collection unchanged.
            var storageDataItem = storage as VrmStorage;
            // Storages is read once into a local because each property read constructs a new
            // ValueCollection.
            var storages = Storages;
            if (storageDataItem != null && storages.Contains(storageDataItem))
            {
                storages.Remove(storageDataItem);
                return true;
            }
            return false;
        }

        public bool RemoveEncoder(IConfigurableEncoder encoder)
        {
            // As with storages, an encoder of another concrete type, or one not in the list,
            // returns false.
            var encDataObject = encoder as EncoderDeviceDataObject;
            var encoders = Encoders;
            if (encDataObject != null && encoders.Contains(encDataObject))
            {
                encoders.Remove(encDataObject);
                return true;
            }
            return false;
        }

        #endregion

        #region Cloned Members 

        /// <summary>
        /// Fixed type descriptor: not video-API compatible, with empty ProgId and Protocol and the
        /// device type "LocalStorage".
        /// </summary>
        private class RecorderType : IRecorderType
        {
            public bool IsVideoApiCompatible
            {
                get { return false; }
            }

            public string ProgId
            {
                get { return ""; }
            }

            public string Protocol
            {
                get { return ""; }
            }

            public string DeviceType
            {
                get { return "LocalStorage"; }
            }

            public RecorderDeviceType RecorderDeviceType
            {
                get { return RecorderDeviceType.Recorder; }
            }
        }

        IRecorderType IRecorder.Type
        {
            // A new descriptor is created on each read.
            get { return new RecorderType(); }
        }

        public IRecorder GetFailover()
        {
            // This recorder reports no failover; callers always receive null.
            return null;
        }

        [Child]
        [DataMember(typeof (EncoderDeviceDataObject), Binding.Aggregate)]
        public ValueCollection<EncoderDeviceDataObject> Encoders
        {
            get { return new ValueCollection<EncoderDeviceDataObject>(this[MethodBase.GetCurrentMethod()], this); }
        }

        IEnumerable<IStorage> IConfigurableRecorder.Storages
        {
            // Exposes the VrmStorage list as IStorage for the interface.
            get { return Storages.Covariant<VrmStorage, IStorage>(); }
        }

        [Child]
        [DataMember(typeof (VrmStorage), Binding.Aggregate)]
        public ValueCollection<VrmStorage> Storages
        {
            get { return new ValueCollection<VrmStorage>(this[MethodBase.GetCurrentMethod()], this); }
        }

        #endregion
    }
}
