/*
 * Models an NVR recorder in the object repository, holding storages, encoders, a network address
 * and an optional redundant NVR. The parameterless constructor seeds a default local drive storage
 * when none exists. The copy constructor moves each storage from a source NVR into the new object
 * by cloning it. AddEncoder clears the pre-alarm times of a newly added encoder's cameras, and
 * IsCameraLimitReached totals cameras across all encoders against CAMERA_LIMIT. Explicit interface
 * members adapt the typed collections and identity to the recorder interfaces.
 */
using ObjectRepository.Packages.Core;
using Ixdalin.Cctv.DeviceApi.Config;
using Ixdalin.Cctv.DeviceApi.Storage;
using ObjectRepository.Packages.Network;
using ObjectRepository.Packages.RecordingSettings;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Utilities;
using Ixdalin.Collections.Generic;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;
using ObjectRepository.Attributes;
using log4net;

namespace ObjectRepository.Packages.Nvr
{
    [DataClass(typeof(NvrPackage))]
    internal class NVRDataObject : RecorderDataObject, INVRDataObject, IConfigurableRecorder, IMappableNetworkDevice
    {
        #region Private static logger instance

        /// <summary>
        /// Shared by all instances; it logs the storage moves made by the copy constructor.
        /// </summary>
        private static ILog logger = LogManager.GetLogger(typeof(NVRDataObject));

        #endregion

        /// <summary>
        /// Drive letter of the storage the parameterless constructor seeds.
        /// </summary>
        private const char DefaultDrive = 'D';
        public const int CAMERA_LIMIT = 256;

        /// <summary>
        /// Builds a placeholder local storage marked local and used. For 'D' this gives Path "D"
        /// and DisplayName " (D:)" with a leading space, and sets Size and Free to the tiny nonzero
        /// value 1E-11.
        /// </summary>
        private static StorageDataItem CreateLocalStorageDataItem(char driveLetter)
        {
            var item = new StorageDataItem();
            item.Path = driveLetter.ToString();
            item.DisplayName = string.Format(" ({0}:)", driveLetter);
            item.IsLocal = true;
            item.Size = 1E-11;
            item.Free = 1E-11;
            item.IsUsed = true;
            return item;
        }

        #region Implementation of IRecorder

        System.Guid INVRDataObject.ServerId
        {
            get { return this.ServerId; }
        }

        Guid IRecorder.ID
        {
            get { return Id; }
        }

        InstanceId IRecorder.InstanceId
        {
            get { return new InstanceId(Id, ServerId); }
        }

        /// <summary>
        /// Display name is copied through the backing field. NetworkAddress is read through the
        /// source's getter, so the new object stores the source's translated address, not its raw
        /// stored value.
        /// </summary>
        protected internal NVRDataObject(NVRDataObject nvr)
        {
            _DisplayName = nvr.DisplayName;
            NetworkAddress = nvr.NetworkAddress;
            AssignmentState = nvr.AssignmentState;

            // copy objects of nvr child relationship
            foreach (var child in nvr.Storages.ToArray())
            {
                // clone and add storage in failover nvr (store storage in new relationship)
                var storage = (StorageDataItem) Clone(child);
                // Each clone is re-owned by the new object before it is added. The loop walks a
                // ToArray snapshot, so removing the child from nvr.Storages does not disturb the
                // enumeration, and the source ends with no storages.
                storage.Owner = this;
                Storages.Add(storage);
                logger.DebugFormat("Storage {0} added to new failover instance!", child.DisplayName);

                // remove storage from the old nvr relationship
                nvr.Storages.Remove(child);
                logger.DebugFormat("Storage {0} removed from old nvr instance!", child.DisplayName);
            }
        }

        /// <summary>
        /// If the repository-backed Storages is empty, one drive-D storage is added, so a fresh NVR
        /// starts with exactly one local storage. Existing storages suppress the default.
        /// </summary>
        protected internal NVRDataObject()
        {
            if (0 == Storages.Count)
            {
                Storages.Add(CreateLocalStorageDataItem(DefaultDrive));
            }
        }

