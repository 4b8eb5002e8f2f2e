using System;
using System.Collections.Generic;
using Ixdalin.Vms.Client.ConfigClient.Scan.Model;
using ObjectRepository;
using ObjectRepository.Packages.Nvr;

namespace Ixdalin.Vms.Client.ConfigClient.Scan.RepositoryAdapter.VrmHierarchy
{
    /// <summary>An adapter that assigns the scanned devices to the pools (or gateways) of the VRMs.</summary>
    internal interface IVrmSubdeviceRepositoryAdapter : IRepositoryAdapter
    {
        bool AcceptsScannedDevice(IScannedDevice scannedDevice);

        IAssignedDevicesContainer CreateDeviceTree();
    }

    /// <summary>The VRMs, pools and gateways as the assign page shows them, with the devices assigned to each.</summary>
    internal interface IAssignedDevicesContainer
    {
        IEnumerable<IAssignedDevice> AllDevicesRecursive();
    }

    internal enum AddDeviceResult
    {
        Ok,
        NoChannelsLeft
    }

    /// <summary>A VRM pool or gateway that devices of one kind are added to.</summary>
    internal interface IDeviceContainerAdapter<T>
    {
        IEnumerable<T> GetDevices();

        AddDeviceResult AddDevice(T deviceDO, IAssignedDevice sourceDevice);

        void RemoveDevice(T deviceDO);

        object GetParent(T deviceDO);
    }

    /// <summary>
    /// Builds the assign page's tree of VRMs, pools and gateways. The page's tree view models (on
    /// Ixdalin.Vms.DataModels.Tree) are in no file, so building it is not supported.
    /// </summary>
    internal class VrmDeviceTreeBuilder
    {
        public VrmDeviceTreeBuilder(IDefaultUserNameProvider userNameProvider, bool includeChildren, DeviceCategory[] deviceCategories)
        {
        }

        public IAssignedDevicesContainer CreateDeviceTree(DataObject target)
        {
            throw new NotSupportedException("The VRM assign page (045's tree view models) is in no file.");
        }

        public IAssignedDevicesContainer CreateDeviceTree(IEnumerable<VrmDataObject> vrms)
        {
            throw new NotSupportedException("The VRM assign page (045's tree view models) is in no file.");
        }
    }
}
