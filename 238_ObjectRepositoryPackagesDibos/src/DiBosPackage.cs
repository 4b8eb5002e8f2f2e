using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;
using System.Collections.Generic;
using System.Linq;

namespace ObjectRepository.Packages.Dibos
{
    /// <summary>
    /// Composite package defining the Dibos(Archive Server) data model
    /// </summary>
    [DataPackage(MajorVersion = 3, MinorVersion = 0)]
    public class DiBosPackage : IDataPackage
    {
        /// <summary>
        /// Installs this data package in the specified object broker.
        /// </summary>
        /// <param name="broker">The broker.</param>
        public void Install(ObjectBroker broker)
        {
            //do nothing in Install()
        }

        /// <summary>
        /// For each package increases store the MajorVersion.ie v2 to v3
        /// </summary>
        /// <param name="helper">Helper class providing methods to access all stores the Migration tool has knowledge about.</param>
        /// <param name="majorVersion">Major version of package to upgrade.</param>
        /// <returns>true when upgraded was successful, false otherwise.</returns>
        public bool Upgrade(MigrationHelper helper, int majorVersion)
        {
            // Version 2 upgrade only detaches DiBos audio links; it returns true even when nothing
            // changed.
            if (majorVersion == 2)  // from v2 to 3
            {
                // Workaround, because migration tool does not remove dependency of references when saving
                foreach (CameraDataObject camera in helper.Broker[typeof(CameraDataObject)])
                {
                    if (camera.AudioDevice != null)
                    {
                        // DiBos cameras keep their audio link; only foreign cameras pointing at a
                        // DiBos server lose it.
                        if (!(camera is DiBosCameraDataObject))
                        {
                            if (camera.AudioDevice.Parent is DiBosServerDeviceDataObject)
                            {
                                camera.AudioDevice = null;
                            }
                        }
                    }
                }
                return true; //success
            }

            // Version 3 upgrade removes every DiBos device from the store.
            if (majorVersion == 3)  // from 3 to 4
            {
                UpgradeV3(helper.Broker);
                return true;
            }

            // Any other version is reported as not upgradable.
            return false;
        }

        public bool ReintegrateBranch(MigrationHelper helper, int sourceMajorVersion, string sourceBranch, out int resultingVersion)
        {
            // Branch reintegration is never supported by this package.
            resultingVersion = -1;
            return false;
        }

        internal static void UpgradeV3(IObjectBroker objectBroker)
        {
            // If there is any DiBos devices in the configuration that has to be removed.
            List<Devices.DeviceDataObject> listHasOne = new List<Devices.DeviceDataObject>();
            // All devices are copied into a list first so the broker collections are not changed
            // while they are being enumerated.
            listHasOne.AddRange(objectBroker[typeof(DiBosCameraDataObject)].Cast<Devices.DeviceDataObject>());
            listHasOne.AddRange(objectBroker[typeof(DiBosInputDataObject)].Cast<Devices.DeviceDataObject>());
            listHasOne.AddRange(objectBroker[typeof(DiBosRelayDataObject)].Cast<Devices.DeviceDataObject>());
            // Servers come last so their child cameras, inputs and relays are removed before the
            // owner.
            listHasOne.AddRange(objectBroker[typeof(DiBosServerDeviceDataObject)].Cast<Devices.DeviceDataObject>());
            foreach (var device in listHasOne)
            {
                objectBroker.Remove(device);
            }
        }
    }
}
