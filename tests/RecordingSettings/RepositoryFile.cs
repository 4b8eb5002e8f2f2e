/*
 * Runs one test against a fresh configuration file in its own temp directory. A wiring file maps
 * Permissions to NoRestrictions and is pushed as the service provider context, and the core
 * packages are registered. The file is then filled inside a transaction and persisted, edited
 * through Sta.Run and persisted again. It is reopened with a new storage and broker for check, so
 * check sees only what reached the file. The directory is deleted at the end.
 */
using System;
using System.IO;
using Ixdalin.IoCServiceProvider;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;

namespace Ixdalin.Tests.RecordingSettings
{
    /// <summary>A configuration file of the test's own: filled, edited through the page's classes (changes persisted), then read back.</summary>
    internal static class RepositoryFile
    {
        public static void Run(Action<ObjectBroker> fill, Action<ObjectBroker> edit, Action<ObjectBroker> check)
        {
            // The GUID suffix keeps repeated or parallel runs from sharing a file.
            string dir = Path.Combine(Path.GetTempPath(), "rec_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string wiring = Path.Combine(dir, "wiring.xml");
            File.WriteAllText(wiring, $"<objects><object id='Permissions' type='{typeof(ConfigClientExtensions.NoRestrictions).FullName}, Ixdalin.Tests'/></objects>");
            ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[] { "file:///" + wiring });
            RegisterCorePackages.Register();
            string file = Path.Combine(dir, "elements.gartevo");
            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(file);
                using (var broker = new ObjectBroker(storage))
                {
                    broker.Transaction.Begin();
                    fill(broker);
                    // Persisting before the edit means the edit starts from stored objects, and
                    // its own changes are written by the second Persist.
                    broker.Transaction.Persist();
                    Sta.Run(() => edit(broker));
                    broker.Transaction.Persist();
                }
            }
            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(file);
                using (var saved = new ObjectBroker(storage))
                {
                    saved.Transaction.Begin();
                    check(saved);
                }
            }
            Directory.Delete(dir, true);
        }
    }
}
