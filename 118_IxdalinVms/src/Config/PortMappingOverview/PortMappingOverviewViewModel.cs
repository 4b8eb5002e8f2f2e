/*
 * Shows each stored port mapping as one editable row and writes edited rows back through the
 * object broker. Load builds the rows from the broker and keeps a dictionary from each row to its
 * mapping. Persist uses that dictionary to delete mappings whose row is gone, add mappings for new
 * rows and copy edited fields onto existing ones. ApplyChangesAndUpdate runs Persist, lets the
 * port mapping manager recompute its mappings and then reloads, so every row object is replaced
 * afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Net;
using Ixdalin.Vms.Config.Resources;
using Ixdalin.Vms.Frontend.Shared.PortAllocation;
using ObjectRepository;
using ObjectRepository.Packages.Network;

namespace Ixdalin.Vms.Config.PortMappingOverview
{
    /// <summary>
    /// The port mapping overview over the configuration's port mappings: one row per mapping (the server's own
    /// mappings point at the local server address), manual rows added and removed; Persist writes the rows back into
    /// the caller's open transaction. Written from its callers (the remote access command and the overview base).
    /// </summary>
    internal class PortMappingOverviewViewModel : AbstractPortMappingOverviewViewModel
    {
        private readonly ObjectBroker broker;
        private readonly string localServerAddress;
        private readonly IPortMappingManager portMappingManager;
        /// <summary>
        /// Links each row made by Load or Persist to its stored mapping; a row added to Entries
        /// elsewhere has no key here until Persist creates a mapping for it.
        /// </summary>
        private readonly Dictionary<IPortMappingEntryViewModel, PortMappingDataObject> mappings = new Dictionary<IPortMappingEntryViewModel, PortMappingDataObject>();

        public PortMappingOverviewViewModel(ObjectBroker broker, string localServerAddress, IPortMappingManager portMappingManager, string serverHostName)
        {
            this.broker = broker;
            this.localServerAddress = localServerAddress;
            this.portMappingManager = portMappingManager;
            ServerHostName = serverHostName;
            Load();
        }

        public string ServerHostName { get; }

        public override int UnmappedAddressCount => portMappingManager.UnmappedDevices.Count;

        public override void ApplyChangesAndUpdate()
        {
            Persist();
            portMappingManager.UpdatePortMappings();
            // Load clears Entries and the dictionary, so references to earlier rows no longer
            // match anything.
            Load();
        }

        public void Persist()
        {
            // ToList copies the matches first, since removing from the dictionary while it is
            // being enumerated would throw.
            foreach (KeyValuePair<IPortMappingEntryViewModel, PortMappingDataObject> mapping in mappings.Where(m => !Entries.Contains(m.Key)).ToList())
            {
                broker.Remove(mapping.Value);
                mappings.Remove(mapping.Key);
            }

            foreach (PortMappingEntryViewModel entry in Entries.OfType<PortMappingEntryViewModel>().Where(e => e.IsModified))
            {
                PortMappingDataObject mapping;
                if (!mappings.TryGetValue(entry, out mapping))
                {
                    mapping = new PortMappingDataObject(LocalAddress(entry), entry.PublicPort, entry.PrivatePort, entry.Protocol);
                    broker.Add(mapping);
                    mappings[entry] = mapping;
                }
                else if (mapping.ManualEntry)
                {
                    mapping.LocalAddress = LocalAddress(entry);
                    mapping.PrivatePort = entry.PrivatePort;
                    mapping.Protocol = entry.Protocol;
                }

                // These fields are written for every modified row, new or existing, and IsModified
                // is reset so the next Persist skips the row.
                mapping.DisplayName = entry.DisplayName;
                mapping.PublicPort = entry.PublicPort;
                mapping.PublicPortFixed = entry.PublicPortFixed;
                entry.IsModified = false;
            }
        }

        /// <summary>The mapping's local address is written as address and port, as the port mapping manager writes it.</summary>
        private static string LocalAddress(IPortMappingEntryViewModel entry)
        {
            return new FullNetworkAddress(entry.PrivateAddress, entry.PrivatePort).ToString();
        }

        private void Load()
        {
            Entries.Clear();
            mappings.Clear();
            foreach (PortMappingDataObject mapping in broker[typeof(PortMappingDataObject)])
            {
                // A mapping counts as the server's when its local address begins with the server
                // placeholder; only mappings with neither a device nor that prefix get true for
                // both isManual arguments.
                bool isServer = mapping.LocalAddress.StartsWith(PortMappingManager.ServerDummyAddress);
                bool isManual = mapping.Device == null && !isServer;
                FullNetworkAddress address;
                var entry = new PortMappingEntryViewModel(
                    mapping.Device as IMappableNetworkDevice,
                    mapping.Device?.DisplayName ?? mapping.DisplayName ?? (isServer ? ServerHostName : null),
                    mapping.Device?.GetType().Name.Replace("DataObject", string.Empty) ?? (isServer ? Resources.Resources.EntryTypeServer : Resources.Resources.ManualEntryType),
                    isServer ? localServerAddress : FullNetworkAddress.TryParse(mapping.LocalAddress, mapping.PrivatePort, out address) ? address.Host : mapping.LocalAddress,
                    mapping.PrivatePort,
                    mapping.PublicPort,
                    mapping.PublicPortFixed,
                    isManual,
                    isManual,
                    mapping.Protocol);
                Entries.Add(entry);
                mappings[entry] = mapping;
            }
        }
    }
}
