using System;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;
using Ixdalin.Controls.Toolkit;
using Ixdalin.Vms.Config.TreeNodeEditing;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Devices.Snmp;
using ObjectRepository;
using DataObject = ObjectRepository.DataObject;

namespace Ixdalin.Vms.Config.SharedMenuProviders
{
    /// <summary>
    /// Context menu and toolbar handler that removes the selected configuration objects of the device tree from
    /// the configuration (written from its caller, 113's device tree page): each object the before-remove
    /// handlers let go is removed from the broker, then the tree is told to update.
    /// </summary>
    public class RemoveProvider : MenuProvider
    {
        private readonly GuiTreeController tree;
        private readonly ITreeNodeEditInfoProvider treeNodeEditInfoProvider;
        private readonly ContextMenu menu;

        public RemoveProvider(GuiTreeController tree, ITreeNodeEditInfoProvider treeNodeEditInfoProvider, bool isPowerViewerConfiguration, ISnmpTrapConfigurationProvider snmpTrapConfigurationProvider)
        {
            this.tree = tree;
            this.treeNodeEditInfoProvider = treeNodeEditInfoProvider;
            this.menu = new ContextMenu(new[] { new MenuItem("Remove", this.OnRemove) });
        }

        /// <summary>Raised for each object removed.</summary>
        public event Action<DataObject> AfterRemove;

        public Menu Menu(object tag)
        {
            return this.IsEnabledFor(tag, new[] { tag }) && (this.treeNodeEditInfoProvider == null || this.treeNodeEditInfoProvider.CanBeDeleted(tag)) ? this.menu : null;
        }

        /// <summary>Removal is offered when every selected item is a configuration object.</summary>
        public bool IsEnabledFor(object tag, object[] tags)
        {
            return tag is DataObject && tags.All(t => t is DataObject);
        }

        public void OnRemove(object sender, EventArgs e)
        {
            var objects = ((UltraTree)this.tree.GuiTree.RealTree).SelectedNodes.Select(n => n.Tag).ToArray();
            if (objects.Length == 0 || !this.IsEnabledFor(objects[0], objects))
            {
                return;
            }
            var broker = Ixdalin.IoCServiceProvider.ServiceProvider.GetObject<ObjectBroker>("LatestBroker");
            foreach (DataObject dataObject in objects)
            {
                if (MenuProviderFactory.RaiseBeforeRemoveEvent(dataObject))
                {
                    broker.Remove(dataObject);
                    this.AfterRemove?.Invoke(dataObject);
                }
            }
            MenuProviderFactory.RaiseUpdateEvent();
        }
    }
}
