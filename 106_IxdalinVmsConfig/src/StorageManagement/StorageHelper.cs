/*
 * Matches drives reported by an NVR against saved storage items and creates new items for drives
 * that have no match. Both lookups scan the collection in order and return the first match or
 * null. DriveExists is just the null test of the drive-letter lookup.
 */
using Ixdalin.Vms.Server.ServerInfo;

namespace Ixdalin.Vms.Config.StorageManagement
{
    using System;
    using ObjectRepository.Packages.Nvr;
    using ObjectRepository.Packages.Core;

    internal class StorageHelper
    {
        public static bool DriveExists(RemotableDriveInfo drive, ValueCollection<StorageDataItem> savedStorage)
        {
            return GetStorageForDrive(drive, savedStorage) != null;
        }

        public static StorageDataItem GetStorageForDrive(RemotableDriveInfo drive, ValueCollection<StorageDataItem> savedStorage)
        {
            foreach (StorageDataItem storage in savedStorage)
            {
                // Only the first character of the drive name is compared, case-sensitively. For
                // example, drive "D:\" matches any path starting with "D".
                if (storage.Path.IndexOf(drive.Name[0]) == 0)
                {
                    return storage;
                }
            }
            return null;
        }

        public static StorageDataItem GetStorageForUncPath(string uncPath, ValueCollection<StorageDataItem> savedStorage)
        {
            foreach (StorageDataItem storage in savedStorage)
            {
                // The paths must be equal after trimming surrounding whitespace, and the
                // comparison is case-sensitive.
                if (storage.Path.Trim() == uncPath.Trim())
                {
                    return storage;
                }
            }
            return null;
        }

        public static StorageDataItem CreateAndAddStorageDataItem(RemotableDriveInfo drive, NvrObject nvr)
        {
            StorageDataItem item = new StorageDataItem();
            // The item goes into nvr.Storages, the NVR's own collection, before its fields are
            // filled.
            nvr.Storages.Add(item);

            item.Path = drive.Name;
            item.DisplayName = DriveInfoDisplayname(drive);
            // Converts bytes to GiB, so 536870912000 bytes gives 500.0. A size of zero is stored
            // as AlmostNothing instead of 0.
            item.Size = drive.TotalSize == 0 ? AlmostNothing : drive.TotalSize / 1024.0 / 1024.0 / 1024.0;
            item.Free = drive.TotalFreeSpace == 0 ? AlmostNothing : drive.TotalFreeSpace / 1024.0 / 1024.0 / 1024.0;
            item.IsLocal = true;
            item.IsUsed = true;
            return item;
        }

        internal static string DriveInfoDisplayname(RemotableDriveInfo drive)
        {
            // For example, label "Data" with name "D:\" gives "Data (D:)".
            return string.Format("{0} ({1})", drive.VolumeLabel, drive.Name.Replace("\\", string.Empty));
        }

        private const Double AlmostNothing = 0.00000000001;
    }
}
