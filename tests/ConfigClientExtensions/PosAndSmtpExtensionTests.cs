/*
 * Loads the POS bridge and SMTP editor assemblies through the host's plug-in loader and checks
 * which editors the editor factory returns for their data object types. Load keeps only the
 * EmailClientFactory object from the shipped wiring and registers both packages. It then adds one
 * SMTP device inside an open transaction and routes repository access through a BrokerAccess proxy
 * before handing the SMTP editor to the caller's callback. No Persist call is made, so edits exist
 * only in the live broker. The original repository access is restored in a finally block before
 * the temporary directory is deleted.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Ixdalin.HostApplication.Api;
using Ixdalin.IoCServiceProvider;
using Ixdalin.RuntimeExtension;
using Ixdalin.Tests.DataAccess;
using Ixdalin.Vms.Config;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.PosBridge;
using ObjectRepository.Packages.Smtp;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.Vms;
using Xunit;

namespace Ixdalin.Tests.ConfigClientExtensions
{
    /// <summary>
    /// The POS bridge (107) and SMTP (108) extensions as P4 loads them: named in a plug-in list, loaded by the
    /// host's plug-in loader, with P4's Bootstrap wiring (the mail client factory) pushed; the configuration is
    /// the test's broker.
    /// </summary>
    public class PosAndSmtpExtensionTests
    {
        [Fact]
        public void Loaded_extensions_give_the_tree_their_editors_and_the_smtp_editor_writes_into_the_server()
        {
            Sta.Run(() => LoadAndEdit());
        }

        [Fact]
        public void Activating_an_ssl_device_with_a_custom_port_keeps_the_port()
        {
            // SSL and a custom port are set before OnActivate, so the assertion shows whether
            // activating the editor changes a port of 2525 that SSL would not use by default.
            Sta.Run(() => Load((smtp, editor) =>
            {
                smtp.UseSsl = true;
                smtp.PortNr = 2525;
                editor.OnActivate(new[] { smtp });
                Assert.Equal(2525, smtp.PortNr);
            }));
        }

        private static void LoadAndEdit()
        {
            Load((smtp, editor) =>
            {
                editor.OnActivate(new[] { smtp });
                // The server box is found by its control name textBox1 among all descendants of
                // the editor; First throws if no such box exists.
                TextBox server = ControlTree.Descendants(editor.Editor).OfType<TextBox>().First(box => box.Name == "textBox1");
                Assert.Equal(smtp.SmtpServerName, server.Text);
                // The box is changed first and the data object is read only after OnAccept, so the
                // assertion covers the editor writing the text back into SmtpServerName on accept.
                server.Text = "mail.example";
                editor.OnAccept();
                Assert.Equal("mail.example", smtp.SmtpServerName);
            });
        }

        private static void Load(Action<SmtpDeviceDataObject, IDeviceEditor> edit)
        {
            string dir = Path.Combine(Path.GetTempPath(), "ext107_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            XDocument shipped = XDocument.Load(Path.Combine(bin, "..", "..", "..", "..", "340_ConfigClient", "Wiring", "ConfigClient", "Bootstrap.xml"));
            string wiring = Path.Combine(dir, "wiring.xml");
            // The id comparison is exact, so the wiring holds only the mail client factory and no
            // other shipped object.
            new XDocument(new XElement("objects", shipped.Root.Elements("object").Where(o => (string)o.Attribute("id") == "EmailClientFactory"))).Save(wiring);
            ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[] { "file:///" + wiring });

            IObjectRepositoryAccess originalAccess = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;
            RegisterCorePackages.Register();
            // Both package assemblies are registered before the broker is created, so the SMTP and
            // POS bridge data object types are known when the device is added and when editors are
            // requested.
            global::ObjectRepository.TypeSystem.TypeManager.RegisterPackages(typeof(SmtpDeviceDataObject).Assembly);
            global::ObjectRepository.TypeSystem.TypeManager.RegisterPackages(typeof(PosBridgeDeviceDataObject).Assembly);
            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(Path.Combine(dir, "elements.gartevo"));
                using (var broker = new ObjectBroker(storage))
                {
                    broker.Transaction.Begin();
                    var smtp = new SmtpDeviceDataObject { DisplayName = "Mail" };
                    broker.Add(smtp);
                    ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new BrokerAccess(broker).GetTransparentProxy());
                    try
                    {
                        string list = Path.Combine(dir, "ConfigClientPlugins.xml");
                        // Each plug-in is named by the Location of its already loaded assembly, so
                        // the list points at the same files the test process uses.
                        File.WriteAllText(list, "<PlugIns><PlugIn Assembly=\"" + typeof(PosBridgeEditor).Assembly.Location + "\" />"
                            + "<PlugIn Assembly=\"" + typeof(SmtpEditor).Assembly.Location + "\" /></PlugIns>");
                        var loader = new XmlBatchLoader();
                        loader.Load(list);

                        // The POS bridge editor is only checked for its type; the callback drives
                        // only the SMTP editor.
                        Assert.IsType<PosBridgeEditor>(EditorProviderFactory.Instance.Editor(typeof(PosBridgeDeviceDataObject)));
                        var editor = EditorProviderFactory.Instance.Editor(typeof(SmtpDeviceDataObject));
                        Assert.IsType<SmtpEditor>(editor);
                        edit(smtp, editor);
                        loader.Unload();
                    }
                    finally
                    {
                        // Restores the process-wide access taken at the start, so later tests in
                        // the same process do not reach this broker.
                        ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(originalAccess);
                    }
                }
            }
            Directory.Delete(dir, true);
        }
    }
}
