using System;
using System.Collections.Generic;
using System.Reflection;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;
using log4net;

namespace ObjectRepository.Packages.Nrv
{
    /// <summary>
    /// LiveOnlyStructureDataObject - Structure for devices only visible in live mode,
    /// holds the list of all LiveOnly devices 
    /// </summary>
    [DataClass(typeof(NvrPackage))]
    public class LiveOnlyStructureDataObject : CoreDataObject
    {
        /// <summary>
        /// AddLiveOnlyDevice reports both outcomes at Info level through this logger.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(LiveOnlyStructureDataObject));

        /// <summary>
        /// Provide a list of all live only devices
        /// IList defines an abstraction over lists, IEnumerable is to be preferred where possible
        /// </summary>
        /// <returns>NOT NULL</returns>
        public IList<EncoderDeviceDataObject> LiveOnlyDevicesList()
        {
            // Returns a copy, so changing the returned list does not change the stored devices.
            return new List<EncoderDeviceDataObject>(LiveOnlyDevicesImp);
        }

        /// <summary>
        /// add a device of a device family to the appropriate list
        /// </summary>
        /// <param name="device"></param>
        public void AddLiveOnlyDevice(EncoderDeviceDataObject device)
        {
            // Adding null throws, but removing null returns false. This asymmetry is relied on by
            // callers that remove without checking.
            if (device == null)
                throw new ArgumentNullException(nameof(device));

            // Duplicates are ignored, so each device is in the list at most once.
            if (!LiveOnlyDevicesImp.Contains(device))
            {
                LiveOnlyDevicesImp.Add(device);
                logger.InfoFormat("EncoderDeviceDataObject successfully added: {0}", device);
            }
            else
            {
                logger.InfoFormat("EncoderDeviceDataObject already available: {0}", device);
            }
        }

        /// <summary>
        /// remove a device of a device family from the appropriate list
        /// </summary>
        /// <param name="device"></param>
        public bool RemoveLiveOnlyDevice(EncoderDeviceDataObject device)
        {
            if (device == null)
                return false;

            if (LiveOnlyDevicesImp.Contains(device))
            {
                LiveOnlyDevicesImp.Remove(device);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// the actual implementation of LiveOnlyDevices filled from interface
        /// </summary>
        [DataMember(typeof(EncoderDeviceDataObject), Binding.Composite)]
        internal ValueCollection<EncoderDeviceDataObject> LiveOnlyDevicesImp
        {
            // A new wrapper is created on each access over the same stored value.
            get { return new ValueCollection<EncoderDeviceDataObject>(base[MethodBase.GetCurrentMethod()], this); }
        }
    }
}
