/*
 * Checks that when a new package shows up on a server database, the upgrade keeps only the
 * activated configuration. The test builds a file repository with the listed packages and the test
 * package, commits one item and marks that version as current. It then commits a second item and
 * registers LatePlugInPackage before calling UpgradeDatabase. Reading the database again must find
 * only the first item.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ixdalin.Tests.ObjectRepository;
using ObjectRepository;
using ObjectRepository.Packages.Core;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.Tools;
using ObjectRepository.TypeSystem;
using ObjectRepository.Vms;
using MigrationHelper = ObjectRepository.TypeSystem.MigrationHelper;
using Xunit;

namespace Ixdalin.Tests.CentralServer
{
    /// <summary>
    /// A version 1.0 package that installs nothing and refuses upgrade and branch reintegration, so
    /// its only effect is being unknown to the existing database.
    /// </summary>
    [DataPackage(MajorVersion = 1, MinorVersion = 0)]
    public class LatePlugInPackage : IDataPackage
    {
        public void Install(ObjectBroker broker) { }
        public bool Upgrade(MigrationHelper helper, int newMajorVersion) { return false; }
        public bool ReintegrateBranch(MigrationHelper helper, int sourceMajorVersion, string sourceBranch, out int resultingVersion)
        {
            // With a false return the out value is still required; -1 is given.
            resultingVersion = -1;
            return false;
        }
    }

    public class UpgradeOnStartTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "p1up_" + Guid.NewGuid().ToString("N"));

        public void Dispose() => Directory.Delete(folder, true);

        /// <summary>
        /// Each call commits its own transaction, so every added item ends up in a newer stored
        /// version.
        /// </summary>
        private static void Add(ObjectBroker broker, string name)
        {
            using (broker.Transaction.Begin())
            {
                broker.Add(new RepositoryTestItem { Name = name });
                broker.Transaction.Commit();
            }
        }

        [Fact]
        public void PackageAddedToTheServerDropsChangesMadeAfterTheActivatedVersion()
        {
            var access = new ObjectRepositoryAccessDefaultImpl();
            PackagePlugInTests.LoadListedPackages();
            // Registered before the schema install so the RepositoryTestItem type exists in the
            // database.
            TypeManager.RegisterPackage(typeof(RepositoryTestPackage));
            Directory.CreateDirectory(folder);
            var storageManager = new StorageManager(new FileStorage(FileStorageAccessEnum.DirectFileAccess, null));
            storageManager.Open(Path.Combine(folder, "elements.gartevo"));
            var broker = new ObjectBroker(storageManager);
            using (broker.Transaction.Begin())
            {
                SchemaTool.InstallSchema(broker);
                broker.Transaction.Commit();
            }
            Add(broker, "activated");
            using (broker.Transaction.Begin())
            {
                // Activation as the config client does it: the saved version becomes the current configuration.
                broker[typeof(CurrentConfigVersion)].GetFirst<CurrentConfigVersion>().Set("anna", storageManager.LatestVersion);
                broker.Transaction.Commit();
            }
            // Committed after activation, so this item is newer than the current configuration
            // version.
            Add(broker, "saved, not activated");

            // Registering after the database was built is what gives UpgradeDatabase a new package
            // to handle.
            TypeManager.RegisterPackage(typeof(LatePlugInPackage));
            Assert.True(access.UpgradeDatabase(storageManager));

            var names = new List<string>();
            // A new broker reads the upgraded storage rather than the first broker's view of it.
            using (var reread = new ObjectBroker(storageManager))
            using (reread.Transaction.Begin())
                foreach (RepositoryTestItem item in reread[typeof(RepositoryTestItem)])
                    names.Add(item.Name);
            // Only the activated item survives; the one saved after activation is gone.
            Assert.Equal(new[] { "activated" }, names);
            storageManager.Close();
        }
    }
}
