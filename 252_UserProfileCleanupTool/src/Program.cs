using ObjectRepository.Packages.UserManagement;
using ObjectRepository;
using System;
using System.Collections.Generic;
using System.Linq;
using ObjectRepository.Storage;
using Ixdalin.Utilities;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.TypeSystem;
using System.IO;

namespace UserProfileCleanupTool
{
    /// <summary>
    /// Entry point: parses arguments, verifies the file can be opened exclusively, then counts and
    /// optionally removes unreferenced user profiles.
    /// </summary>
    internal class Program
    {
        private static void Main(string[] args)
        {
            var ca = new CmdLineArguments();

            if (!ca.Parse(args))
            {
                // Parse is expected to report bad arguments through Usage, so nothing more is
                // printed here.
                return;
            }

            // get info about the file
            var fileInfo = new FileInfo(ca.FilePath);

            // print header lines
            System.Console.WriteLine($"Configuration file path: {fileInfo.FullName}");
            System.Console.WriteLine($"Keep LDAP user-profiles: {ca.KeepLdapUserProfiles}");
            System.Console.WriteLine($"         Read-only mode: {ca.ReadOnly}");
            System.Console.WriteLine();
            
            // check if the file exists
            if (!File.Exists(fileInfo.FullName))
            {
                System.Console.WriteLine($"The file \"{ca.FilePath}\" does not exist.");
                return;
            }

            // check if the file can be accessed with read-only or with read-write access
            var neededAccessFlags = ca.ReadOnly ? FileAccess.Read : FileAccess.ReadWrite;
            // The file is opened with FileShare.None, so this also fails when another process
            // holds the file open, even just for reading.
            if (!IsFileAccessible(fileInfo, neededAccessFlags, out Exception caughtException))
            {
                System.Console.WriteLine($"Cannot open file \"{ca.FilePath}\" - error message: {caughtException.Message}");
                System.Console.WriteLine();
                if (caughtException is System.UnauthorizedAccessException)
                {
                    // Possible reason:
                    // Access rights of the logged in Windows user account don't allow read and/or write access to the file
                    // and/or the directory where the file is located.
                    // Solution: Run the tool with a user account that has write access, e.g.  a Windows administrator.
                    System.Console.WriteLine($"Hint: This application should be started from a CMD console window with admin permissions.");
                }
                else if (caughtException is System.IO.IOException)
                {
                    // Possible reason:
                    // The GARTEVO Central Server service is running and keeps the config file opened and locked.
                    // Therefore the app cannot open the file for read-write access.
                    // Solution: Stop the GARTEVO Central Server service before running this app.
                    System.Console.WriteLine($"Hint: If the file is in use by the GARTEVO Central Server service then please stop that service.");
                }

                return;
            }

            // now use the object-provider-framework to read or modify the config file
            // and catch any special exception that might be thrown inside the code
            RepositoryAccess.RegisterDataPackages();
            // The connection must be set before the first RepositoryAccess.Latest call, because
            // the broker and storage are created once and cached with whatever path is current
            // then.
            Ixdalin.Configuration.ConfigurationMode.SetFileConnection(fileInfo.FullName);
            try
            {
                // get the latest broker instance
                using (IObjectBroker latestBroker = RepositoryAccess.Latest)
                {
                    // Analyse the DataObjects in the config file
                    DataObjectStats stats = AnalyseUserProfileDataObjects(latestBroker);

                    System.Console.WriteLine($"Found {stats.UserGroupCount} UserGroupBase-DataObjects.");
                    System.Console.WriteLine($"Found {stats.UserCount} User-DataObjects");
                    System.Console.WriteLine($"Found {stats.UserProfileCount} UserProfile-DataObjects in total.");
                    System.Console.WriteLine($"{stats.UnreferencedUserProfileCount} UserProfile-DataObjects are not referenced.");
                    System.Console.WriteLine($"{stats.LdapUserProfileCount} of the unreferenced UserProfile-DataObjects belong to LDAP users.");
                    System.Console.WriteLine();

                    if (ca.ReadOnly)
                    {
                        // Mirrors the LDAP filter used for removal, so the preview count matches
                        // what write mode would remove; LdapUserProfileCount counts only
                        // unreferenced profiles, so this never goes negative.
                        var countToBeRemoved = ca.KeepLdapUserProfiles ? 
                            stats.UnreferencedUserProfileCount - stats.LdapUserProfileCount
                            : stats.UnreferencedUserProfileCount;
                        System.Console.WriteLine($"In write-mode, {countToBeRemoved} unreferenced UserProfileDataObjects would be removed.");
                        System.Console.WriteLine("The app would not activate the latest configuration that results from any removal of DataObjects.");
                        // Returning inside the using block still disposes the broker, but no
                        // transaction is persisted, so the file stays unchanged.
                        return;
                    }

                    // remove unreferenced UserProfile-DataObjects from the config file
                    var removeCount = RemovedUnreferencedUserProfileDataObjects(latestBroker, !ca.KeepLdapUserProfiles);

                    // print stats and suggestions
                    if (removeCount > 0)
                    {
                        System.Console.WriteLine($"Removed {removeCount} unreferenced UserProfileDataObjects from the GARTEVO configuration.");
                        System.Console.WriteLine();
                        System.Console.WriteLine($"Please restart the GARTEVO Central Server and activate the modified configuration.");
                        System.Console.WriteLine($"This config-activation must be done before installing a new version of GARTEVO, ");
                        System.Console.WriteLine($"because a new version of GARTEVO discards all non-activated changes of the configuration ");
                        System.Console.WriteLine($"before migrating the configuration to the database schema of the new GARTEVO version.");
                    }
                    else
                    {
                        System.Console.WriteLine($"The app did not remove any UserProfileDataObjects. The GARTEVO configuration remains unchanged.");
                    }
                }
            }
            catch (ObjectRepository.RepositoryException repoEx)
            {
                System.Console.WriteLine($"ObjectRepository failed to access file \"{ca.FilePath}\" - error message: {repoEx.Message}");
                System.Console.WriteLine();
                System.Console.WriteLine($"Hint: This application should be started from a CMD console window with admin permissions.");
            }
        }

