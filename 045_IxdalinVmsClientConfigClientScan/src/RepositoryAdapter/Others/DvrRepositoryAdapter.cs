/*
 * Adds DVR devices by running a DvrScanClient for each assigned device one after another, blocking
 * on a ManualResetEvent until that client raises ScanFinished. A progress imitation timer advances
 * the bar during each scan, and after each device the progress is set to that device's share of
 * 100. Scan errors are collected as messages and returned as a bulleted list in the CommitResult.
 * A scanned device is accepted only if its address is not yet known among all devices.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using Ixdalin.Vms.Client.ConfigClient.Scan.Model;
using Ixdalin.Vms.Client.ConfigClient.Scan.RepositoryAdapter.PlainList;
using Ixdalin.Vms.Client.ConfigClient.Scan.Util;
using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator;
using Ixdalin.Vms.Frontend.Shared.Dvr.DvrDeviceScanClient;
using ObjectRepository;
using ObjectRepository.Packages.Core;

namespace Ixdalin.Vms.Client.ConfigClient.Scan.RepositoryAdapter.Others
{
	internal class DvrRepositoryAdapter : IPlainListRepositoryAdapter
	{
		private readonly IAddRemoveBroker addRemoveBroker;
		private readonly INetworkAddressValidator networkAddressValidator;

		public DvrRepositoryAdapter(IObjectBroker broker, INetworkAddressValidatorFactory networkAddressValidatorFactory)
		{
			addRemoveBroker = (IAddRemoveBroker)broker;
			this.networkAddressValidator = networkAddressValidatorFactory.Create(broker);
		}

		public bool AcceptsScannedDevice(IScannedDevice scannedDevice)
		{
			return !networkAddressValidator.Exist(scannedDevice.NetworkAddress, AddressTypes.AllDevices);
		}

		public bool RequiresProgressIndication(ICollection<IAssignedDevice> devices)
		{
			return true;
		}

		public CommitResult Commit(ICollection<IAssignedDevice> devices, IProgressIndicator progress, IList<DataObject> createdDevices)
		{
			var errorDevices = new List<string>();
			var progressPerDevice = 0;

			foreach (var assignedDevice in devices)
			{
				progress.InfoText = string.Format(Resource.ProgressAdding, assignedDevice.NetworkAddress);

				// Each device gets 100 / devices.Count percent by integer division; with 3 devices
				// the timer moves from the current value toward current + 33.
				using (var progressTimer = new ProgressImitationTimer(1000, 5, progress.Progress, progress.Progress + 100 / devices.Count, p => progress.Progress = p))
				using (var scanFinished = new ManualResetEvent(false))
				{
					var scanClient = GetScanClient(assignedDevice);
					scanClient.ScanFinished += (sender, args) =>
					{
						if (args.ScanStatus == ScanStatus.Error)
						{
							errorDevices.Add(args.ScanStatusMessage);
						}
						scanFinished.Set();
					};
					scanClient.Scan();
					// The commit thread waits here until the event handler above signals the
					// scan's end.
					scanFinished.WaitOne();
				}

				// Multiplying before dividing gives 33, 66, then 100 for 3 devices, so the last
				// device always lands on 100.
				progress.Progress = ++progressPerDevice * 100 / devices.Count;

				// A cancel request is checked only after the current device's scan has finished.
				if (progress.RequestCancel)
				{
					break;
				}
			}

			var strBuilder = new StringBuilder();
			foreach (var errorDevice in errorDevices)
			{
				strBuilder.Append(Resource.DeviceListBullet).AppendLine(errorDevice);
			}

			return new CommitResult(errorDevices.Count == 0, strBuilder.ToString());
		}

		private DvrScanClient GetScanClient(IAssignedDevice device)
		{
			var networkAddressValidatorAdapter = new SharedNetworkAddressValidatorAdapter(networkAddressValidator);

			bool deviceSupportsHttps = false;
			// HTTPS is used only when the device's Tag is a scanned device whose scan reported
			// HTTPS support; otherwise false.
			var scannedDevice = device.Tag as IScannedDevice;
			if (scannedDevice != null)
			{
				deviceSupportsHttps = scannedDevice.ScannedData.SupportsHttps;
			}

			return new DvrScanClient(addRemoveBroker, device.DisplayName, device.NetworkAddress, device.UserName, device.Password, deviceSupportsHttps, networkAddressValidatorAdapter);
		}
	}
}
