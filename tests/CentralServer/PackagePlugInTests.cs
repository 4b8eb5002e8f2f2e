/*
 * Checks that the data packages named in the server's plug-in list install into a new file-based
 * repository. LoadListedPackages, also used by UpgradeOnStartTests, reads CentralServerPlugins.xml
 * next to the test assembly and loads only the entries whose file name starts with
 * ObjectRepository.Packages. The test then installs the schema inside a transaction and looks for
 * the packages' PackageInfo records.
 */
using System;
using System.IO;
using System.Linq;
using Ixdalin.RuntimeExtension;
using ObjectRepository;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.Tools;
using ObjectRepository.TypeSystem.MetaData;
using Xunit;

namespace Ixdalin.Tests.CentralServer
{
    public class PackagePlugInTests : IDisposable
    {
        /// <summary>
        /// A temporary repository file with a GUID in its name, deleted again in Dispose.
        /// </summary>
        private readonly string file = Path.Combine(Path.GetTempPath(), "p1pkg_" + Guid.NewGuid().ToString("N") + ".gartevo");

        public void Dispose() => File.Delete(file);

        /// <summary>
        /// Loads the data packages of P1's plug-in list as the server loads them (the repository access itself,
        /// which opens the server's database on load, is left out).
        /// </summary>
        internal static void LoadListedPackages()
        {
            var loader = new XmlBatchLoader();
            string list = Path.Combine(Path.GetDirectoryName(typeof(PackagePlugInTests).Assembly.Location), "CentralServerPlugins.xml");
            // The prefix filter skips every listed plug-in that is not a data package.
            foreach (string plugIn in loader.LoadPlugInList(list).Where(p => Path.GetFileName(p).StartsWith("ObjectRepository.Packages")))
                loader.LoadPlugIn(plugIn);
        }

        [Fact]
        public void DataPackagesOfTheServerPlugInListAreInstalledIntoTheConfiguration()
        {
            LoadListedPackages();
            // DirectFileAccess storage opened on the temporary path gives a blank repository for
            // the schema install.
            var storageManager = new StorageManager(new FileStorage(FileStorageAccessEnum.DirectFileAccess, null));
            storageManager.Open(file);
            using (var broker = new ObjectBroker(storageManager))
            using (broker.Transaction.Begin())
            {
                // InstallSchema must succeed; afterwards each of the three named packages has a
                // PackageInfo row and no further upgrade is reported as required.
                Assert.True(SchemaTool.InstallSchema(broker));
                foreach (string package in new[] { "AtmPackage", "PosBridgePackages", "SmtpPackage" })
                    Assert.NotNull(broker[typeof(PackageInfo)].Filter("PackageName", package).GetFirst());
                Assert.False(SchemaTool.IsUpgradeRequired(broker));
            }
            storageManager.Close();
        }
    }
}
