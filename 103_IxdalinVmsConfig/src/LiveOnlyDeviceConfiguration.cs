/*
 * Base for live-only device configurations, which keep encoders under the
 * LiveOnlyStructureDataObject that the object broker holds. Subclasses supply the filtered Devices
 * list and the creation dialog. This class fetches the structure object, moves encoder data
 * objects into it or removes them, and builds the tree node that lists them. The public add and
 * remove calls first require an EncoderDeviceDataObject, since the repository helpers accept only
 * that type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Cctv.DeviceApi.Config;
using Ixdalin.Vms.Client.ConfigClient;
using Ixdalin.Vms.Config.DeviceTree;
using Ixdalin.Vms.Shared.PowerViewer;
using ObjectRepository;
using ObjectRepository.Packages.Nrv;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Vms.Events;

namespace Ixdalin.Vms.Config
{
    internal abstract class LiveOnlyDeviceConfiguration : ILiveOnlyDeviceConfiguration
    {
        protected readonly ObjectBroker ObjectBroker;

        protected LiveOnlyDeviceConfiguration(ObjectBroker objectBroker)
        {
            this.ObjectBroker = objectBroker;
        }

        public abstract IEnumerable<IConfigurableEncoder> Devices { get; }

        /// <summary>
        /// Returns every device in the structure object, unfiltered, and subclasses narrow it in
        /// Devices. The structure object is fetched again on each get, so devices added since the
        /// last read are included.
        /// </summary>
        public IEnumerable<IConfigurableEncoder> AllDevices
        {
            get
            {
                var liveOnlyStructureDataObject = this.RetrieveLiveOnlyStructureDataObject();
                var liveOnlyDevicesList = liveOnlyStructureDataObject.LiveOnlyDevicesList();
                return liveOnlyDevicesList.Cast<IConfigurableEncoder>();
            }
        }

        public abstract bool TryCreateLiveOnlyDevice(out IConfigurableEncoder liveOnlyDevice);

        public T AddLiveOnlyDevice<T>(IConfigurableEncoder liveOnlyDevice)
        {
            var encoderDeviceDataObject = liveOnlyDevice as EncoderDeviceDataObject;
            if (encoderDeviceDataObject == null)
            {
                throw new ArgumentOutOfRangeException(
                    "liveOnlyDevice",
                    "Implementor of IConfigurableEncoder is no superclass of EncoderDeviceDataObject.");
            }

            // Gives the device's former parent when the device came from a different parent. For a
            // device that had no parent, or was already under the structure object, this is null.
            var parent = AddLiveOnlyDeviceToObjectRepository(encoderDeviceDataObject);
            // The result is a T only when the former parent is of that type; otherwise default(T)
            // is returned, which is null for a reference T.
            if (parent is T)
            {
                // The cast goes through object because the compiler won't convert a DataObject
                // straight to an unconstrained T.
                return (T)(object)parent;
            }

            return default(T);
        }

        public bool RemoveLiveOnlyDevice(IConfigurableEncoder liveOnlyDevice)
        {
            var encoderDeviceDataObject = liveOnlyDevice as EncoderDeviceDataObject;
            if (encoderDeviceDataObject == null)
            {
                throw new ArgumentOutOfRangeException(
                    "liveOnlyDevice",
                    "Implementor of IConfigurableEncoder is no superclass of EncoderDeviceDataObject.");
            }

            return RemoveLiveOnlyDeviceFromObjectRepository(encoderDeviceDataObject);
        }

        public Type GetFeatureDataObjectType()
        {
            return typeof(LiveOnlyStructureDataObject);
        }

        public DataObject RetrieveFeatureDataObject()
        {
            return this.RetrieveLiveOnlyStructureDataObject();
        }

        public DeviceTreeNode CreateLiveOnlyDeviceTreeStructureNode()
        {
            return new LiveOnlyStructureNode(this, Resource.LiveOnlyNodeName, Resource.LiveOnly_24);
        }

        protected LiveOnlyStructureDataObject RetrieveLiveOnlyStructureDataObject()
        {
            // Only the first instance of the structure type in the broker is used, so one such
            // object is expected.
            var structure = (LiveOnlyStructureDataObject)this.ObjectBroker[
                                typeof(LiveOnlyStructureDataObject)].GetFirst();
            return structure;
        }

        protected DataObject AddLiveOnlyDeviceToObjectRepository(EncoderDeviceDataObject liveOnlyDevice)
        {
            // The parent is read before the add so that it still names the device's previous
            // location.
            var oldLiveOnlyDevicesRoot = liveOnlyDevice.Parent;

            var liveOnlyDevicesRoot = RetrieveLiveOnlyStructureDataObject();
            liveOnlyDevicesRoot.AddLiveOnlyDevice(liveOnlyDevice);

            // delete event references to the cameras
            foreach (var camera in liveOnlyDevice.Cameras)
            {
                EventDataMaintenance.RemoveSpecialEvents(this.ObjectBroker, camera);
            }

            // A null result tells the caller that the device was not moved away from another
            // parent.
            if (oldLiveOnlyDevicesRoot != null && !oldLiveOnlyDevicesRoot.Equals(liveOnlyDevicesRoot))
            {
                return oldLiveOnlyDevicesRoot;
            }

            return null;
        }

        private bool RemoveLiveOnlyDeviceFromObjectRepository(EncoderDeviceDataObject liveOnlyDevice)
        {
            var liveOnlyDevicesRoot = this.RetrieveLiveOnlyStructureDataObject();

            // The structure object's own removal result is passed through unchanged.
            return liveOnlyDevicesRoot.RemoveLiveOnlyDevice(liveOnlyDevice);
        }
    }
}
