/*
 * Describes the remote access settings state: local and external server addresses, the mapping
 * switch, port ranges and host name, along with Persist and ShowPortMappings.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using ObjectRepository;
using Ixdalin.Net;
using Ixdalin.Vms.Frontend.Shared.PortAllocation;
using Ixdalin.Vms.Config.Core.ServerInformation;

namespace Ixdalin.Vms.Config.NetworkSettings
{
    public interface IRemoteAccessSettingsModel
    {
        int DeviceCount { get; }

        /// <summary>
        /// A BindingList raises list-change notifications, so bound controls follow added or
        /// removed addresses.
        /// </summary>
        BindingList<string> LocalServerAddressList { get; }

        string LocalServerAddress { get; set; }

        string ExternalServerAddress { get; set; }

        bool MappingEnabled { get; set; }

        IList<PortRange> PortRanges { get; }

        string ServerHostName { get; }

        void Persist();
        void ShowPortMappings(Control parent);
    }
}
