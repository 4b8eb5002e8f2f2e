/*
 * Shared base for adapters that commit assigned devices of fixed categories as a flat list of
 * broker objects, matching them to existing objects by network address. InternalCommit starts the
 * async per-device action of every matching device at once. It then handles the results in the
 * order they finish: a device whose address matches an existing object updates that object, and
 * any other device is created and added. Subclasses override creation, GetAllObjects and AddObject
 * to change where objects are read from and written to. The address validator, built from the
 * broker in the constructor, decides whether a scanned device is already known.
 */
namespace Ixdalin.Vms.Client.ConfigClient.Scan.RepositoryAdapter.PlainList
{
    using Ixdalin.Cctv.DeviceApi;
    using Ixdalin.Vms.Client.ConfigClient.Scan.Model;
    using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator;
    using Model;
    using Model.Imp;
    using ObjectRepository;
    using ObjectRepository.Packages.Core;
    using ObjectRepository.Packages.Devices;
    using ObjectRepository.Packages.Nrv;
    using ObjectRepository.Packages.Vms;
    using RepositoryAdapter.Creators;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using INetworkDevice = ObjectRepository.Packages.Vms.INetworkDevice;

    /// <summary>
    /// Adapter to create plainlist objects.
    /// </summary>
    /// <typeparam name="T">Type of object to create.</typeparam>
    internal abstract class GenericPlainListRepositoryAdapter<T> : BaseRepositoryAdapter<T>, IPlainListRepositoryAdapter
        where T : DeviceDataObject
                , INetworkDevice
    {
        /// <summary>
        /// Exposed to subclasses for creating objects; it is also the default source in
        /// GetAllObjects and the default destination in AddObject.
        /// </summary>
        protected readonly IObjectBroker Broker;

        /// <summary>
        /// The categories this adapter handles; they filter the devices to commit and supply the
        /// address types checked in AcceptsScannedDevice.
        /// </summary>
        private readonly DeviceCategory[] deviceCategories;
        private readonly INetworkAddressValidator networkAddressValidator;

        /// <summary>
        ///     Constructor.
        /// </summary>
        /// <param name="broker">
        ///     Used to get existing network addresses and to create a new device.<br />
        ///     Not null.
        /// </param>
        protected GenericPlainListRepositoryAdapter(IObjectBroker broker, DeviceCategory[] deviceCategories, INetworkAddressValidatorFactory networkAddressValidatorFactory)
        {
            // Only the factory is checked here; broker and categories are stored as given.
            if (networkAddressValidatorFactory == null)
            {
                throw new ArgumentNullException("networkAddressValidatorFactory");
            }
            this.Broker = broker;
            this.deviceCategories = deviceCategories;
            this.networkAddressValidator = networkAddressValidatorFactory.Create(broker);
        }

        private IEnumerable<string> ExistingAddresses
        {
            get
            {                
                // Goes through GetAllObjects, so any subclass filter on objects applies here too.
                return GetAllObjects().Select(d => d.NetworkAddress);
            }
        }

        protected INetworkAddressValidator NetworkAddressValidator
        {
            get
            {
                return this.networkAddressValidator;
            }
        }

        /// <summary>
        ///     Check if scanned device can be converted from this adapter.
        /// </summary>
        public bool AcceptsScannedDevice(IScannedDevice scannedDevice)
        {
            var scannedAddress = scannedDevice.NetworkAddress;
            // True only when the address is unknown for every address type mapped from the
            // categories; for the encoder adapter, an address already known under the encoder or
            // the camera mapping is rejected. With no categories the method returns true.
            return !deviceCategories.Select(category => category.MapToAddressType()).Any(scannedAddressType =>
            {
                return this.NetworkAddressValidator.Exist(scannedAddress, scannedAddressType);
            });
        }

        public override bool RequiresProgressIndication(ICollection<IAssignedDevice> devices)
        {
            // Null counts as no work, and 11 or more devices need an indicator.
            return (devices != null) && (devices.Count > 10);
        }

        /// <summary>
        /// <see cref="IRepositoryAdapter"/>
        /// </summary>
        /// <param name="devices">See base class for details</param>
        /// <returns>Items to be committed</returns>
        protected virtual IEnumerable<IAssignedDevice> GetCommitDevices(ICollection<IAssignedDevice> devices)
        {
            // Devices of other categories are skipped; for example, a decoder in the list passed
            // to the encoder adapter is not committed.
            return devices.Where(d => this.deviceCategories.Contains(d.DeviceType.Category));
        }

        /// <summary>
        /// <see cref="IRepositoryAdapter"/>
        /// </summary>
        /// <param name="devices"><see cref="IRepositoryAdapter" /></param>
        /// <param name="progress"><see cref="IRepositoryAdapter" /></param>
        protected override void InternalCommit(ICollection<IAssignedDevice> devices, IProgressIndicator progress, IList<DataObject> createdDevices)
        {
            // A null indicator is replaced so the loop can set progress without null checks.
            progress = progress ?? new NullProgressIndicator();
            // Existing objects are indexed once, before any device is committed; the key is the
            // address, and every object sharing that address is kept in the list.
            var indexedDos = this.GetAllObjects().GroupBy(item => item.NetworkAddress).ToDictionary(d => d.Key, d => d.ToList());
            var commitDevices = this.GetCommitDevices(devices).ToList();

            var actionCancelSource = new CancellationTokenSource();

            var deviceActionTasks = new List<Task<DeviceActionResult>>();
            foreach (var device in commitDevices)
            {
                // All actions start before any result is handled, so they run concurrently and
                // share one cancellation token.
                deviceActionTasks.Add(this.PerformAdditionalDeviceActionsAsync(device, actionCancelSource.Token));
            }

            var commitCounter = 0;
            while (deviceActionTasks.Count > 0)
            {
                var performedActionTasks = deviceActionTasks.Cast<Task>().ToArray();
                // Results are handled in completion order, not input order; Result does not block
                // because the task has already finished, but a faulted task throws from it.
                var completedTaskIndex = Task.WaitAny(performedActionTasks);
                var result = ((Task<DeviceActionResult>)performedActionTasks[completedTaskIndex]).Result;
                var device = result.Device;
                deviceActionTasks.Remove((Task<DeviceActionResult>)performedActionTasks[completedTaskIndex]);
                if (!result.Success)
                {
                    // A failed action is recorded, but the device is still created or updated
                    // below.
                    this.ActionErrorDevices.Add(new Tuple<IAssignedDevice, string>(device, result.ErrorMessage));
                }
                // Progress is computed before the current device is counted, so four devices read
                // 0, 25, 50 and 75. The loop runs only while at least one task exists, so the
                // divisor is never zero.
                progress.Progress = commitCounter * 100 / commitDevices.Count;
                List<T> existingDos;
                if (indexedDos.TryGetValue(device.NetworkAddress, out existingDos))
                {
                    // If two existing objects share one address, the commit throws, and later
                    // devices are not handled.
                    if (existingDos.Count != 1)
                    {
                        throw new InvalidOperationException("There is more than one device related to the network address " + device.NetworkAddress);
                    }

                    progress.InfoText = string.Format(Resource.ProgressUpdating, device.NetworkAddress);
                    device.CopyDataTo(existingDos[0], this.Broker);
                    existingDos[0].UpdateAuthenticationState(device);
                }
                else
                {
                    progress.InfoText = string.Format(Resource.ProgressAdding, device.NetworkAddress);
                    // A null result from creation means nothing is added or reported.
                    var dataObject = this.CreateDataObjectChecked(device, progress);
                    if (dataObject != null)
                    {
                        this.AddObject(dataObject);
                        if (createdDevices != null)
                        {
                            createdDevices.Add(dataObject);
                        }
                    }
                }

                // Cancellation is checked after the current device is written. The remaining
                // actions then get the cancel signal, and their results are never handled.
                if (progress.RequestCancel)
                {
                    actionCancelSource.Cancel();
                    break;
                }
                commitCounter++;
            }
        }

        /// <summary>
        /// Gets all available objects
        /// </summary>
        /// <returns>All available objects</returns>
        protected virtual IEnumerable<T> GetAllObjects()
        {
            // Subclasses narrow this to hide some objects, and the commit index follows that
            // override.
            return this.Broker.GetAllObjects<T>();
        }

        /// <summary>
        /// Adds the specified data object to the system
        /// </summary>
        /// <param name="dataObject">The data object to add</param>
        protected virtual void AddObject(T dataObject)
        {
            // Subclasses replace this to attach objects under a parent node instead.
            this.Broker.Add(dataObject);
        }
    }
}
