/*
 * Keeps a bindable list of devices and their configuration states, filled and updated from an
 * asynchronous device-state client. Creating the view model starts a first fetch of all devices,
 * and later refreshes ask only for the endpoints already listed. The completion callback matches
 * returned records to existing rows by endpoint, adds rows for unseen endpoints, and copies name,
 * state, time and extra text into each row. RefreshRunning and ReadErrorOccurred raise change
 * notifications so a view can show progress and failure.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using Ixdalin.Net;
using Ixdalin.Vms.Config.DeviceCheckerFrontend.ServerData;
using Ixdalin.Vms.Shared.WebServices.Contracts.ConfigActivationService;

namespace Ixdalin.Vms.Config.DeviceCheckerFrontend.ViewModel.Imp
{
	internal class DeviceCheckerViewModel : IDeviceCheckerViewModel, INotifyPropertyChanged
	{
		private readonly IDeviceStatesClient deviceStatesClient;
		private readonly BindingList<ISingleCheckedDeviceViewModel> devices = new BindingList<ISingleCheckedDeviceViewModel>();
		private readonly TimeZoneInfo serverTimeZoneInfo;

		private bool refreshRunning;

		private bool readErrorOccurred;

		public DeviceCheckerViewModel(IDeviceStatesClient deviceStatesClient, TimeZoneInfo serverTimeZoneInfo)
		{
			this.deviceStatesClient = deviceStatesClient;
			this.serverTimeZoneInfo = serverTimeZoneInfo;
			// A fetch is already started by the time the constructor returns.
			Refresh();
		}

		public BindingList<ISingleCheckedDeviceViewModel> Devices => devices;

		public void Refresh()
		{
			RefreshRunning = true;
			// With no rows yet, all device states are requested; otherwise only the endpoints of
			// the rows already shown are requested.
			if (devices.Count == 0)
			{
				deviceStatesClient.BeginRetrieveDeviceStates(OnDeviceStatesRead);
			}
			else
			{
				var deviceAddresses = devices.Select((ISingleCheckedDeviceViewModel d) => d.NetworkAddress);
				deviceStatesClient.BeginRetrieveDeviceStates(deviceAddresses, OnDeviceStatesRead);
			}
		}

		private void OnDeviceStatesRead(IDictionary<IPEndPoint, DeviceRecord> deviceRecords)
		{
			if (deviceRecords != null)
			{
				if (devices.Count == 0)
				{
					// On the first fill, per-Add list events are suppressed, and a single
					// ResetBindings below replaces them.
					devices.RaiseListChangedEvents = false;
				}
				// Endpoints are the row keys; a row is only added when its key is missing here, so
				// this method never adds a duplicate endpoint.
				Dictionary<IPEndPoint, ISingleCheckedDeviceViewModel> oldDeviceViewModels = devices.ToDictionary((ISingleCheckedDeviceViewModel d) => d.NetworkAddress, (ISingleCheckedDeviceViewModel d) => d);
				foreach (KeyValuePair<IPEndPoint, DeviceRecord> readResult in deviceRecords)
				{
					ISingleCheckedDeviceViewModel vm;
					if (!oldDeviceViewModels.TryGetValue(readResult.Key, out vm))
					{
						vm = new SingleCheckedDeviceViewModel((IpAddressWithPort)readResult.Key);
						devices.Add(vm);
					}
					// The cast holds because every row in the list is created by this method as a
					// SingleCheckedDeviceViewModel.
					ApplyDeviceRecordData((SingleCheckedDeviceViewModel)vm, readResult.Value);
				}
				// This is true only when events were switched off above for the first fill.
				if (!devices.RaiseListChangedEvents)
				{
					devices.RaiseListChangedEvents = true;
					devices.ResetBindings();
				}
				ReadErrorOccurred = false;
			}
			else
			{
				// A null dictionary marks a failed read; existing rows keep their last values.
				ReadErrorOccurred = true;
			}
			// Cleared on both the success and the failure path.
			RefreshRunning = false;
		}

		public bool RefreshRunning
		{
			get
			{
				return refreshRunning;
			}
			set
			{
				refreshRunning = value;
				InvokePropertyChanged("RefreshRunning");
			}
		}

		public bool ReadErrorOccurred
		{
			get
			{
				return readErrorOccurred;
			}
			set
			{
				readErrorOccurred = value;
				InvokePropertyChanged("ReadErrorOccurred");
			}
		}
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises the event only when a handler is attached.
		/// </summary>
		private void InvokePropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		private void ApplyDeviceRecordData(SingleCheckedDeviceViewModel viewModel, DeviceRecord record)
		{
			viewModel.DisplayName = record.DisplayName;
			viewModel.State = record.ConfigurationState;
			// A NoUpdate state carries no meaningful time, so MinValue is shown; otherwise the
			// record time is read as UTC and moved to the server zone, e.g. 12:00 UTC with a UTC+1
			// server zone becomes 13:00.
			viewModel.TimeStamp = ((viewModel.State != ConfigurationStates.NoUpdate) ? TimeZoneInfo.ConvertTimeFromUtc(record.TimeStamp, serverTimeZoneInfo) : DateTime.MinValue);
			viewModel.AdditionalInformation = record.AdditionalInformation;
		}
	}
	/// <summary>
	/// One row of the device list; every setter raises PropertyChanged with its property name, even
	/// when the value is unchanged.
	/// </summary>
	internal class SingleCheckedDeviceViewModel : ISingleCheckedDeviceViewModel, INotifyPropertyChanged
	{
		private IPEndPoint networkAddress;

		private string displayName;

		private DateTime timeStamp;

		private ConfigurationStates state;

		private string additionalInformation;

		public SingleCheckedDeviceViewModel(IpAddressWithPort networkAddress)
		{
			// This endpoint is the key DeviceCheckerViewModel uses to match incoming records to
			// this row.
			NetworkAddress = (IPEndPoint)networkAddress;
		}

		public IPEndPoint NetworkAddress
		{
			get
			{
				return networkAddress;
			}
			set
			{
				networkAddress = value;
				InvokePropertyChanged("NetworkAddress");
			}
		}

		public string DisplayName
		{
			get
			{
				return displayName;
			}
			set
			{
				displayName = value;
				InvokePropertyChanged("DisplayName");
			}
		}

		public DateTime TimeStamp
		{
			get
			{
				return timeStamp;
			}
			set
			{
				timeStamp = value;
				InvokePropertyChanged("TimeStamp");
			}
		}

		public ConfigurationStates State
		{
			get
			{
				return state;
			}
			set
			{
				state = value;
				InvokePropertyChanged("State");
			}
		}

		public string AdditionalInformation
		{
			get
			{
				return additionalInformation;
			}
			set
			{
				additionalInformation = value;
				InvokePropertyChanged("AdditionalInformation");
			}
		}
		public event PropertyChangedEventHandler PropertyChanged;

		private void InvokePropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
