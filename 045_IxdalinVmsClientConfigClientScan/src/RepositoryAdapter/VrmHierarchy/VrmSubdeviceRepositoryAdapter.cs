/*
 * Synchronizes devices of a single category that sit under VRMs with the object repository.
 * CreateDeviceTree builds the current tree either from one target object or from every VRM, and
 * InternalCommit compares the submitted devices against the data objects of type T in that tree.
 * Commit first starts PerformAdditionalDeviceActionsAsync for every device at once and collects
 * the results in completion order, queuing an update for each matched data object and a create for
 * each unmatched device. Deletions for whatever stayed unmatched are queued next, and only then
 * are all queued actions applied. Subclasses supply data object creation and the container adapter
 * that adds, removes and locates devices under their parents.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using INetworkDevice = ObjectRepository.Packages.Vms.INetworkDevice;

using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.Utilities.DotNet.Platform;
using Ixdalin.Vms.Client.ConfigClient.Scan.Model;
using Ixdalin.Vms.Client.ConfigClient.Scan.Model.Imp;
using Ixdalin.Vms.Client.ConfigClient.Scan.RepositoryAdapter.VrmHierarchy.Adapters;
using Ixdalin.Vms.Client.ConfigClient.Scan.Views;
using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator;
using ObjectRepository;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.Vms;

namespace Ixdalin.Vms.Client.ConfigClient.Scan.RepositoryAdapter.VrmHierarchy
{
    internal abstract class VrmSubdeviceRepositoryAdapter<T> : BaseRepositoryAdapter<T>, IVrmSubdeviceRepositoryAdapter
        where T : CompositeDeviceDataObject, INetworkDevice
    {
        protected readonly DataObject Target;
        protected readonly IObjectBroker Broker;
        protected readonly DeviceCategory DeviceCategory;
        private readonly IDefaultUserNameProvider userNameProvider;
        private readonly bool includeVsgChildren;

        /// <summary>
        /// Created once from the broker in the constructor and used by AcceptsScannedDevice.
        /// </summary>
        private readonly INetworkAddressValidator networkAddressValidator;

        protected abstract IDeviceContainerAdapter<T> CreateDeviceContainerAdapter(object containerDO);

        /// <summary>
        /// Only the factory is null-checked; the other arguments are stored as given. A null target
        /// makes CreateDeviceTree use every VRM in the broker.
        /// </summary>
        protected VrmSubdeviceRepositoryAdapter(DataObject target, IObjectBroker broker, DeviceCategory deviceCategory, IDefaultUserNameProvider userNameProvider, bool includeVsgChildren, INetworkAddressValidatorFactory networkAddressValidatorFactory)
        {
            if (networkAddressValidatorFactory == null)
            {
                throw new ArgumentNullException("networkAddressValidatorFactory");
            }
            Target = target;
            Broker = broker;
            DeviceCategory = deviceCategory;
            this.userNameProvider = userNameProvider;
            this.includeVsgChildren = includeVsgChildren;
            networkAddressValidator = networkAddressValidatorFactory.Create(broker);
        }

        public bool AcceptsScannedDevice(IScannedDevice scannedDevice)
        {
            // A scanned device is accepted only when its address is not already registered for the
            // address type mapped from this adapter's category.
            return !networkAddressValidator.Exist(scannedDevice.NetworkAddress, DeviceCategory.MapToAddressType());
        }

        /// <summary>
        /// Lists addresses of every T in the broker, regardless of Target.
        /// </summary>
        public IEnumerable<string> ExistingAddresses => Broker.GetAllObjects<T>().Select(vrm => vrm.NetworkAddress);

        public IAssignedDevicesContainer CreateDeviceTree()
        {
            //When a StreamingGateway is scanned, we must include its children
            var includeChildren = includeVsgChildren || Target is StreamingGatewayDataObject;
            // The builder is restricted to this adapter's single device category.
            var builder = new VrmDeviceTreeBuilder(userNameProvider, includeChildren, new[] { DeviceCategory });
            if (Target != null)
            {
                return builder.CreateDeviceTree(Target);
            }
            // Without a target, the tree spans every VrmDataObject in the broker.
            return builder.CreateDeviceTree(Broker[typeof(VrmDataObject)].Cast<VrmDataObject>());
        }

        public override bool RequiresProgressIndication(ICollection<IAssignedDevice> devices)
        {
            // A null collection needs no progress; otherwise progress is required only for more
            // than ten devices.
            return devices != null && devices.Count > 10;
        }

        /// <summary>
        /// Commits the specified devices to the repository.
        /// </summary>
        /// <param name="devices"> The devices.</param>
        /// <param name="progress"> The progress.</param>
        /// <param name="createdDevices">list of newly created devices</param>
        protected override void InternalCommit(ICollection<IAssignedDevice> devices, IProgressIndicator progress, IList<DataObject> createdDevices)
        {
            // Substituting a null-object indicator lets every later step set progress and read
            // RequestCancel without null checks.
            progress = progress ?? new NullProgressIndicator();

            //create a list of all existing data objects
            var existingDataObjects = new HashSet<T>(
                CreateDeviceTree()
                    .AllDevicesRecursive()
                    .Select(d => d.Tag)
                    .OfType<T>());

            // Repository changes are collected as deferred actions, so nothing is created, updated
            // or deleted until every device task has finished.
            var changes = new List<Action>();

            //analyze each device supplied
            if (devices != null)
            {
                using (var cancellationTokenSource = new CancellationTokenSource())
                {
                    // All tasks are started before the loop and share one token, so a cancel
                    // reaches every pending task.
                    var taskList = GetAdditionalDeviceTaskList(devices, cancellationTokenSource);
                    // Progress for this phase runs from 0 to 50 and is set before each wait, with
                    // integer division. With four tasks it reads 12, 25, 37 and then 50.
                    var numberOfDeviceActions = taskList.Count;
                    var deviceActionProgress = 0;
                    while (taskList.Count > 0)
                    {
                        //progress range (0...100 %) top half of progress bar used for tasks
                        var deviceProgress = 50 * ++deviceActionProgress / numberOfDeviceActions;
                        progress.Progress = deviceProgress;

                        if (progress.RequestCancel)
                        {
                            cancellationTokenSource.Cancel();
                            // Returning here skips the queued changes entirely, including
                            // deletions, so a cancel during this phase leaves the repository
                            // untouched. The remaining tasks are signalled but not awaited.
                            return;
                        }

                        var taskArray = taskList.Cast<Task>().ToArray();
                        // WaitAny blocks until some task finishes. Reading Result on a faulted
                        // task throws an AggregateException that ends the commit.
                        var index = Task.WaitAny(taskArray);
                        var deviceActionResult = ((Task<DeviceActionResult>)taskArray[index]).Result;
                        var device = deviceActionResult.Device;

                        taskList.Remove((Task<DeviceActionResult>)taskArray[index]);

                        // A failed device is reported but still queued for update or create below.
                        if (!deviceActionResult.Success)
                        {
                            ReportDeviceError(progress, device, deviceActionResult);
                        }

                        // Matching is by the device's Tag. Removing a matched object from the set
                        // keeps it out of the deletion pass.
                        if (existingDataObjects.Contains(device.Tag))
                        {
                            //update an existing device
                            var dataObject = (T)device.Tag;
                            changes.Add(() => Update(dataObject, device, progress));
                            existingDataObjects.Remove(dataObject);
                        }
                        else
                        {
                            //create a new device
                            changes.Add(() => Create(device, progress, createdDevices));
                        }
                    }
                }
            }

            //cleanup the devices no longer present
            foreach (var deviceDO in existingDataObjects)
            {
                changes.Add(() => Delete(deviceDO, progress));
            }

            //perform all updates
            int count = 0;
            // The persistence phase fills 50 to 100 percent. With three changes it reads 66, 83
            // and 100, and with no changes the body never runs, so there is no division by zero.
            foreach (var change in changes)
            {
                change();

                //progress range (0...100 %) lower half of progress bar used for persistence
                var deviceProgress = 50 + (50 * ++count) / changes.Count;
                progress.Progress = deviceProgress;

                if (progress.RequestCancel)
                {
                    // Cancelling here stops after the current change, so the changes already
                    // applied are kept.
                    break;
                }
            }
        }

        /// <summary>
        /// Shows the error as progress text and records the device and message in
        /// ActionErrorDevices.
        /// </summary>
        private void ReportDeviceError(IProgressIndicator progress, IAssignedDevice device, DeviceActionResult deviceActionResult)
        {
            progress.InfoText = string.Format(Resource.ProgressError, device.NetworkAddress, deviceActionResult.ErrorMessage);
            ActionErrorDevices.Add(new Tuple<IAssignedDevice, string>(device, deviceActionResult.ErrorMessage));
        }

        private List<Task<DeviceActionResult>> GetAdditionalDeviceTaskList(ICollection<IAssignedDevice> devices, CancellationTokenSource cancellationTokenSource)
        {
            var AdditionalDeviceTaskList = new List<Task<DeviceActionResult>>();
            foreach (IAssignedDevice assignedDevice in devices)
            {
                AdditionalDeviceTaskList.Add(PerformAdditionalDeviceActionsAsync(assignedDevice, cancellationTokenSource.Token));
            }

            return AdditionalDeviceTaskList;
        }

        /// <summary>
        /// Stops silently when CreateDataObjectChecked returns null. The parent adapter comes from
        /// the owner's Tag. When the parent has no channels left, the device is recorded in
        /// NotCreatedDevices, yet the data object is still added to createdDevices.
        /// </summary>
        private void Create(IAssignedDevice device, IProgressIndicator progress, IList<DataObject> createdDevices)
        {
            progress.InfoText = string.Format(Resource.ProgressAdding, device.NetworkAddress);

            //create a new device and abort if the callback returns null
            T dataObject = CreateDataObjectChecked(device, progress);

            if (dataObject == null)
            {
                return;
            }

            //retrieve the adapter for the device data object hosting the device
            var deviceHost = CreateDeviceContainerAdapter(device.Owner.Tag);

            //add the device to the parent
            if (deviceHost.AddDevice(dataObject, device) == AddDeviceResult.NoChannelsLeft)
            {
                NotCreatedDevices.Add(Tuple.Create(device, Ixdalin.Vms.Client.ConfigClient.Scan.Views.Resource.MessageNoChannelsLeft));
            }

            if (createdDevices != null)
            {
                createdDevices.Add(dataObject);
            }
        }

        /// <summary>
        /// Values are copied first. The object is then moved only if the owner's container no
        /// longer lists it, which happens when the hierarchy changed.
        /// </summary>
        private void Update(T dataObject, IAssignedDevice device, IProgressIndicator progress)
        {
            progress.InfoText = string.Format(Resource.ProgressUpdating, device.NetworkAddress);

            ValueTransfer.CopyDataTo(device, dataObject, Broker);

            //the device hierarchy has changed and the device has to be moved upwards or downwards
            if (!CreateDeviceContainerAdapter(device.Owner.Tag).GetDevices().Contains(dataObject))
            {
                Move(dataObject, device);
            }
        }

        private void Move(T dataObject, IAssignedDevice device)
        {
            //retrieve the adapters to old and new parent
            var newDeviceHost = CreateDeviceContainerAdapter(device.Owner.Tag);
            // The old parent is located through the new host's GetParent and must itself be a
            // supported container type, or CreateDeviceContainerAdapter throws.
            var oldDeviceHost = CreateDeviceContainerAdapter(newDeviceHost.GetParent(dataObject));

            //add to new and remove from old parent
            newDeviceHost.AddDevice(dataObject, device);
            // Adding to the new parent before removing it from the old one means the object always
            // has at least one parent during the move.
            oldDeviceHost.RemoveDevice(dataObject);
        }

        private void Delete(T dataObject, IProgressIndicator progress)
        {
            progress.InfoText = string.Format(Resource.ProgressRemoving, dataObject.NetworkAddress);
            // Deletion goes straight to the broker rather than through a container adapter.
            Broker.Remove(dataObject);
        }
    }
}
