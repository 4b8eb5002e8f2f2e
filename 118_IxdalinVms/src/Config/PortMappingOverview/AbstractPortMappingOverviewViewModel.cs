/*
 * Keeps an observable list of port mapping entries and lets callers add, remove and check them. A
 * new entry copied from a template gets a private address stepped past every address already in
 * the list and a public port stepped past every used port. Entries bound to a device are never
 * removed. Subclasses supply the unmapped address count and how changes are applied.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Ixdalin.Net;
using Ixdalin.Vms.DataModels.Collections;
using Ixdalin.Vms.DataModels.Collections.Imp;
using JetBrains.Annotations;
using ObjectRepository.Packages.Network;

namespace Ixdalin.Vms.Config.PortMappingOverview
{
    internal abstract class AbstractPortMappingOverviewViewModel : IPortMappingOverviewViewModel
    {
        [NotNull]
        public IObservableCollection<IPortMappingEntryViewModel> Entries => entries;

        [NotNull]
        private readonly IObservableCollection<IPortMappingEntryViewModel> entries = new ObservableRangeCollection<IPortMappingEntryViewModel>();

        public abstract int UnmappedAddressCount { get; }

        protected AbstractPortMappingOverviewViewModel()
        {
        }

        public bool CanRemoveEntry(IPortMappingEntryViewModel entry)
        {
            // An entry is removable only while it is in the list and has no device.
            return Entries.Contains(entry) && entry.Device == null;
        }

        public void RemoveEntries(IEnumerable<IPortMappingEntryViewModel> entriesToRemove)
        {
            // Entries that have a device are silently kept and the rest are removed.
            entries.RemoveRange(entriesToRemove.Where(entry => entry.Device == null));
        }

        public IEnumerable<IPortMappingEntryViewModel> GetDuplicateEntries()
        {
            return Entries
                .GroupBy(e => new FullNetworkAddress(e.PrivateAddress, e.PrivatePort))
                .SelectMany(group => group.Skip(1));
        }

        public IPortMappingEntryViewModel AddEntry(IPortMappingEntryViewModel templateEntry)
        {
            PortMappingEntryViewModel newEntry = templateEntry != null ? CreateNewEntry(templateEntry) : CreateNewEntry();

            newEntry.IsModified = true;
            newEntry.PublicPortFixed = true;

            entries.Add(newEntry);
            return newEntry;
        }

        private static PortMappingEntryViewModel CreateNewEntry()
        {
            // Without a template the entry gets private port 80, public port 0 and HTTP.
            return new PortMappingEntryViewModel(null, null, null, null, 80, 0, false, true, true, Protocol.Http);
        }
        
        private PortMappingEntryViewModel CreateNewEntry(IPortMappingEntryViewModel templateEntry)
        {
            // For the private address we simply increment the IP address, starting at the template address.
            IPAddress privateAddress = new IPAddress(0);
            // On a failed parse TryParse sets the address to null, so the new entry gets no
            // private address.
            if (IPAddress.TryParse(templateEntry.PrivateAddress, out privateAddress))
            {
                var knownAddresses = new HashSet<IPAddress>(AllIpAddresses);
                while (knownAddresses.Contains(privateAddress))
                {
                    privateAddress = IncrementIpAddress(privateAddress);
                }
            }

            // Get all public ports that are used by other entries, because these must be avoided for the new entry.
            HashSet<int> knownPorts = new HashSet<int>(Entries.Select(e => e.PublicPort));
            // With ports {8080, 8081} in use, template port 8080 or 0 both end at 8082.
            int publicPort = templateEntry.PublicPort;

            // If no public port is defined, we search for the first unused port (max used + 1)
            if (publicPort == 0)
                publicPort = knownPorts.Max();
            
            // Then keep incrementing this port, until we find a port that is unused
            while (knownPorts.Contains(publicPort)) { publicPort++; }

            // Copy the protocol from the template or fall back to HTTP
            Protocol protocol = templateEntry.Protocol;
            // The enum's default value counts as unset.
            if (protocol == default)
                protocol = Protocol.Http;
            
            return new PortMappingEntryViewModel(null, null, null, privateAddress?.ToString(), templateEntry.PrivatePort, publicPort, false, true, true, protocol);
        }

        private static IPAddress IncrementIpAddress(IPAddress address)
        {
            byte[] addressBytes = address.GetAddressBytes();

            if (++addressBytes[3] != 0)
                return new IPAddress(addressBytes);

            if (++addressBytes[2] != 0)
                return new IPAddress(addressBytes);

            if (++addressBytes[1] != 0)
                return new IPAddress(addressBytes);

            ++addressBytes[0];
            return new IPAddress(addressBytes);
        }

        private IEnumerable<IPAddress> AllIpAddresses
        {
            get
            {
                foreach (IPortMappingEntryViewModel entry in Entries)
                {
                    // Entries whose private address does not parse are skipped.
                    if (IPAddress.TryParse(entry.PrivateAddress, out var address))
                        yield return address;
                }
            }
        }

        public abstract void ApplyChangesAndUpdate();
    }
}