        #region private helper methods

        /// <summary>
        /// Checks if the specified file can be opened with the specified access flags.
        /// </summary>
        /// <param name="file">File to check.</param>
        /// <param name="access">Wanted access flags.</param>
        /// <returns>True if accessible; false if not.</returns>
        private static bool IsFileAccessible(FileInfo file, FileAccess access, out Exception caughtException)
        {
            // Stays null only when the method returns true, so callers may read Message only after
            // a false result.
            caughtException = null;
            try
            {
                // Opens and immediately closes the file; the probe does not hold a lock, so access
                // can still change before the repository opens the file.
                using (var stream = file.Open(FileMode.Open, access, FileShare.None))
                {
                    // just test if file can be accessed
                    stream.Close();
                }
            }
            catch (Exception ex) when(!Ixdalin.Utilities.ExceptionHandler.IsCritical(ex))
            {
                // access not possible
                caughtException = ex;
                return false;
            }

            // count be opened with specified access flags
            return true;
        }

        /// <summary>
        /// Despite their names, UserCount and UserGroupCount count only users and groups that
        /// reference a profile, not all of them.
        /// </summary>
        internal class DataObjectStats
        {
            public int UserCount { get; set; }

            public int UserGroupCount { get; set; }
            public int UserProfileCount { get; set; }
            public int LdapUserProfileCount { get; set; }
            public int UnreferencedUserProfileCount { get; set; }
        }

        /// <summary>
        /// Counts the UserGroupBase-, User- and UserProfile-DataObjects and the UserProfileDataObjects
        /// which are not referenced by any user or user group.
        /// </summary>
        /// <param name="latestBroker">Instance of ObjectBroker for "Latest" data status.</param>
        public static DataObjectStats AnalyseUserProfileDataObjects(IObjectBroker latestBroker)
        {
            // get all root DataObjects of the type "UserGroupBaseDataObject"
            var userGroupDataObjects = latestBroker[typeof(UserGroupBaseDataObject)].Cast<UserGroupBaseDataObject>();
            // A set is used so a profile shared by several users or groups is counted as
            // referenced only once.
            var userProfileObjectIdSet = new HashSet<Guid>();
            int countUserGroupsWithProfile = 0;
            foreach (var Item in userGroupDataObjects)
            {
                var userProfileStatistics = Item.UserProfile;
                if (userProfileStatistics != null)
                {
                    Guid userProfileObjectId = (Guid)DataObject.GetObjectId(userProfileStatistics);
                    userProfileObjectIdSet.Add(userProfileObjectId);  // mark this UserProfile-DataObject as referenced
                    // Counts references, not distinct profiles; with two groups sharing one
                    // profile this is 2 while the set holds 1 id.
                    ++countUserGroupsWithProfile;
                }
            }

            // all root DataObjects of the type "UserDataObject"
            var userDataObjects = latestBroker[typeof(UserDataObject)].Cast<UserDataObject>();
            int countUsersWithProfile = 0;
            foreach (var userDataObject in userDataObjects)
            {
                var userProfileObj = userDataObject.UserProfile;
                if (userProfileObj != null)
                {
                    Guid userProfileObjectId = (Guid)DataObject.GetObjectId(userProfileObj);
                    userProfileObjectIdSet.Add(userProfileObjectId);  // mark this UserProfile-DataObject as referenced
                    ++countUsersWithProfile;
                }
            }

            // all root DataObjects of the type "UserProfileDataObject"
            var userProfileDataObjects = latestBroker[typeof(UserProfileDataObject)].Cast<UserProfileDataObject>();
            int countUserProfileDataObjects = 0;
            int countLdapUserProfileDataObjects = 0;
            int countUnreferencedUserProfileDataObjects = 0;
            foreach (var Item in userProfileDataObjects)
            {
                ++countUserProfileDataObjects;
                Guid userProfileObjectId = (Guid)DataObject.GetObjectId(Item);
                if (!userProfileObjectIdSet.Contains(userProfileObjectId))
                {
                    ++countUnreferencedUserProfileDataObjects;

                    var profileKey = Item.ProfileKey;
                    // A non-empty ProfileKey marks a profile as belonging to an LDAP user; only
                    // unreferenced profiles are counted here.
                    if (!string.IsNullOrEmpty(profileKey))
                    {
                        ++countLdapUserProfileDataObjects;
                    }
                }
            }

            return new DataObjectStats()
            {
                UserCount = countUsersWithProfile,
                UserGroupCount = countUserGroupsWithProfile,
                UserProfileCount = countUserProfileDataObjects,
                LdapUserProfileCount = countLdapUserProfileDataObjects,
                UnreferencedUserProfileCount = countUnreferencedUserProfileDataObjects
            };
        }

