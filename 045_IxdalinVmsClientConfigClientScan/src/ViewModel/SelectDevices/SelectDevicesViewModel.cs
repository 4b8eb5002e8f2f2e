/*
 * Keeps a selection over the scanned devices and decides whether Next is allowed. The accept
 * predicate is applied again on every read of Devices. The selection is a set of device objects
 * that stands apart from that filter, so SelectedDevices intersects the two. Every selection
 * change recomputes AllowGoForward. Changes to the scanned collection are passed on as
 * DevicesChanged so the view refills.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Ixdalin.Vms.Client.ConfigClient.Scan.Model;
using Ixdalin.Vms.Client.ConfigClient.Scan.ViewModel.Wizard;
using Ixdalin.Vms.DataModels.Collections;

namespace Ixdalin.Vms.Client.ConfigClient.Scan.ViewModel.SelectDevices
{
    /// <summary>
    /// The select page: the scanned devices the repository adapter accepts (devices whose address the configuration
    /// already holds are left out), each selectable; Next needs one selected.
    /// </summary>
    internal class SelectDevicesViewModel : WizardPageViewModel
    {
        private readonly IObservableCollection<IScannedDevice> scannedDevices;
        private readonly Func<IScannedDevice, bool> acceptsScannedDevice;
        /// <summary>
        /// May hold devices the predicate no longer accepts. Those do not count as selected.
        /// </summary>
        private readonly HashSet<IScannedDevice> selected = new HashSet<IScannedDevice>();

        public SelectDevicesViewModel(string title, string description, IObservableCollection<IScannedDevice> scannedDevices, DeviceCategory deviceCategory, Func<IScannedDevice, bool> acceptsScannedDevice)
            : base(title, description)
        {
            this.scannedDevices = scannedDevices;
            this.acceptsScannedDevice = acceptsScannedDevice;
            DeviceCategory = deviceCategory;
            scannedDevices.CollectionChanged += OnScannedDevicesChanged;
            // Next stays disabled until at least one accepted device is selected.
            AllowGoForward = false;
        }

        public event EventHandler DevicesChanged;

        public DeviceCategory DeviceCategory { get; private set; }

        public IEnumerable<IScannedDevice> Devices
        {
            // Evaluated on each read and returned as a snapshot list. Devices added to the
            // configuration since the last read drop out here.
            get { return scannedDevices.Where(acceptsScannedDevice).ToList(); }
        }

        public IEnumerable<IScannedDevice> SelectedDevices
        {
            get { return Devices.Where(selected.Contains).ToList(); }
        }

        public bool IsSelected(IScannedDevice device)
        {
            return selected.Contains(device);
        }

        public void Select(IScannedDevice device, bool select)
        {
            if (select)
            {
                // No DevicesChanged is raised, because the view's checkbox already shows the new
                // state.
                selected.Add(device);
            }
            else
            {
                selected.Remove(device);
            }

            // Computed from SelectedDevices rather than from the raw set, so a selected device the
            // predicate now rejects does not enable Next.
            AllowGoForward = SelectedDevices.Any();
        }

        public void UnselectAllExcept(IEnumerable<string> networkAddresses)
        {
            var keep = new HashSet<string>(networkAddresses);
            selected.RemoveWhere(device => !keep.Contains(device.NetworkAddress));
            AllowGoForward = SelectedDevices.Any();
            // Raised so the view redraws its checkboxes to match the reduced selection.
            DevicesChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnScannedDevicesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            DevicesChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
