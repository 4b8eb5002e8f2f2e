/*
 * Forms the base for the scan wizards. Subclasses register pages with Add, which numbers each page
 * and stores a factory for its view; navigation then indexes the page list by PageIndex. As the
 * scan engine's consumer, the class receives found devices and extra device data into
 * ScannedDevices, which the pages observe. Finishing or cancelling first raises StopScanning.
 * Finishing then commits Result through the repository adapter and collects the created data
 * objects in CreatedDevices.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Ixdalin.Vms.Client.ConfigClient.Scan.Model;
using Ixdalin.Vms.Client.ConfigClient.Scan.Model.DeviceData;
using Ixdalin.Vms.Client.ConfigClient.Scan.Model.Imp;
using Ixdalin.Vms.Client.ConfigClient.Scan.RepositoryAdapter;
using Ixdalin.Vms.Client.ConfigClient.Scan.ViewModel.Wizard;
using Ixdalin.Vms.DataModels.Collections;
using Ixdalin.Vms.DataModels.Collections.Imp;

namespace Ixdalin.Vms.Client.ConfigClient.Scan.WizardDefinitions
{
    /// <summary>
    /// A scan wizard: its pages in the order added, the devices the scan engine reports (as the engine's result
    /// consumer), and the commit of the result through the repository adapter when the wizard finishes.
    /// </summary>
    internal abstract class ScanWizardViewModelBase : IWizardViewModel, IScanResultConsumer
    {
        private readonly List<IWizardPageViewModel> pages = new List<IWizardPageViewModel>();
        /// <summary>
        /// Keyed by page instance. Each CreateView call runs the factory again and returns a new
        /// Control.
        /// </summary>
        private readonly Dictionary<IWizardPageViewModel, Func<Control>> viewCreators = new Dictionary<IWizardPageViewModel, Func<Control>>();
        private readonly IRepositoryAdapter repositoryAdapter;

        protected ScanWizardViewModelBase(IRepositoryAdapter repositoryAdapter, IHelperObjectsProvider helperObjectsProvider)
        {
            this.repositoryAdapter = repositoryAdapter;
            HelperObjectsProvider = helperObjectsProvider;
            ScannedDevices = new ObservableRangeCollection<IScannedDevice>();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler StopScanning;

        public IObservableCollection<IScannedDevice> ScannedDevices { get; private set; }

        public IHelperObjectsProvider HelperObjectsProvider { get; private set; }

        public Frontend.Shared.ConfigurationApi.If.Capabilities.ICheckSoftwareVersion SoftwareVersionChecker { get; set; }

        /// <summary>The devices to commit when the wizard finishes.</summary>
        public abstract IEnumerable<IAssignedDevice> Result { get; }

        /// <summary>The data objects the last commit created.</summary>
        public IList<ObjectRepository.DataObject> CreatedDevices { get; } = new List<ObjectRepository.DataObject>();

        public int PageCount
        {
            get { return pages.Count; }
        }

        protected void Add<TPage>(TPage page, Func<TPage, Control> viewCreator) where TPage : WizardPageViewModel
        {
            // The index is the count before adding, so the first page gets 0 and the second 1.
            // This matches the list position that GetNextPage and GetPreviousPage rely on.
            page.PageIndex = pages.Count;
            pages.Add(page);
            // The closure binds the typed page, so the creator receives the concrete page type
            // without a cast.
            viewCreators.Add(page, () => viewCreator(page));
        }

        protected void InvokeStopScanning()
        {
            StopScanning?.Invoke(this, EventArgs.Empty);
        }

        public IWizardPageViewModel GetFirstPage()
        {
            // Throws ArgumentOutOfRangeException when no page has been added.
            return pages[0];
        }

        public IWizardPageViewModel GetNextPage(IWizardPageViewModel page)
        {
            // On the last page this throws ArgumentOutOfRangeException, and GetPreviousPage does
            // the same on the first. PageCount marks where the list ends.
            return pages[page.PageIndex + 1];
        }

        public IWizardPageViewModel GetPreviousPage(IWizardPageViewModel page)
        {
            return pages[page.PageIndex - 1];
        }

        public Control CreateView(IWizardPageViewModel page)
        {
            return viewCreators[page]();
        }

        /// <summary>Commits the result; a failed commit shows its message, and the dialog closes either way.</summary>
        public void InvokeFinish(FinishWizardEventArgs args)
        {
            // StopScanning subscribers are told before Result is copied and committed.
            InvokeStopScanning();
            // Cleared so it holds only the objects from this commit.
            CreatedDevices.Clear();
            // Result is copied to a list once, and no progress is shown.
            var result = repositoryAdapter.Commit(Result.ToList(), new NullProgressIndicator(), CreatedDevices);
            if (!result.Success)
            {
                HostApplication.GuiHost.MessageBox.Show(result.ErrorMessage, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        public void InvokeCancel(FinishWizardEventArgs args)
        {
            InvokeStopScanning();
        }

        /// <summary>Lists the devices the scan found.</summary>
        public void Add(IEnumerable<ScannedDeviceData> devices)
        {
            // Each engine report becomes a ScannedDevice carrying its type info, display name, IP
            // address, raw device data and an ExtraData built from its AdditionalData.
            ScannedDevices.AddRange(devices.Select(device => (IScannedDevice)new ScannedDevice(
                new DeviceTypeInfo(device.Category, device.DeviceData.DeviceTypeId, device.DeviceData.SupportsAudio, device.DeviceType),
                device.DeviceData.DisplayName,
                device.DeviceData.IpAddress,
                device.DeviceData,
                new ExtraData(device.AdditionalData))).ToList());
        }

        public void AddDataToDevice(string networkAddress, IDictionary<DeviceProperty, object> additionalData)
        {
            foreach (var device in ScannedDevices.Where(d => d.NetworkAddress == networkAddress))
            {
                device.ExtraData.Append(additionalData);
            }
        }

        protected void InvokePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