        /// <summary>
        /// Removes all UserProfileDataObjects which are not referenced by any user or user group.
        /// </summary>
        /// <param name="latestBroker">Instance of ObjectBroker for "Latest" data status.</param>
        /// <param name="includeLdapUserProfiles">Specifies whether unreferenced UserProfileDataObjects for
        /// LDAP users shall be deleted (if true) or not (if false).</param>
        public static int RemovedUnreferencedUserProfileDataObjects(
            IObjectBroker latestBroker,
            bool includeLdapUserProfiles)
        {
            // remove all unreferenced UserProfile-DataObjects
            IEnumerable<UserProfileDataObject> unreferencedUserProfiles =
                GetUnreferencedUserProfileDataObjects(latestBroker, includeLdapUserProfiles);
            int countRemovedDataObjects = 0;
            // Each Remove runs while the lazy iterator is still enumerating the broker's
            // UserProfile objects, so removal relies on the broker tolerating changes during that
            // enumeration.
            foreach (var Item in unreferencedUserProfiles)
            {
                latestBroker.Remove(Item);
                ++countRemovedDataObjects;
            }

            // make the removal effective by committing teh transaction and restarting it
            if (latestBroker.Transaction.IsDirty)
            {
                latestBroker.Transaction.Persist();
                // Invalidate follows Persist so the broker's transaction is restarted after the
                // commit.
                latestBroker.Transaction.Invalidate();
            }

            return countRemovedDataObjects;
        }

        /// <summary>
        /// Enumerates all UserProfileDataObjects which are a root DataObject in the specified config-file AND which are not referenced by any user or user group.
        /// </summary>
        /// <param name="broker">Instance of ObjectBroker for "Latest" data status.</param>
        /// <param name="includeLdapUserProfiles">Specifies whether unreferenced UserProfileDataObjects for
        /// LDAP users shall be included (if true) or not (if false).</param>
        /// <returns>Enumeration of unreferenced UserProfileDataObjects.</returns>
        public static IEnumerable<UserProfileDataObject> GetUnreferencedUserProfileDataObjects(
            IObjectBroker broker,
            bool includeLdapUserProfiles)
        {
            // get all root DataObjects of the type "UserGroupBaseDataObject"
            var userGroupDataObjects = broker[typeof(UserGroupBaseDataObject)].Cast<UserGroupBaseDataObject>();
            var userProfileObjectIdSet = new HashSet<Guid>();
            foreach (var Item in userGroupDataObjects)
            {
                var userProfile = Item.UserProfile;
                if (userProfile != null)
                {
                    Guid userProfileObjectId = (Guid)DataObject.GetObjectId(userProfile);
                    userProfileObjectIdSet.Add(userProfileObjectId);
                }
            }

            // get all root DataObjects of the type "UserDataObject"
            var userDataObjects = broker[typeof(UserDataObject)].Cast<UserDataObject>();
            foreach (var userDataObject in userDataObjects)
            {
                var userProfile = userDataObject.UserProfile;
                if (userProfile != null)
                {
                    Guid userProfileObjectId = (Guid)DataObject.GetObjectId(userProfile);
                    userProfileObjectIdSet.Add(userProfileObjectId);
                }
            }

            // get all root DataObjects of the type "UserProfileDataObject" and their id
            var userProfileDataObjects = broker[typeof(UserProfileDataObject)].Cast<UserProfileDataObject>();

            foreach (var userProfileDataObject in userProfileDataObjects)
            {
                Guid userProfileObjectId = (Guid)DataObject.GetObjectId(userProfileDataObject);
                if (userProfileObjectIdSet.Contains(userProfileObjectId))
                {
                    // Holds true when any user or user group points at this profile id, even if
                    // that reference is the only one.
                    continue;  // this UserProfile-DataObject is referenced by any UserDataObject or UserGroupBaseDataObject -> ignore it
                }

                // An empty or null ProfileKey counts as non-LDAP, so such profiles are removed in
                // either mode.
                if (!includeLdapUserProfiles && !string.IsNullOrEmpty(userProfileDataObject.ProfileKey))
                {
                    continue; // this UserProfile-DataObject has the non-empty property ProfileKey = the LDAP-Guid of an LDAP user -> don't include it for LDAP users
                }

                // this root DataObject is not referenced anywhere
                // -> return it to the caller
                yield return userProfileDataObject;
            }
        }

        #endregion

    }
}
