/*
 * Holds one editable port mapping row for data binding. Each settable value goes through Set,
 * which ignores equal values, marks the row modified and raises PropertyChanged with the
 * property's name. The public port given to the constructor is kept in OriginalPublicPort, so
 * later edits can be compared with it. Both port checks accept 1 to 65535.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using ObjectRepository.Packages.Network;

namespace Ixdalin.Vms.Config.PortMappingOverview
{
    /// <summary>
    /// A row of the port mapping overview: a device's (or, without a device, a manually added) private address and
    /// port and the public port it is mapped to. Written from the overview's callers.
    /// </summary>
    internal class PortMappingEntryViewModel : IPortMappingEntryViewModel
    {
        /// <summary>
        /// The highest TCP or UDP port number, used as the upper bound of both port checks.
        /// </summary>
        private const int MaxPort = 65535;

        private string displayName;
        private string privateAddress;
        private int privatePort;
        private Protocol protocol;
        private int publicPort;
        private bool publicPortFixed;

        public PortMappingEntryViewModel(IMappableNetworkDevice device, string displayName, string deviceTypeDisplayName, string privateAddress,
            int privatePort, int publicPort, bool publicPortFixed, bool isPrivateAddressEditable, bool isPrivatePortEditable, Protocol protocol)
        {
            Device = device;
            this.displayName = displayName;
            DeviceTypeDisplayName = deviceTypeDisplayName;
            this.privateAddress = privateAddress;
            this.privatePort = privatePort;
            this.publicPort = publicPort;
            // Stored apart from the editable value, so later writes to PublicPort do not change
            // it.
            OriginalPublicPort = publicPort;
            this.publicPortFixed = publicPortFixed;
            IsPrivateAddressEditable = isPrivateAddressEditable;
            IsPrivatePortEditable = isPrivatePortEditable;
            this.protocol = protocol;
        }

        /// <summary>
        /// Raised only for real changes through the setters. The constructor raises nothing and
        /// leaves IsModified false.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>True once a value of the row was changed (or the row was added) and not yet applied.</summary>
        public bool IsModified { get; set; }

        public IMappableNetworkDevice Device { get; }

        public string DisplayName
        {
            get => displayName;
            set => Set(ref displayName, value);
        }

        public string DeviceTypeDisplayName { get; }

        public string PrivateAddress
        {
            get => privateAddress;
            set => Set(ref privateAddress, value);
        }

        public bool IsPrivateAddressEditable { get; }

        public int PrivatePort
        {
            get => privatePort;
            set => Set(ref privatePort, value);
        }

        public bool IsPrivatePortEditable { get; }

        /// <summary>
        /// Offers only the current private port, read on every call, so the list follows edits.
        /// </summary>
        public IEnumerable<int> PrivatePortSuggestions => new[] { privatePort };

        public Protocol Protocol
        {
            get => protocol;
            set => Set(ref protocol, value);
        }

        /// <summary>
        /// All Protocol values except Undefined, in declaration order, built again on every read.
        /// </summary>
        public IEnumerable<Protocol> ProtocolList => Enum.GetValues(typeof(Protocol)).Cast<Protocol>().Where(p => p != Protocol.Undefined);

        public int PublicPort
        {
            get => publicPort;
            set => Set(ref publicPort, value);
        }

        public int OriginalPublicPort { get; }

        public bool PublicPortFixed
        {
            get => publicPortFixed;
            set => Set(ref publicPortFixed, value);
        }

        /// <summary>
        /// For this row type both public port values can always be edited.
        /// </summary>
        public bool IsPublicPortFixedEditable => true;

        public bool IsPublicPortEditable => true;

        /// <summary>
        /// A plain property: setting it neither marks the row modified nor raises PropertyChanged.
        /// </summary>
        public bool AutomaticPortAndProtocolAdjustment { get; set; }

        public bool IsValidPrivatePort(int port)
        {
            // Example: 0 and 65536 are refused, 1 and 65535 are accepted.
            return port > 0 && port <= MaxPort;
        }

        public bool IsValidPublicPort(int port)
        {
            return port > 0 && port <= MaxPort;
        }

        private void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            // The default comparer compares strings and enums by value, so entering the same text
            // again does not mark the row modified.
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return;
            }

            field = value;
            IsModified = true;
            // CallerMemberName supplies the calling property's name, for example "PublicPort", so
            // a bound grid cell refreshes. IsModified is set before the event is raised, so
            // handlers already see it.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
