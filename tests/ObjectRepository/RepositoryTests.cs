/*
 * Tests of the object repository's storage: persistence after commit and rollback, unique members,
 * element sets passed between proxy and service, reading SOAP data that holds binary-formatted
 * values, upgrading a stored package version, and offsets in memory-mapped views. The package and
 * data classes at the top exist only for these tests: a package whose hooks do nothing, an item
 * with two unique members, and two versions of one package that share their type keys. xUnit
 * creates a new RepositoryTests instance for each test, so every test gets its own temporary file,
 * which Dispose deletes afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization.Formatters.Soap;
using System.Text;
using ObjectRepository;
using ObjectRepository.Serialization.Soap;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.Tools;
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.MetaData;
using Xunit;

namespace Ixdalin.Tests.ObjectRepository
{
    /// <summary>
    /// A minimal package at version 1.0: Install does nothing, Upgrade reports that it did not
    /// upgrade, and ReintegrateBranch reports failure with a resulting version of -1.
    /// </summary>
    [DataPackage(MajorVersion = 1, MinorVersion = 0)]
    public class RepositoryTestPackage : IDataPackage
    {
        public void Install(ObjectBroker broker) { }
        public bool Upgrade(MigrationHelper helper, int newMajorVersion) { return false; }
        public bool ReintegrateBranch(MigrationHelper helper, int sourceMajorVersion, string sourceBranch, out int resultingVersion)
        {
            resultingVersion = -1;
            return false;
        }
    }

    [DataClass(typeof(RepositoryTestPackage), SecurityCheck = Secured.None)]
    public class RepositoryTestItem : DataObject
    {
        /// <summary>
        /// Name is an instant unique member, so a duplicate throws UniqueException as soon as it is
        /// set; Number is unique as well, but a clash only shows when the transaction commits.
        /// </summary>
        [DataMember, Unique(Instant = true)]
        public string Name
        {
            // The accessor passes its own method as the key of the DataObject indexer, and the
            // setter does the same, so both address one stored member.
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember, Unique]
        public int Number
        {
            get { return (int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }
    }

    // Two versions of one package (same keys): version 1 stored the item's text as Title,
    // version 2 calls it Caption and moves the stored values over in its upgrade step.
    [DataPackage(TypeKey = "MigrationTestPackage", MajorVersion = 1, MinorVersion = 0)]
    public class MigrationTestPackageV1 : RepositoryTestPackage { }

    /// <summary>
    /// Its explicit type key equals the class name of the version 2 item, which is what lets the
    /// upgrade find the old stored items.
    /// </summary>
    [DataClass(typeof(MigrationTestPackageV1), TypeKey = "MigrationTestItem", SecurityCheck = Secured.None)]
    public class MigrationTestItemV1 : DataObject
    {
        [DataMember]
        public string Title
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }
    }

    [DataPackage(TypeKey = "MigrationTestPackage", MajorVersion = 2, MinorVersion = 0)]
    public class MigrationTestPackageV2 : IDataPackage
    {
        public void Install(ObjectBroker broker) { }
        /// <summary>
        /// Upgrades only to major version 2 and returns false for any other target.
        /// </summary>
        public bool Upgrade(MigrationHelper helper, int newMajorVersion)
        {
            if (newMajorVersion != 2)
                return false;
            // MigrationTestItem has no Title property, so the old member's code is built from the
            // package key, class key, member name and type; its stored values are copied into
            // Caption.
            helper.MemberCopy(typeof(MigrationTestItem), "Caption", TypeManager.CreateMemberCode("MigrationTestPackage", "MigrationTestItem", "Title", typeof(string)));
            return true;
        }
        public bool ReintegrateBranch(MigrationHelper helper, int sourceMajorVersion, string sourceBranch, out int resultingVersion)
        {
            resultingVersion = -1;
            return false;
        }
    }

    [DataClass(typeof(MigrationTestPackageV2), SecurityCheck = Secured.None)]
    public class MigrationTestItem : DataObject
    {
        [DataMember]
        public string Caption
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }
    }

    public class RepositoryTests : IDisposable
    {
        /// <summary>
        /// The name is unique for each test instance, so tests never share a file.
        /// </summary>
        private readonly string file = Path.Combine(Path.GetTempPath(), "or247_" + Guid.NewGuid().ToString("N") + ".gartevo");

        public RepositoryTests()
        {
            // Registration happens before any test opens storage or creates a broker.
            TypeManager.RegisterPackage(typeof(RepositoryTestPackage));
        }

        public void Dispose()
        {
            File.Delete(file);
        }

        private StorageManager OpenStorage()
        {
            // Opens the test file with direct file access; every call gives a new StorageManager
            // on the same file.
            var storageManager = new StorageManager(new FileStorage(FileStorageAccessEnum.DirectFileAccess, null));
            storageManager.Open(file);
            return storageManager;
        }

        /// <summary>
        /// Each item gets a transaction of its own, so commit decides alone whether this one item
        /// is stored.
        /// </summary>
        private static void Add(ObjectBroker broker, string name, int number, bool commit)
        {
            using (broker.Transaction.Begin())
            {
                broker.Add(new RepositoryTestItem { Name = name, Number = number });
                if (commit)
                    broker.Transaction.Commit();
                else
                    broker.Transaction.Rollback();
            }
        }

        /// <summary>
        /// The names are read inside a transaction and sorted, so assertions do not depend on the
        /// order of enumeration.
        /// </summary>
        private static List<string> Names(ObjectBroker broker)
        {
            var names = new List<string>();
            using (broker.Transaction.Begin())
                foreach (RepositoryTestItem item in broker[typeof(RepositoryTestItem)])
                    names.Add(item.Name);
            names.Sort();
            return names;
        }

        [Fact]
        public void CommittedDataIsThereAfterReopenAndRolledBackDataIsNot()
        {
            // The first broker is disposed before the file is opened again, so the second broker
            // reads only what was written to the file.
            using (var broker = new ObjectBroker(OpenStorage()))
            {
                Add(broker, "kept", 1, true);
                Add(broker, "dropped", 2, false);
            }

            using (var broker = new ObjectBroker(OpenStorage()))
                Assert.Equal(new[] { "kept" }, Names(broker));
            // The data clusters of a format 5 file are encrypted: the stored name is not in the file as text.
            Assert.DoesNotContain("kept", Encoding.Unicode.GetString(File.ReadAllBytes(file)));
        }

        [Fact]
        public void DuplicateUniqueValuesAreRefused()
        {
            // The item "a" with number 1 is committed first; the clashes below are tested against
            // it.
            using (var broker = new ObjectBroker(OpenStorage()))
            {
                Add(broker, "a", 1, true);
                using (broker.Transaction.Begin())
                {
                    var item = new RepositoryTestItem();
                    broker.Add(item);
                    // An instant unique member refuses the value when it is set ...
                    Assert.Throws<UniqueException>(() => item.Name = "a");
                    // ... the others when the data is stored, reported with the clashing element.
                    item.Name = "b";
                    // Number 1 equals the committed item's number; Name "b" is free, so only
                    // Number makes the commit fail.
                    item.Number = 1;
                    var conflict = Assert.Throws<ConcurrencyException>(() => broker.Transaction.Commit());
                    Assert.NotEmpty(conflict.ElementData);
                }
                // The failed transaction's block ends without a commit, and only the first item
                // remains.
                Assert.Equal(new[] { "a" }, Names(broker));
            }
        }

        /// <summary>
        /// Hands out the same provider on every call, so the service works on the test's one
        /// storage.
        /// </summary>
        private class SingleProviderFactory : IElementProviderFactory
        {
            private readonly IElementProvider provider;
            public SingleProviderFactory(IElementProvider provider) { this.provider = provider; }
            public IElementProvider CreateElementProvider() { return provider; }
        }

        [Fact]
        public void ElementSetsTravelInBinaryPortionsBetweenProxyAndService()
        {
            using (var storage = OpenStorage())
            {
                var service = new ElementService(new SingleProviderFactory(storage), null);
                // One proxy stores (its element set is sent in portions and read back by the service),
                // the other reads (the service's sets come back in portions).
                using (var writer = new ObjectBroker(new ElementProviderProxy(service)))
                using (var reader = new ObjectBroker(new ElementProviderProxy(service)))
                {
                    // The writer commits through its own proxy; the reader, a separate broker on a
                    // second proxy, still finds the item through the shared service.
                    Add(writer, "over the wire", 7, true);
                    Assert.Equal(new[] { "over the wire" }, Names(reader));
                }
            }
        }

        [Fact]
        public void SoapFormattedHashtableIsReadWithItsBinaryFormattedValue()
        {
            // The color 10, 20, 30, 40 is binary-serialized into a byte array, and that array is
            // stored under the key "Color" in a SOAP-serialized Hashtable.
            var color = Color.FromArgb(10, 20, 30, 40);
            var blob = new MemoryStream();
            new BinaryFormatter().Serialize(blob, color);
            var soap = new MemoryStream();
            new SoapFormatter().Serialize(soap, new Hashtable { { "Color", blob.ToArray() } });

            Assert.True(SoapFormatterMigrator.TryDeserialize(soap.ToArray(), "Color", out object value));
            // The comparison goes through ToArgb because Color equality also compares how a color
            // was made, not only its channel values.
            Assert.Equal(color.ToArgb(), ((Color)value).ToArgb());
            // A key that is not in the table returns false.
            Assert.False(SoapFormatterMigrator.TryDeserialize(soap.ToArray(), "Missing", out value));
        }

        [Fact]
        public void OlderStoredPackageVersionIsUpgradedByThePackagesStepAndRecordedAsNewVersion()
        {
            // The type registry holds one version of a package per process: version 1 writes in a domain of its own.
            var domain = AppDomain.CreateDomain("version1", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
            try
            {
                // The file path travels as domain data, because the callback takes no arguments.
                domain.SetData("file", file);
                domain.DoCallBack(StoreWithVersion1);
            }
            finally
            {
                // Unloading the version 1 domain comes before version 2 is registered and the file
                // is opened again in this domain.
                AppDomain.Unload(domain);
            }

            TypeManager.RegisterPackage(typeof(MigrationTestPackageV2));
            using (var broker = new ObjectBroker(OpenStorage()))
            {
                using (broker.Transaction.Begin())
                {
                    // UpgradeSchema must report an upgrade and is committed; the next transaction
                    // then sees the Title value under Caption and version 2 recorded in the
                    // package's PackageInfo.
                    Assert.True(SchemaTool.UpgradeSchema(broker));
                    broker.Transaction.Commit();
                }
                using (broker.Transaction.Begin())
                {
                    var item = (MigrationTestItem)broker[typeof(MigrationTestItem)].GetFirst();
                    Assert.Equal("stored by version 1", item.Caption);
                    var info = (PackageInfo)broker[typeof(PackageInfo)].Filter("PackageName", "MigrationTestPackage").GetFirst();
                    Assert.Equal(2, info.MajorVersion);
                }
            }
        }

        [Fact]
        public void AMappedViewStartsAtTheOffsetItIsAskedFor()
        {
            // Six bytes from 10 to 15; a view at offset 2 covers the last 4 bytes and begins with
            // the byte 12.
            File.WriteAllBytes(file, new byte[] { 10, 11, 12, 13, 14, 15 });
            // The mapped-file type is looked up by its full name in the storage assembly and
            // called through reflection.
            Type mappedFileType = typeof(FileStorage).Assembly.GetType("ObjectRepository.Storage.FileStorage.MemoryMappedFileWin32");
            using (var mappedFile = (IDisposable)mappedFileType.GetMethod("CreateFromFile").Invoke(null, new object[] { file }))
            using (var view = (Stream)mappedFileType.GetMethod("CreateViewStreamWin32").Invoke(mappedFile, new object[] { 2 }))
            {
                Assert.Equal(4, view.Length);
                Assert.Equal(12, view.ReadByte());
            }
        }

        /// <summary>
        /// Runs inside the version 1 domain: it registers version 1, installs its schema, stores
        /// one item and commits.
        /// </summary>
        private static void StoreWithVersion1()
        {
            TypeManager.RegisterPackage(typeof(MigrationTestPackageV1));
            var storageManager = new StorageManager(new FileStorage(FileStorageAccessEnum.DirectFileAccess, null));
            storageManager.Open((string)AppDomain.CurrentDomain.GetData("file"));
            using (var broker = new ObjectBroker(storageManager))
            using (broker.Transaction.Begin())
            {
                SchemaTool.InstallSchema(broker);
                broker.Add(new MigrationTestItemV1 { Title = "stored by version 1" });
                broker.Transaction.Commit();
            }
        }
    }
}
