/*
 * Runs one configuration page against a real repository file from start to finish. It writes a
 * wiring file with the chosen Bootstrap objects plus a NoRestrictions permissions object and
 * pushes it as the service context. Then it opens a new file, lets fill populate it and routes
 * repository access through a StoringAccess proxy, so a commit persists the broker. The extension
 * is loaded from a generated plug-in list, and the page is hosted in a form and handed to act.
 * Afterwards the file is reopened with a fresh broker, so check sees only what was persisted.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Ixdalin.IoCServiceProvider;
using Ixdalin.RuntimeExtension;
using Ixdalin.Vms.Config.Core;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.TypeSystem;
using ObjectRepository.Vms;

namespace Ixdalin.Tests.ConfigClientExtensions
{
    /// <summary>
    /// A configuration page as P4 loads it: the extension named in a plug-in list and loaded by the host's plug-in loader
    /// publishes the page, with P4's Bootstrap objects of the given ids beside permission services that restrict nothing;
    /// the configuration is the test's file, a commit stores the changes, and the file is read again afterwards.
    /// </summary>
    internal static class ExtensionPage
    {
        public static void Run(string extension, string pageType, string[] bootstrapIds, Action<ObjectBroker> fill, Action<ConfigurationControl, ObjectBroker> act, Action<ObjectBroker> check)
        {
            string dir = Path.Combine(Path.GetTempPath(), "page_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string wiring = Path.Combine(dir, "wiring.xml");
            // The shipped Bootstrap.xml is found four directories above the output folder. Only
            // objects whose id is in bootstrapIds are copied, and an id absent from that file is
            // silently skipped.
            XDocument shipped = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "340_ConfigClient", "Wiring", "ConfigClient", "Bootstrap.xml"));
            new XDocument(new XElement("objects", shipped.Root.Elements("object").Where(o => bootstrapIds.Contains((string)o.Attribute("id"))),
                new XElement("object", new XAttribute("id", "Permissions"), new XAttribute("type", typeof(NoRestrictions).AssemblyQualifiedName)))).Save(wiring);
            ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[] { "file:///" + wiring });
            // Kept so the finally block can restore the process-wide repository access even when
            // act throws.
            IObjectRepositoryAccess originalAccess = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;
            RegisterCorePackages.Register();
            TypeManager.RegisterPackages(typeof(VcsPackage).Assembly);
            string file = Path.Combine(dir, "elements.gartevo");
            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(file);
                using (var broker = new ObjectBroker(storage))
                {
                    broker.Transaction.Begin();
                    fill(broker);
                    // Persisting here writes fill's objects to the file before the proxy is
                    // installed, so the page starts from stored state.
                    broker.Transaction.Persist();
                    ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new StoringAccess(broker, storage).GetTransparentProxy());
                    try
                    {
                        string list = Path.Combine(dir, "ConfigClientPlugins.xml");
                        File.WriteAllText(list, "<PlugIns><PlugIn Assembly=\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, extension) + "\" /></PlugIns>");
                        var loader = new XmlBatchLoader();
                        loader.Load(list);
                        // Picks the most recently published control whose runtime type name equals
                        // pageType. Last throws if the extension published none.
                        var page = Ixdalin.Vms.Config.Core.EntryPoint.ConfigurationControls.Last(c => c.GetType().Name == pageType);
                        using (var form = new Form())
                        {
                            form.Controls.Add(page);
                            form.Show();
                            act(page, broker);
                            // The page is removed before the form is disposed, so disposing the
                            // form does not dispose the page with it.
                            form.Controls.Remove(page);
                        }
                        loader.Unload();
                    }
                    finally
                    {
                        ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(originalAccess);
                    }
                }
            }
            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(file);
                using (var saved = new ObjectBroker(storage))
                {
                    // A transaction is begun so the reopened broker can be read. Nothing here
                    // persists it, so only check's own calls could change the file.
                    saved.Transaction.Begin();
                    check(saved);
                }
            }
            Directory.Delete(dir, true);
        }
    }
}
