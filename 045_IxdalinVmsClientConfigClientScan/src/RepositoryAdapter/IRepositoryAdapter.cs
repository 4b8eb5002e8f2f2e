using System.Collections.Generic;
using Ixdalin.Vms.Client.ConfigClient.Scan.Model;
using ObjectRepository;

namespace Ixdalin.Vms.Client.ConfigClient.Scan.RepositoryAdapter
{
    /// <summary>Writes the wizard's result into the configuration.</summary>
    internal interface IRepositoryAdapter
    {
        bool RequiresProgressIndication(ICollection<IAssignedDevice> devices);

        CommitResult Commit(ICollection<IAssignedDevice> devices, IProgressIndicator progress, IList<DataObject> createdDevices);
    }

    /// <summary>The outcome of the extra actions run for one device before it is committed.</summary>
    internal class DeviceActionResult
    {
        public DeviceActionResult(IAssignedDevice device, bool success, string errorMessage)
        {
            Device = device;
            Success = success;
            ErrorMessage = errorMessage;
        }

        public IAssignedDevice Device { get; private set; }
        public bool Success { get; private set; }
        public string ErrorMessage { get; private set; }
    }
}

namespace Ixdalin.Vms.Client.ConfigClient.Scan.RepositoryAdapter.PlainList
{
    /// <summary>An adapter that adds the selected devices as a plain list; it takes only scanned devices it accepts.</summary>
    internal interface IPlainListRepositoryAdapter : IRepositoryAdapter
    {
        bool AcceptsScannedDevice(IScannedDevice scannedDevice);
    }
}
