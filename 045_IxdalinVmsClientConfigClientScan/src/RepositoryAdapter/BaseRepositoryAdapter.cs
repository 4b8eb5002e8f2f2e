/*
 * Provides the shared commit flow for adapters that turn assigned devices into repository data
 * objects, plus extension helpers that copy values between the two sides. Commit suspends the
 * device factory's event notification, clears the creation-failure list, runs the subclass's
 * InternalCommit, and turns the recorded failures into a CommitResult. CreateDataObjectChecked
 * wraps the subclass's raw creation so a failure is recorded with a localized reason and null is
 * returned instead of an exception. ReadOnvifInformation fills an OnvifCapabilities entry in a
 * device's ExtraData, and the ValueTransfer helpers later move those capabilities and the
 * authentication state onto data objects.
 */
namespace Ixdalin.Vms.Client.ConfigClient.Scan.RepositoryAdapter
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.Linq;
	using System.Net;
	using System.Text;
	using System.Threading;
	using System.Threading.Tasks;
	using Ixdalin.Cctv.DeviceApi;
	using Ixdalin.Cctv.DeviceApi.Config;
	using Ixdalin.Vms.Client.ConfigClient.Scan.Model;
	using Ixdalin.Vms.Client.ConfigClient.Scan.ViewModel.AuthenticateDevices;
	using Ixdalin.Vms.Config.DeviceFactory;
	using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.Capabilities;
	using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.DeviceFactory;
	using log4net;
	using ObjectRepository;
	using ObjectRepository.Packages.Core;
	using ObjectRepository.Packages.Exceptions;
	using ObjectRepository.Packages.Onvif;
	using Ixdalin.Vms.Frontend.Shared.ConfigurationApi;
	using Ixdalin.Vms.Infrastructure.Threading.Tasks;
	using Ixdalin.Utilities;

	/// <summary>
	/// Base for adapters that create repository objects of type T; subclasses supply the raw
	/// creation and the commit body, while failures collect in the two protected lists below.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1715:IdentifiersShouldHaveCorrectPrefix", MessageId = "T")]
	internal abstract class BaseRepositoryAdapter<T> : IRepositoryAdapter where T : class
	{
		/// <summary>
		/// The open generic type is passed, so every closed BaseRepositoryAdapter&lt;T&gt; logs
		/// under the same logger name.
		/// </summary>
		private static readonly ILog Logger = LogManager.GetLogger(typeof (BaseRepositoryAdapter<>));

		/// <summary>
		/// Pairs of device and localized reason for objects that could not be created; Commit
		/// clears it before each run, and GetErrorMessage groups by the reason text.
		/// </summary>
		protected readonly IList<Tuple<IAssignedDevice, string>> NotCreatedDevices = new List<Tuple<IAssignedDevice, string>>();
		/// <summary>
		/// Pairs of device and localized reason for failed follow-up actions, listed after the
		/// creation failures in GetErrorMessage.
		/// </summary>
		protected readonly IList<Tuple<IAssignedDevice, string>> ActionErrorDevices = new List<Tuple<IAssignedDevice, string>>();

		public abstract bool RequiresProgressIndication(ICollection<IAssignedDevice> devices);

		protected abstract T CreateDataObjectRaw(IAssignedDevice device, IProgressIndicator progress);

		/// <summary>
		/// Returns the created object or null, and on null records the device in NotCreatedDevices;
		/// only exceptions that ExceptionHandler.IsCritical flags leave this method.
		/// </summary>
		protected T CreateDataObjectChecked(IAssignedDevice device, IProgressIndicator progress)
		{
			try
			{
				var result = CreateDataObjectRaw(device, progress);

				// A null from the creator is not an exception, so it is recorded here with the
				// generic add-device error and the null is still returned.
				if (result == null)
				{
					Logger.WarnFormat("Could not create data object for {0} because creator returned null.", device.NetworkAddress);
					NotCreatedDevices.Add(Tuple.Create(device, Resource.AddDeviceError));
				}

				return result;
			}
			catch (MaxLogicalNumberReachedException)
			{
				Logger.InfoFormat("Could not create data object for {0} because maximum logical number reached.", device.NetworkAddress);
				NotCreatedDevices.Add(Tuple.Create(device, Resource.MaxLogicalNumberReached));
				return null;
			}
			catch (DataObjectCreationFailedException createEx)
			{
				Logger.InfoFormat("Could not create data object for {0}; reason: {1}.", device.NetworkAddress, createEx.Message);
				// The localized reason from the exception becomes the group heading in the error
				// message, while the unlocalized Message goes only to the log.
				NotCreatedDevices.Add(Tuple.Create(device, createEx.LocalizedFailureReason));
				return null;
			}
			catch (Exception ex)
			{
				if (ExceptionHandler.IsCritical(ex))
				{
					// Critical exceptions are rethrown unchanged, so they are neither recorded nor
					// turned into a null result.
					throw;
				}

				Logger.Error(string.Format("Could not create data object for {0} because of exception.", device.NetworkAddress), ex);
				NotCreatedDevices.Add(Tuple.Create(device, Resource.AddDeviceError));
				return null;
			}
		}

		abstract protected void InternalCommit(ICollection<IAssignedDevice> devices, IProgressIndicator progress, IList<DataObject> createdDevices);

		/// <summary>
		/// Success is true exactly when GetErrorMessage returns null, which the base implementation
		/// does only when both failure lists are empty.
		/// </summary>
		public CommitResult Commit(ICollection<IAssignedDevice> devices, IProgressIndicator progress, IList<DataObject> createdDevices)
		{
			try
			{
				// Event notification stays suspended for the whole commit; the finally block
				// resumes it even if InternalCommit throws.
				VcsDeviceFactory.Instance.SuspendEventNotification();

				// Clearing here keeps creation failures from an earlier commit out of this result.
				NotCreatedDevices.Clear();

				InternalCommit(devices, progress, createdDevices);

				var errorMessage = GetErrorMessage();
				return new CommitResult(errorMessage == null, errorMessage);
			}
			finally
			{
				VcsDeviceFactory.Instance.ResumeEventNotification(false);
			}
		}

		/// <summary>
		/// Builds one heading line per distinct reason, followed by that reason's devices sorted by
		/// network address, each on a bulleted line.
		/// </summary>
		virtual protected string GetErrorMessage()
		{
			if (NotCreatedDevices.Count == 0 && ActionErrorDevices.Count == 0)
			{
				return null;
			}

			var strBuilder = new StringBuilder();
			var deviceCount = 0;

			foreach (var error in NotCreatedDevices.GroupBy(x => x.Item2))
			{
				strBuilder.AppendLine(error.Key);
				foreach (var item in error.OrderBy(x => x.Item1.NetworkAddress))
				{
					strBuilder.Append(Resource.DeviceListBullet).AppendLine(item.Item1.NetworkAddress);

					// The count runs across all groups; when the 21st address is appended, an
					// ellipsis bullet follows and this group's loop stops.
					if (++deviceCount > 20)
					{
						strBuilder.Append(Resource.DeviceListBullet).AppendLine(Resource.DeviceListEllipsis);
						break;
					}
				}
			}

			// Action errors are listed only while no more than 20 addresses have been written so
			// far.
			if (deviceCount <= 20)
			{
				foreach (var error in ActionErrorDevices.GroupBy(x => x.Item2))
				{
					strBuilder.AppendLine(error.Key);
					foreach (var item in error.OrderBy(x => x.Item1.NetworkAddress))
					{
						strBuilder.Append(Resource.DeviceListBullet).AppendLine(item.Item1.NetworkAddress);

						if (++deviceCount > 20)
						{
							strBuilder.Append(Resource.DeviceListBullet).AppendLine(Resource.DeviceListEllipsis);
							break;
						}
					}
				}
			}

			return strBuilder.ToString();
		}

		/// <summary>
		/// The default action does nothing and reports success at once through a completed task.
		/// </summary>
		virtual protected Task<DeviceActionResult> PerformAdditionalDeviceActionsAsync(IAssignedDevice device, CancellationToken cancellationToken)
		{
			return Task.FromResult(new DeviceActionResult(device, true, null));
		}

		/// <summary>
		/// Blocks on the task's Result, then copies the ONVIF data into the device's
		/// OnvifCapabilities entry in ExtraData.
		/// </summary>
		protected static void ReadOnvifInformation(IAssignedDevice device, Task<Tuple<ManufacturerModelResult, InputsRelaysResult>> readOnvifInfoTask)
		{
			OnvifCapabilities onvifCapabilities;

			// The capabilities entry is created before the task is read, so the device carries one
			// even when the read fails and the method returns early.
			if (!device.ExtraData.TryGet(DeviceProperty.OnvifCapabilities, out onvifCapabilities))
			{
				onvifCapabilities = new OnvifCapabilities();
				device.ExtraData.Append(DeviceProperty.OnvifCapabilities, onvifCapabilities);
			}

			Tuple<ManufacturerModelResult, InputsRelaysResult> deviceInfo;
			try
			{
				deviceInfo = readOnvifInfoTask.Result;
			}
			catch (AggregateException ex)
			{
				// A faulted task is only logged; the device keeps whatever capabilities it already
				// had.
				Logger.ErrorFormat("{0}: {1}", ex.Message, ex.GetInnerException());
				return;
			}

			var manufacturerModelResult = deviceInfo.Item1;
			Logger.InfoFormat("manufacturerModelResult.State={0}", manufacturerModelResult.State);

			// Manufacturer, model and firmware are taken only when that query's state is Ok, and
			// empty values never overwrite existing ones; stored text is upper-cased with
			// invariant culture.
			if (manufacturerModelResult.State == Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.AuthenticationState.Ok)
			{
				if (!string.IsNullOrEmpty(manufacturerModelResult.Manufacturer))
				{
					onvifCapabilities.Manufacturer = manufacturerModelResult.Manufacturer.ToUpperInvariant();
				}

				if (!string.IsNullOrEmpty(manufacturerModelResult.Model))
				{
					onvifCapabilities.Model = manufacturerModelResult.Model.ToUpperInvariant();
				}

				if (!string.IsNullOrEmpty(manufacturerModelResult.Firmware))
				{
					onvifCapabilities.Firmware = manufacturerModelResult.Firmware.ToUpperInvariant();
				}
			}

			var inputsRelaysResult = deviceInfo.Item2;
			Logger.InfoFormat("inputsRelaysResult.State={0}", inputsRelaysResult.State);

			// The input and relay counts are checked separately from the manufacturer query, so
			// either half can succeed alone.
			if (inputsRelaysResult.State == Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.AuthenticationState.Ok)
			{
				if (inputsRelaysResult.NumberOfInputs.HasValue)
				{
					onvifCapabilities.NumberOfAlarmInputs = inputsRelaysResult.NumberOfInputs.Value;
				}

				if (inputsRelaysResult.NumberOfRelays.HasValue)
				{
					onvifCapabilities.NumberOfRelays = inputsRelaysResult.NumberOfRelays.Value;
				}
			}
		}
	}

	/// <summary>
	/// Extension methods that copy values between assigned devices and repository data objects.
	/// </summary>
	internal static class ValueTransfer
	{
		/// <summary>
		/// The display name is always copied; the address and credentials are copied only when the
		/// source implements INetworkDevice.
		/// </summary>
		public static void CopyDataTo(this CoreDataObject sourceDO, Model.Imp.AssignedDevice target)
		{
			target.DisplayName = sourceDO.DisplayName;

			var netDevice = sourceDO as INetworkDevice;
			if (netDevice != null)
			{
				target.NetworkAddress = netDevice.NetworkAddress;
				target.UserName = netDevice.Credentials.UserName;
				target.Password = netDevice.Credentials.Password;
			}
		}

		/// <summary>
		/// Fills a data object from an assigned device; the broker is used only to look up a
		/// default ONVIF event definition.
		/// </summary>
		public static void CopyDataTo(this IAssignedDevice source, CoreDataObject targetDO, IObjectBroker broker)
		{
			targetDO.DisplayName = source.DisplayName;

			var netDevice = targetDO as IConfigurableNetworkDevice;
			if (netDevice != null)
			{
				netDevice.NetworkAddress = source.NetworkAddress;
				netDevice.Credentials = new NetworkCredential(source.UserName, source.Password);
			}

			var onvifDevice = targetDO as OnvifEncoderDataObject;
			// ONVIF data is applied only to an encoder that has neither an event definition nor a
			// manufacturer, so values already set are never replaced.
			if (onvifDevice != null
				&& onvifDevice.EventDefinition == null
				&& string.IsNullOrEmpty(onvifDevice.Manufacturer))
			{
				var onvifCapabilities = source.ExtraData.Get(DeviceProperty.OnvifCapabilities, null as OnvifCapabilities);
				// Without a manufacturer in the stored capabilities, nothing is set; values stored
				// by ReadOnvifInformation arrive upper-cased.
				if (onvifCapabilities != null && !string.IsNullOrEmpty(onvifCapabilities.Manufacturer))
				{
					onvifDevice.Manufacturer = onvifCapabilities.Manufacturer;
					onvifDevice.Model = onvifCapabilities.Model;

					var eventDefinitionProvider = new Ixdalin.Vms.Frontend.Shared.ConfigurationApi.DeviceFactory.EventDefinitionProvider(broker);
					onvifDevice.EventDefinition = eventDefinitionProvider.FindDefaultEventDefinition(onvifDevice.Manufacturer, onvifDevice.Model);
				}
			}
		}

		/// <summary>
		/// A missing state counts as Pending, which leaves the target unchanged; states without a
		/// case below also change nothing.
		/// </summary>
		public static T UpdateAuthenticationState<T>(this T target, IAssignedDevice source)
		{
			var authenticationState = source.ExtraData.Get(DeviceProperty.AuthenticationState, AuthenticationState.Pending);
			if (authenticationState == AuthenticationState.Pending)
			{
				return target;
			}

			var authDevice = target as ObjectRepository.Packages.Vms.IProtectedDevice;
			if (authDevice != null)
			{
				switch (authenticationState)
				{
					// Unknown and Unreachable both map to an Unknown authentication state; they
					// differ only in the ping state set below.
					case AuthenticationState.Unknown:
						authDevice.CanAuthenticate = ObjectRepository.Packages.Vms.AuthenticationState.Unknown;
						break;
					case AuthenticationState.Ok:
						authDevice.CanAuthenticate = ObjectRepository.Packages.Vms.AuthenticationState.Ok;
						break;
					case AuthenticationState.Locked:
						authDevice.CanAuthenticate = ObjectRepository.Packages.Vms.AuthenticationState.AccessLocked;
						break;
					case AuthenticationState.Unreachable:
						authDevice.CanAuthenticate = ObjectRepository.Packages.Vms.AuthenticationState.Unknown;
						break;
				}
			}

			var pingable = target as ObjectRepository.Packages.Vms.IPingable;
			if (pingable != null)
			{
				switch (authenticationState)
				{
					case AuthenticationState.Unknown:
						pingable.State = ObjectRepository.Packages.Vms.State.NotAvailable;
						break;
					case AuthenticationState.Ok:
						pingable.State = ObjectRepository.Packages.Vms.State.Alive;
						break;
					// A locked device still answered, so it is reported as alive.
					case AuthenticationState.Locked:
						pingable.State = ObjectRepository.Packages.Vms.State.Alive;
						break;
					case AuthenticationState.Unreachable:
						pingable.State = ObjectRepository.Packages.Vms.State.NotAlive;
						break;
				}
			}

			return target;
		}

		/// <summary>
		/// Replaces the credentials with a new NetworkCredential built from the device's user name
		/// and password, and returns the target so calls can be chained.
		/// </summary>
		public static T UpdateCredentials<T>(this T target, IAssignedDevice source) where T : IConfigurableNetworkDevice
		{
			target.Credentials = new NetworkCredential(source.UserName, source.Password);
			return target;
		}
	}
}
