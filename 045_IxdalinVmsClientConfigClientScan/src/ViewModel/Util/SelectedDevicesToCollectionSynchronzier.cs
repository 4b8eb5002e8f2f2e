using System.Collections.Generic;
using System.Linq;
using Ixdalin.Vms.Client.ConfigClient.Scan.Model;
using Ixdalin.Vms.DataModels.Collections;

namespace Ixdalin.Vms.Client.ConfigClient.Scan.ViewModel.Util
{
    /// <summary>
    /// Makes the assigned devices match the selected scanned devices: devices no longer selected are removed, newly
    /// selected ones added through the factory; those still selected keep what was entered for them.
    /// </summary>
    internal static class SelectedDevicesToCollectionSynchronzier
    {
        public static void SynchronizeFrom(IObservableCollection<IAssignedDevice> target, IEnumerable<IScannedDevice> selectedDevices, IAssignedDeviceFactory factory)
        {
            var selected = selectedDevices.ToList();
            foreach (var device in target.Where(d => !selected.Contains(d.Tag)).ToList())
            {
                target.Remove(device);
            }

            target.AddRange(selected.Where(s => !target.Any(d => d.Tag == s)).Select(factory.Create).ToList());
        }
    }
}
