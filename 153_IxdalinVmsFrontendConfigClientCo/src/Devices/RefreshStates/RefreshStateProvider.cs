/*
 * Pings devices again from the device tree, either every pingable object of the broker or the
 * pingable nodes selected in the tree, and keeps listeners and the tree in step. Every run raises
 * PingStarted with the device count. For each device it then pings it, raises
 * AuthenticationStateUpdated for protected data objects and redraws its node. PingFinished is
 * raised at the end even when a ping throws. The single context menu is offered only for pingable
 * tags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;
using Ixdalin.Controls.Toolkit;
using Ixdalin.Vms.Config.DeviceStatePinger;
using Ixdalin.Vms.Config.TreeNodeEditing;
using ObjectRepository.Packages.Vms;
using ObjectBroker = ObjectRepository.ObjectBroker;

namespace Ixdalin.Vms.Frontend.ConfigClient.Common.Devices.RefreshStates
{
    /// <summary>
    /// Context menu and toolbar handler of the device tree that pings devices again (written from its caller, 113's
    /// device tree page): each device is pinged through the device state pinger, its new authentication state is
    /// told and its node drawn anew; the refresh's start and end are told around it.
    /// </summary>
    public class RefreshStateProvider : MenuProvider, IRefreshStatesNotifier
    {
        private readonly GuiTreeController tree;
        private readonly ObjectBroker broker;
        private readonly ITreeNodeEditInfoProvider treeNodeEditInfoProvider;
        private readonly IDeviceStatePinger deviceStatePinger;
        /// <summary>
        /// Built once and handed out for every pingable tag, so its one item always acts on
        /// whatever is selected in the tree when it is clicked.
        /// </summary>
        private readonly ContextMenu menu;

        public RefreshStateProvider(GuiTreeController tree, ObjectBroker broker, ITreeNodeEditInfoProvider treeNodeEditInfoProvider, IDeviceStatePinger deviceStatePinger, IServiceStatePinger serviceStatePinger)
        {
            this.tree = tree;
            this.broker = broker;
            this.treeNodeEditInfoProvider = treeNodeEditInfoProvider;
            this.deviceStatePinger = deviceStatePinger;
            this.menu = new ContextMenu(new[] { new MenuItem("Refresh state", this.OnRefreshSelectedStates) });
        }

        public event EventHandler<PingStartedEventArgs> PingStarted;

        public event EventHandler PingFinished;

        public event EventHandler<AuthenticationStateUpdatedEventArgs> AuthenticationStateUpdated;

        public Menu Menu(object tag)
        {
            // Returns null for tags that are not pingable, so no menu appears for them; a null
            // edit info provider means the menu is always shown for pingable tags.
            return tag is IPingable && (this.treeNodeEditInfoProvider == null || this.treeNodeEditInfoProvider.ShouldShowContextMenus(tag)) ? this.menu : null;
        }

        /// <summary>Pings every device of the configuration.</summary>
        public void OnRefreshAllStates(object sender, EventArgs e)
        {
            IPingable[] devices;
            // The broker's objects are copied into an array while holding its SyncRoot, so the
            // pings, which can take long, run after the lock is released and on a list that later
            // changes cannot alter.
            lock (this.broker.SyncRoot)
            {
                devices = this.broker[typeof(ObjectRepository.DataObject)].Cast<object>().OfType<IPingable>().ToArray();
            }
            // Only the refresh of all devices passes true, which asks listeners through
            // PingStartedEventArgs to update capabilities as well.
            this.RefreshState(devices, true);
        }

        /// <summary>Pings the given devices.</summary>
        public void RefreshState(IEnumerable<IPingable> devices)
        {
            // Materialised once, so the count given to PingStarted is the number of devices
            // actually iterated and a lazy sequence is enumerated only a single time.
            this.RefreshState(devices.ToArray(), false);
        }

        private void OnRefreshSelectedStates(object sender, EventArgs e)
        {
            // Tags of selected nodes that are not pingable are dropped; an empty selection still
            // raises PingStarted with a count of 0, followed by PingFinished.
            this.RefreshState(((UltraTree)this.tree.GuiTree.RealTree).SelectedNodes.Select(n => n.Tag).OfType<IPingable>().ToArray(), false);
        }

        private void RefreshState(IPingable[] devices, bool shouldTriggerCapabilitiesUpdate)
        {
            // Raised before the first ping; for example, three selected devices give a count of 3.
            this.PingStarted?.Invoke(this, new PingStartedEventArgs(devices.Length, shouldTriggerCapabilitiesUpdate));
            try
            {
                foreach (IPingable device in devices)
                {
                    this.deviceStatePinger.PingDevice(new DeviceData(device));
                    var protectedDevice = device as IProtectedDevice;
                    // The authentication state is reported only for devices that are both
                    // protected and broker data objects, because the event arguments carry a
                    // DataObject.
                    if (protectedDevice != null && device is ObjectRepository.DataObject)
                    {
                        this.AuthenticationStateUpdated?.Invoke(this, new AuthenticationStateUpdatedEventArgs((ObjectRepository.DataObject)device, protectedDevice.CanAuthenticate));
                    }
                    // The node is redrawn after its ping, so it shows the state the ping just set.
                    this.tree.UpdateLocal(device);
                }
            }
            finally
            {
                // In finally, so listeners that entered a busy state on PingStarted always leave
                // it, even when a ping or a handler throws; the exception still propagates
                // afterwards.
                this.PingFinished?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
