/*
 * Holds an editable copy of the remote access port-mapping settings, taken from the first
 * PortMappingSettingsDataObject in the broker. The constructor copies the addresses, the enabled
 * flag and the port ranges into plain properties. BeginRetrieveServerData loads the host name and
 * local addresses on a worker thread and posts them back to the caller's synchronization context.
 * Persist writes back only the values that differ, and it reconciles port ranges by exact min/max
 * match. ShowPortMappings persists before it raises the OnShowPortMappings callback.
 */
using Ixdalin.Vms.Config.Core.ServerInformation;
using Ixdalin.Vms.Config.DeviceTree.Api;
using Ixdalin.Vms.Frontend.Shared.PortAllocation;
using ObjectRepository;
using ObjectRepository.Packages.SystemSettings;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

namespace Ixdalin.Vms.Config.NetworkSettings
{
    public class RemoteAccessSettingsModel : IRemoteAccessSettingsModel
    {
        /// <summary>
        /// Used again in Persist to fetch the same settings object that the constructor read.
        /// </summary>
        private readonly ObjectBroker broker;

        /// <summary>
        /// Raised by ShowPortMappings after Persist; when null, nothing further happens.
        /// </summary>
        public Action<IRemoteAccessSettingsModel, Control> OnShowPortMappings;

        public int DeviceCount
        {
            get;
            set;
        }

        /// <summary>
        /// Starts empty and is filled only by AssignRetrievedData.
        /// </summary>
        public BindingList<string> LocalServerAddressList
        {
            get;
            private set;
        }

        public string LocalServerAddress
        {
            get;
            set;
        }

        public string ServerHostName
        {
            get;
            set;
        }

        public string ExternalServerAddress
        {
            get;
            set;
        }

        public bool MappingEnabled
        {
            get;
            set;
        }

        /// <summary>
        /// Working copy; edits reach the repository only when Persist runs.
        /// </summary>
        public IList<PortRange> PortRanges
        {
            get;
            private set;
        }

        public RemoteAccessSettingsModel(ObjectBroker broker)
        {
            this.broker = broker;
            PortMappingSettingsDataObject portMappingSettingsDataObject = (PortMappingSettingsDataObject)broker[typeof(PortMappingSettingsDataObject)].GetFirst();
            // No settings object means the model cannot be built, so an ApplicationException is
            // thrown.
            if (portMappingSettingsDataObject == null)
            {
                throw new ApplicationException("no " + typeof(PortMappingSettingsDataObject).Name + " object available");
            }
            LocalServerAddressList = new BindingList<string>();
            LocalServerAddress = portMappingSettingsDataObject.ServerLocalAddress;
            ExternalServerAddress = portMappingSettingsDataObject.ServerExternalAddressOrDnsName;
            MappingEnabled = portMappingSettingsDataObject.PortMappingEnabled;
            PortRanges = new List<PortRange>();
            // Copies min and max into new PortRange objects, so edits to the list do not touch the
            // data objects.
            foreach (PortRangeDataObject portRange in portMappingSettingsDataObject.PortRanges)
            {
                PortRanges.Add(new PortRange(portRange.Min, portRange.Max));
            }
        }

        public void BeginRetrieveServerData(IServerInformationClient serverInformationClient)
        {
            // Captured on the calling thread so results can be posted back to it; the method
            // therefore expects a thread with a current context, such as the UI thread.
            SynchronizationContext context = SynchronizationContext.Current;
            ThreadPool.QueueUserWorkItem(delegate
            {
                string serverHostName = serverInformationClient.GetHostName();
                // The host name is posted before the addresses are requested, so it can be applied
                // earlier.
                context.Post(delegate
                {
                    ServerHostName = serverHostName;
                }, null);
                IList<string> addresses = serverInformationClient.GetAddresses();
                context.Post(delegate
                {
                    AssignRetrievedData(addresses);
                }, null);
            });
        }

        private void AssignRetrievedData(IList<string> addresses)
        {
            // A null result leaves the list unchanged.
            if (addresses == null)
            {
                return;
            }
            // Appends without clearing, so entries from an earlier call remain.
            foreach (string address in addresses)
            {
                LocalServerAddressList.Add(address);
            }
        }

        public void Persist()
        {
            PortMappingSettingsDataObject portMappingSettingsDataObject = (PortMappingSettingsDataObject)broker[typeof(PortMappingSettingsDataObject)].GetFirst();
            // Null and empty are treated as equal, so switching between them is not written as a
            // change.
            if ((portMappingSettingsDataObject.ServerExternalAddressOrDnsName ?? string.Empty) != (ExternalServerAddress ?? string.Empty))
            {
                portMappingSettingsDataObject.ServerExternalAddressOrDnsName = ExternalServerAddress;
            }
            if ((portMappingSettingsDataObject.ServerLocalAddress ?? string.Empty) != (LocalServerAddress ?? string.Empty))
            {
                portMappingSettingsDataObject.ServerLocalAddress = LocalServerAddress;
            }
            if (portMappingSettingsDataObject.PortMappingEnabled != MappingEnabled)
            {
                portMappingSettingsDataObject.PortMappingEnabled = MappingEnabled;
            }
            // Each range that matches an existing data object is removed from this copy; whatever
            // remains afterwards is new and gets added.
            List<PortRange> list = new List<PortRange>(PortRanges);
            foreach (PortRangeDataObject obj in portMappingSettingsDataObject.PortRanges)
            {
                // Example: repository [1000-1010, 2000-2010] and model [1000-1010, 3000-3005]:
                // 1000-1010 is kept, 2000-2010 is removed through the broker and 3000-3005 is
                // added.
                PortRange portRange = FindPortRange(list, obj.Min, obj.Max);
                if (portRange != null)
                {
                    list.Remove(portRange);
                }
                else
                {
                    broker.Remove(obj);
                }
            }
            foreach (PortRange item in list)
            {
                portMappingSettingsDataObject.PortRanges.Add(new PortRangeDataObject(item.Min, item.Max));
            }
        }

        /// <summary>
        /// Both bounds must be equal; the first match is returned, or null if none matches.
        /// </summary>
        private static PortRange FindPortRange(IEnumerable<PortRange> portRanges, int min, int max)
        {
            foreach (PortRange portRange in portRanges)
            {
                if (portRange.Min == min && portRange.Max == max)
                {
                    return portRange;
                }
            }
            return null;
        }

        public void ShowPortMappings(Control parent)
        {
            // Persisting first means the callback sees the edited values in the settings object.
            Persist();
            if (OnShowPortMappings != null)
            {
                OnShowPortMappings(this, parent);
            }
        }
    }
}