        [DataMember]
        public RedundantNVRDataObject RedundantNVR
        {
            // The cast requires the stored value to be a RedundantNVRDataObject.
            get { return (RedundantNVRDataObject) this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        #endregion

        #region Implementation of IConfigurableRecorder

        IEnumerable<IConfigurableEncoder> IConfigurableRecorder.Encoders
        {
            get
            {
                return Encoders.Covariant<
                    EncoderDeviceDataObject, IConfigurableEncoder>();
            }
        }

        public bool RemoveStorage(IStorage storage)
        {
            // Only a StorageDataItem already in the list is removed; any other argument, including
            // null, returns false.
            var storageDataItem = storage as StorageDataItem;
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
            var encDataObject = encoder as EncoderDeviceDataObject;
            var encoders = Encoders;
            if (encDataObject != null && encoders.Contains(encDataObject))
            {
                encoders.Remove(encDataObject);
                return true;
            }
            return false;
        }

        IEnumerable<IStorage> IConfigurableRecorder.Storages
        {
            // Exposes the StorageDataItem list as IStorage for the interface.
            get { return Storages.Covariant<StorageDataItem, IStorage>(); }
        }

        #endregion

        #region Cloned Members 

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
                get { return "GartevoNvr"; }
            }

            public RecorderDeviceType RecorderDeviceType
            {
                get { return RecorderDeviceType.Recorder; }
            }
        }

        IRecorderType IRecorder.Type
        {
            // A new descriptor of the nested RecorderType is created on each read.
            get { return new RecorderType(); }
        }

        public IRecorder GetFailover()
        {
            // No failover is reported from this object; always null.
            return null;
        }

        [DataMember(typeof (StorageDataItem), Binding.Aggregate)]
        public ValueCollection<StorageDataItem> Storages
        {
            get { return new ValueCollection<StorageDataItem>(this[MethodBase.GetCurrentMethod()], this); }
        }

        /// <summary>
        /// Adds only if the encoder is not already present. Only a newly added encoder has its
        /// pre-alarm times reset, so re-adding an existing encoder leaves its settings untouched.
        /// </summary>
        public virtual void AddEncoder(EncoderDeviceDataObject encoder)
        {
            if (!Encoders.Contains(encoder))
            {
                Encoders.Add(encoder);
                SetPreAlarmTime(encoder);
            }
        }

        /// <summary>
        /// For every camera of the encoder, sets both motion and alarm pre-alarm time to 0 in each
        /// recording settings item. Each camera must be a RecordingCameraDataObject, because the
        /// foreach casts to that type.
        /// </summary>
        private static void SetPreAlarmTime(EncoderDeviceDataObject encoder)
        {
            foreach (RecordingCameraDataObject recordingCameraDataObject in encoder.Cameras)
            {
                foreach (var settingsDataItem in recordingCameraDataObject.RecordingSettings)
                {
                    settingsDataItem.MotionPrealarmTime = 0;
                    settingsDataItem.AlarmPrealarmTime = 0;
                }
            }
        }

        [Child]
        [DataMember(typeof (EncoderDeviceDataObject), Binding.Aggregate)]
        public ValueCollection<EncoderDeviceDataObject> Encoders
        {
            get { return new ValueCollection<EncoderDeviceDataObject>(this[MethodBase.GetCurrentMethod()], this); }
        }

        /// <summary>
        /// Checks the sum of all cameras of all encoders missed the camera limit of 256.
        /// </summary>
        /// <returns>True, if the maximum number of allowed cameras (256) is reached.</returns>
        public bool IsCameraLimitReached()
        {
            int cameraCount = 0;
            // Null entries in Encoders are skipped and add nothing to the count.
            foreach (EncoderDeviceDataObject encoder in Encoders)
            {
                if (encoder != null)
                {
                    cameraCount += encoder.Cameras.Count;
                }
            }
            // The test is inclusive. For example, encoders with 100, 100 and 56 cameras total 256,
            // which equals CAMERA_LIMIT and returns true, while a total of 255 returns false.
            return cameraCount >= CAMERA_LIMIT;
        }

        [DataMember]
        public string NetworkAddress
        {
            // The getter passes the raw stored value through TranslateAddress and the setter
            // stores the raw value, so a read may differ from what was last written.
            get { return TranslateAddress((string) this[MethodBase.GetCurrentMethod()]); }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        public NetworkCredential Credentials
        {
            // Every read returns a new, empty NetworkCredential.
            get { return new NetworkCredential(); }
        }

        #endregion

        #region Overrides of DeviceDataObject

        public override string DeviceTypeDisplayName
        {
            // Always the empty string for this type.
            get
            {
                // DO NOT USE DeviceTypeDisplayName !!!!!!!!!!!
                return string.Empty;
            }
        }

        #endregion

    }
}
