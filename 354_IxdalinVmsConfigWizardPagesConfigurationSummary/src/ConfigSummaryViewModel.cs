using System;
using System.Collections.ObjectModel;
using System.Linq;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.DeviceData;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;
using Ixdalin.Vms.ConfigWizard.UiStrings;

namespace Ixdalin.Vms.ConfigWizard.Pages.ConfigurationSummary
{
    /// <summary>
    /// The summary of the configuration the wizard makes: every device of the wizard's model and, with port mapping
    /// enabled, the ports forwarded to them.
    /// </summary>
    public class ConfigSummaryViewModel
    {
        public ConfigSummaryViewModel(MainModel mainModel)
        {
            MainModel = mainModel;
        }

        public MainModel MainModel { get; }

        public ItemsViewModel AllDevices { get; } = new ItemsViewModel();

        public ItemsViewModel AllPortForwardedDevices { get; } = new ItemsViewModel();

        /// <summary>Lists the model's devices again (the pages before may have added or removed some).</summary>
        public void UpdateNewItems()
        {
            AllDevices.Items.Clear();
            AllPortForwardedDevices.Items.Clear();
            foreach (var device in MainModel.Devices.Select(d => new DeviceItemViewModel(d)))
            {
                AllDevices.Items.Add(device);
                if (MainModel.EnablePortMapping && device.Port > 0)
                {
                    AllPortForwardedDevices.Items.Add(new PortMappingViewModel(device));
                }
            }
        }
    }

    /// <summary>The rows of a list of the summary.</summary>
    public class ItemsViewModel
    {
        public ObservableCollection<object> Items { get; } = new ObservableCollection<object>();
    }

    /// <summary>A device of the summary: its type, address and name.</summary>
    public class DeviceItemViewModel
    {
        public DeviceItemViewModel(DeviceModel deviceModel)
        {
            var descriptor = deviceModel.Device.DeviceDescriptor;
            DeviceType = descriptor.DeviceType;
            IpAddress = descriptor.IpAddress;
            DisplayName = descriptor.DisplayName;
            Port = Uri.TryCreate(descriptor.Url, UriKind.Absolute, out Uri url) && !url.IsDefaultPort ? url.Port : 0;
        }

        public string DeviceType { get; }

        public string IpAddress { get; }

        public string DisplayName { get; }

        /// <summary>The port the device's address names (0: none).</summary>
        public int Port { get; }
    }

    /// <summary>A port forwarded to a device of the summary (the same port outside as inside).</summary>
    public class PortMappingViewModel
    {
        public PortMappingViewModel(DeviceItemViewModel device)
        {
            Device = device;
        }

        public DeviceItemViewModel Device { get; }
    }

    /// <summary>The summary's lists as the rows of the export (a header row first).</summary>
    public static class ExportDataProvider
    {
        public static string[][] GetDeviceData(DeviceItemViewModel[] devices)
        {
            var header = new[] { ResConfigurationSummary.GridHeaderDeviceType, ResConfigurationSummary.GridHeaderIpAddress };
            return new[] { header }.Concat(devices.Select(d => new[] { d.DeviceType, d.IpAddress })).ToArray();
        }

        public static string[][] GetPortMappingData(PortMappingViewModel[] portMappings)
        {
            var header = new[] { ResConfigurationSummary.GridHeaderIpAddress, ResConfigurationSummary.GridHeaderPrivatePort, ResConfigurationSummary.GridHeaderPublicPort };
            return new[] { header }.Concat(portMappings.Select(p => new[] { p.Device.IpAddress, p.Device.Port.ToString(), p.Device.Port.ToString() })).ToArray();
        }
    }
}
