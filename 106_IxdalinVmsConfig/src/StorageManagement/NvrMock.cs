using Ixdalin.Vms.Server.ServerInfo;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.TypeSystem;
using log4net;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Ixdalin.Vms.Config.StorageManagement
{
    [DataPackage(MajorVersion = 1, MinorVersion = 0)]
    internal class NvrMockPackage : IDataPackage
    {
        public void Install(ObjectRepository.ObjectBroker broker)
        { }

        public bool Upgrade(MigrationHelper helper, int newMajorVersion)
        {
            return true;
        }

        public bool ReintegrateBranch(MigrationHelper helper,
           int newMajorVersion, string sourceBranch,
           out int resultingVersion)
        {
            resultingVersion = -1;
            // by default do not support reintegration
            return false;
        }
    }

    /// <summary>
    /// <para>
    /// Initialization of data object for demo IP cameras NVR devices.
    /// </para>
    /// </summary>
    [DataClass(typeof(NvrMockPackage))]
    internal class NvrMockDataObject : DeviceDataObject
    {
        [DataMember(typeof(StorageDataItem))]
        public ValueCollection<StorageDataItem> Storages
        {
            // Builds a fresh collection wrapper on each get, bound to the stored member data of
            // this object.
            get { return new ValueCollection<StorageDataItem>(base[MethodBase.GetCurrentMethod()], this); }
        }
    }

    /// <summary>
    /// <para>
    /// This class encapsulates access to the NVR recording structure independently of whether
    /// we are using the mock NVR or the real one.
    /// </para>
    /// </summary>
    internal class NvrObject
    {
        private NVRDataObject realNVR;
        private NvrMockDataObject mockNVR;

        public NvrObject(NVRDataObject realNVR)
        {
            this.realNVR = realNVR;
        }

        public NvrObject(NvrMockDataObject mockNVR)
        {
            this.mockNVR = mockNVR;
        }

        /// <summary>
        /// Reads from the real recorder when one was given, otherwise from the mock. It returns
        /// null only if the wrapped object itself was null.
        /// </summary>
        public ValueCollection<StorageDataItem> Storages
        {
            get
            {
                if (this.realNVR != null)
                {
                    return this.realNVR.Storages;
                }
                else if (this.mockNVR != null)
                {
                    return this.mockNVR.Storages;
                }
                return null;
            }
        }
    }

    /// <summary>
    /// <para>
    /// This class contains the logic to merge the available drives and the
    /// already configured recording structure on the given NVR.
    /// </para>
    /// </summary>
    internal class Merger
    {
        internal ILog logger = LogManager.GetLogger(typeof(Merger));
        private ValueCollection<StorageDataItem> storages;
        private NvrObject nvr;

        public Merger(NvrObject nvr)
        {
            this.nvr = nvr;
        }

        /// <summary>
        /// Method to fill recording structure with drive infos stored in
        /// parameter <see cref="localNVRDrives"/> and old drive infos stored in
        /// <see cref="savedStorages"/>. 
        /// </summary>
        /// <param name="localNVRDrives">Contains drive info fetched from NVR.</param>
        /// <param name="savedStorages">Contains already stored drive infos from recording structure.</param>
        /// <returns>Merged recording structure based on fetched and already stored drive informations.</returns>
        public ValueCollection<StorageDataItem> Merge(List<RemotableDriveInfo> localNVRDrives, ValueCollection<StorageDataItem> savedStorages)
        {
            // Logging is done before merging so the input state can be compared with the result
            // logged at the end.
            string drivesLog = "Remote drives: ";
            foreach (RemotableDriveInfo drive in localNVRDrives)
            {
                drivesLog += drive.Name + ", ";
            }
            logger.Debug(drivesLog);

            string storageLog = "Configured drives: ";
            foreach (StorageDataItem currentStorage in savedStorages)
            {
                storageLog += currentStorage.Path + ", ";
            }
            logger.Debug(storageLog);

            // Fülle die erkannten Festplatten in den
            // NVR Recording Storage
            storages = savedStorages;

            // Every saved entry that is not a UNC path ("\\" prefix) is treated as a removal
            // candidate. Entries matched by a reported drive are taken off the list below, so only
            // local drives that are no longer reported get deleted. UNC paths are never removed
            // here.
            List<StorageDataItem> storageToRemove = new List<StorageDataItem>();
            foreach (StorageDataItem storage in storages)
            {
                if (!storage.Path.StartsWith("\\\\"))
                {
                    storageToRemove.Add(storage);
                }
            }

            // Merge available drives with stored drives
            foreach (RemotableDriveInfo remoteDrive in localNVRDrives)
            {
                // Check if the disk is already configured.
                StorageDataItem savedStorage = StorageHelper.GetStorageForDrive(remoteDrive, storages);
                if (savedStorage == null)
                {
                    // New drives are added through nvr.Storages, not through the savedStorages
                    // argument. They appear in the returned list only if both refer to the same
                    // collection.
                    StorageHelper.CreateAndAddStorageDataItem(remoteDrive, nvr);
                }

                // Update recording structure and add the missing drive to local drives
                if (savedStorage != null)
                {
                    savedStorage.Path = remoteDrive.Name;
                    // Unlike new entries, a zero size is stored as 0 here, without the
                    // AlmostNothing substitute.
                    savedStorage.Free = remoteDrive.TotalFreeSpace / 1024.0 / 1024.0 / 1024.0;
                    savedStorage.Size = remoteDrive.TotalSize / 1024.0 / 1024.0 / 1024.0;
                    savedStorage.DisplayName = StorageHelper.DriveInfoDisplayname(remoteDrive);
                }

                // When savedStorage is null, List.Remove simply returns false, so new drives leave
                // the list unchanged.
                storageToRemove.Remove(savedStorage);
            }

            // Removal is done after the loop, so the collection being searched is not modified
            // while drives are still being matched.
            foreach (StorageDataItem unusedDrive in storageToRemove)
            {
                storages.Remove(unusedDrive);
            }

            string mergedStoragesLog = "Merged drives: ";
            foreach (StorageDataItem currentStorage in storages)
            {
                mergedStoragesLog += currentStorage.Path + ", ";
            }
            logger.Debug(mergedStoragesLog);

            return storages;
        }
    }
}
