/*
 * Builds the bypassed-devices report, with one row per device whose type is among
 * BypassableDevices. Each row holds the encoder name, device name, bypass state, network address
 * and logical-tree location. Generate first scans the logical tree to map each linked device's id
 * to the names of the nodes holding it. It then walks every device object and hands each match to
 * GenerateRow, which reads that map. The device types, column names and column sorters are static
 * and shared by all calls.
 */
namespace Ixdalin.Vms.Config.Reporting.ReportGeneration
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    using Ixdalin.Cctv.DeviceApi;
    using Ixdalin.Vms.Config.Reporting.Comparers;
    using Ixdalin.Vms.Config.Reporting.Resources;
    using Ixdalin.Vms.Config.Tools;

    using ObjectRepository;
    using ObjectRepository.Packages.Devices;
    using ObjectRepository.Packages.Trees;
    using ObjectRepository.Packages.Vcs;

    internal class BypassedDevices : IReportGenerator
    {
        private static readonly string[] ColNames = new[]
                                                    {
                                                        Resource.ColNamesBypassedDevicesEncoder,
                                                        Resource.ColNamesBypassedDevicesDevice,
                                                        Resource.ColNamesBypassedDevicesBypassed,
                                                        Resource.ColNamesBypassedDevicesNetworkAddress,
                                                        Resource.ColNamesBypassedDevicesLocation
                                                    };

        /// <summary>
        /// Matching uses IsAssignableFrom, so subclasses of these four types are included too.
        /// </summary>
        private static readonly Type[] BypassableDevices =
            new[] { typeof(VcsEncoderDeviceDataObject), typeof(VcsCameraDataObject), typeof(VcsEncoderRelayDataObject), typeof(VcsEncoderInputDataObject)};

        /// <summary>
        /// Keys must equal the ColNames entries so that a comparer can be found for each column.
        /// The network address column gets its own comparer, and the other columns share
        /// NumericStringComparer.Instance.
        /// </summary>
        private static readonly IDictionary<string, IComparer> СolumnSorters = new Dictionary<string, IComparer>()
                                                                             {
                                                                                 {
                                                                                 Resource.ColNamesBypassedDevicesEncoder,
                                                                                 NumericStringComparer.Instance
                                                                                 },
                                                                                 {
                                                                                 Resource.ColNamesBypassedDevicesDevice,
                                                                                 NumericStringComparer.Instance
                                                                                 },
                                                                                 {
                                                                                 Resource.ColNamesBypassedDevicesBypassed,
                                                                                 NumericStringComparer.Instance
                                                                                 },
                                                                                 {
                                                                                 Resource.ColNamesBypassedDevicesNetworkAddress,
                                                                                 new NetworkaddressComparer()
                                                                                 },
                                                                                 {
                                                                                 Resource.ColNamesBypassedDevicesLocation,
                                                                                 NumericStringComparer.Instance
                                                                                 }
                                                                             };

        public ReportData Generate(ReportParameters parameters)
        {
            // Maps a device's DataObjectId to the display names of the parents of every logical
            // tree node linking to it, joined by ", ". Example: a device linked under nodes "Floor
            // 1" and "Lobby" maps to "Floor 1, Lobby", in the broker's enumeration order.
            var logicalTreeVcsDevices = new Dictionary<Guid, string>();
            var table = new List<IEnumerable<string>>();

            IObjectBroker broker = parameters.CurrentBroker;
            IExtent extent = broker[typeof(DeviceDataObject)];

            foreach (LogicalTreeNode logicalTreeNode in broker[typeof(LogicalTreeNode)])
            {
                var dataObject = logicalTreeNode.LinkedObject as DataObject;
                // Nodes with no linked DataObject, or linking a non-bypassable one, are skipped,
                // so the map holds only devices that can appear in the report.
                if (dataObject == null || !IsBypassableDevice(dataObject))
                {
                    continue;
                }

                string logicalLocation;
                // A device linked from several tree nodes gets each further parent name appended.
                // Calling Add again would throw on the duplicate key.
                if (logicalTreeVcsDevices.TryGetValue(dataObject.DataObjectId, out logicalLocation))
                {
                    logicalTreeVcsDevices[dataObject.DataObjectId] = logicalLocation + ", " + logicalTreeNode.Parent.DisplayName;
                }
                else
                {
                    logicalTreeVcsDevices.Add(dataObject.DataObjectId, logicalTreeNode.Parent.DisplayName);
                }
            }

            // Rows come from the DeviceDataObject extent, not from the tree. Devices absent from
            // the logical tree therefore still appear, with the unassigned location.
            foreach (DeviceDataObject deviceDataObject in extent)
            {
                if (!IsBypassableDevice(deviceDataObject))
                {
                    continue;
                }
                
                GenerateRow(deviceDataObject, table.Add, logicalTreeVcsDevices);
            }

            return new ReportData(Resource.BypassedDevicesDialogTitle, table, ColNames, СolumnSorters);
        }

        /// <summary>
        /// Appends one row to the table via add, filling cells by position to match ColNames: names
        /// first, then the bypass flag, network address and location. An encoder fills both the
        /// encoder and device cells with its own name. A composite device puts its parent's name in
        /// the encoder cell, passing null to ReportingHelper.ToString when the parent is not an
        /// IVcsDevice.
        /// </summary>
        private static void GenerateRow(DeviceDataObject deviceDataObject, Action<IEnumerable<string>> add, IDictionary<Guid, string> logicalTreeVcsDevices)
        {
            var row = new List<string>(ColNames.Length);

            if (deviceDataObject is VcsEncoderDeviceDataObject)
            {
                row.Add(deviceDataObject.DisplayName);
                row.Add(deviceDataObject.DisplayName);
            }
            else
            {
                var compositeDeviceDataObject = deviceDataObject as CompositeDeviceDataObject;
                if (compositeDeviceDataObject != null)
                {
                    var vcsDevice = compositeDeviceDataObject.Parent as IVcsDevice;
                    row.Add(ReportingHelper.ToString(vcsDevice != null ? vcsDevice.DisplayName : null));
                }

                row.Add(deviceDataObject.DisplayName);
            }

            row.Add(ReportingHelper.ToString(deviceDataObject.IsBypassed));
            var networkDevice = deviceDataObject as INetworkDevice;

            // Devices that do not implement INetworkDevice pass null to ReportingHelper.ToString
            // instead of being cast.
            row.Add(ReportingHelper.ToString(networkDevice != null ? networkDevice.NetworkAddress : null));
            row.Add(GetLogicalTreeLocation(deviceDataObject.DataObjectId, logicalTreeVcsDevices));

            add(row);
        }

        /// <summary>
        /// Returns the joined parent names built in Generate, or Resource.UnassignedLocation when
        /// the device has no logical tree node.
        /// </summary>
        private static string GetLogicalTreeLocation(Guid dataObjectId, IDictionary<Guid, string> logicalTreeVcsDevices)
        {
            string logicalLocation;
            return logicalTreeVcsDevices.TryGetValue(dataObjectId, out logicalLocation) ? logicalLocation : Resource.UnassignedLocation;
        }

        /// <summary>
        /// True when the object's runtime type is, or derives from, any entry in BypassableDevices.
        /// </summary>
        private static bool IsBypassableDevice(DataObject dataObject)
        {
            return BypassableDevices.Any(type => type.IsAssignableFrom(dataObject.GetType()));
        }
    }
}
