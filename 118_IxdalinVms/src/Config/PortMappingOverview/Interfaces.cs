/*
 * Defines the contracts for the port mapping overview dialog. One interface covers the dialog's
 * view model, which owns the observable entry list and the add, remove, duplicate-check and apply
 * operations. The other covers each row, which raises property changes and exposes its editable
 * fields, editability flags and port checks.
 */
using System.Collections.Generic;
using System.ComponentModel;
using ObjectRepository.Packages.Network;
using Ixdalin.Vms.DataModels.Collections;

namespace Ixdalin.Vms.Config.PortMappingOverview
{
    /// <summary>
    /// Represents the interaction logic and state of the port mapping overview dialog.
    /// </summary>
    public interface IPortMappingOverviewViewModel
    {
        /// <summary>
        /// An observable collection lets bound views follow entries as they are added or removed.
        /// </summary>
        IObservableCollection<IPortMappingEntryViewModel> Entries { get; }
        int UnmappedAddressCount { get; }

        /// <summary>
        /// A new entry is created from an existing entry used as a template and then returned.
        /// </summary>
        IPortMappingEntryViewModel AddEntry(IPortMappingEntryViewModel templateEntry);
        bool CanRemoveEntry(IPortMappingEntryViewModel entry);
        void RemoveEntries(IEnumerable<IPortMappingEntryViewModel> entriesToRemove);
        IEnumerable<IPortMappingEntryViewModel> GetDuplicateEntries();
        void ApplyChangesAndUpdate();
    }

    /// <summary>
    /// Represents an entry (i.e., a row) in the port mapping overview.
    /// </summary>
    public interface IPortMappingEntryViewModel : INotifyPropertyChanged
    {
        IMappableNetworkDevice Device { get; }
        string DisplayName { get; set; }
        string DeviceTypeDisplayName { get; }

        string PrivateAddress { get; set; }
        bool IsPrivateAddressEditable { get; }

        int PrivatePort { get; set; }
        bool IsPrivatePortEditable { get; }
        IEnumerable<int> PrivatePortSuggestions { get; }

        Protocol Protocol { get; set; }
        IEnumerable<Protocol> ProtocolList { get; }

        int PublicPort { get; set; }
        int OriginalPublicPort { get; }
        bool PublicPortFixed { get; set; }
        bool IsPublicPortFixedEditable { get; }

        bool IsValidPrivatePort(int port);
        bool IsValidPublicPort(int port);

        bool IsPublicPortEditable { get; }
        bool AutomaticPortAndProtocolAdjustment { get; set; }
    }
}
