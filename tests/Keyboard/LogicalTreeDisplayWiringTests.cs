/*
 * Builds a small configuration database holding a logical tree root with two folders and routes
 * object repository access to it. It then pushes the operator client's component wiring and runs
 * the LogicalTreeDisplay command, checking that the simulated keyboard panel lists those folders.
 * The original repository access is restored in finally so that later tests are unaffected.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Tests.DataAccess;
using Ixdalin.Tests.OperatorClientPlugins;
using Ixdalin.Vms.Shared.Keyboard.Services;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Trees;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.Vms;
using Xunit;

namespace Ixdalin.Tests.Keyboard
{
    /// <summary>The simulated keyboard's logical tree mode as 243's ComponentWiring joins it ("LogicalTreeDisplay").</summary>
    public class LogicalTreeDisplayWiringTests
    {
        [Fact]
        public void TheLogicalTreeDisplayCommandBrowsesTheConfigurationsLogicalTree()
        {
            string dir = Path.Combine(Path.GetTempPath(), "treedisplay-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            IObjectRepositoryAccess originalAccess = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;
            RegisterCorePackages.Register();
            try
            {
                using (var storage = new StorageManager(new FileStorage()))
                {
                    storage.Open(Path.Combine(dir, "elements.gartevo"));
                    using (var broker = new ObjectBroker(storage))
                    {
                        broker.Transaction.Begin();
                        var root = new LogicalTreeNodeRoot();
                        broker.Add(root);
                        foreach (string name in new[] { "Lobby", "Garage" })
                        {
                            var folder = new LogicalTreeStructureNodeDataObject();
                            broker.Add(folder);
                            broker.Add(root.AddChild(folder));
                            // The name goes on the child just appended, read back from Children,
                            // so Lobby comes first and Garage second.
                            root.Children.Cast<LogicalTreeNode>().Last().DisplayName = name;
                        }

                        // The transaction is never committed; the command sees the folders only
                        // because repository access now goes through this broker.
                        ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new BrokerAccess(broker).GetTransparentProxy());
                        ComponentWiring.Push();
                        GuiHost.CommandMgr.Execute("LogicalTreeDisplay");

                        // Last picks the panel opened most recently, even if other PanelMock forms
                        // are open. The panel is closed before the asserts, so a failing check
                        // still leaves no form open.
                        var panel = Application.OpenForms.OfType<PanelMock>().Last();
                        string[] lines = panel.Controls.OfType<Label>().Select(l => l.Text).ToArray();
                        panel.Close();
                        Assert.StartsWith(">Lobby", lines[7]);
                        Assert.StartsWith(" Garage", lines[10]);
                    }
                }
            }
            finally
            {
                ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(originalAccess);
                Directory.Delete(dir, true);
            }
        }
    }
}
