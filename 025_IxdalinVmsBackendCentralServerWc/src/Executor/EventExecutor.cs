/*
 * Turns a simulated event received by the service into a real event on a device. It finds the
 * device through the event manager and picks the device's sink whose event type id matches. It
 * then either sets a new enum state or fires a peak event with filtered additional data. Both
 * paths tag the event with the "Simulated Event" detail and log what was triggered.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text;

using Ixdalin.Infrastructure.ArgumentGuard;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Descriptors;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Events;
using Ixdalin.Vms.Core;
using log4net;
using Ixdalin.Vms.Shared.WebServices.Contracts.EventSimulator;
using Ixdalin.Vms.Shared.AdditionalData;


namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.EventSimulatorService.Executor
{
	public class EventExecutor : IEventExecutor
	{
		private static readonly ILog Logger = LogManager.GetLogger(typeof(EventExecutor));
		private readonly IEventManager eventManager;

		private const string SIMULATEDEVENTDETAIL = "Simulated Event";

		public EventExecutor(IEventManager eventManager)
		{
			ArgumentGuard.VerifyNullObject(eventManager, "eventManager");
			this.eventManager = eventManager;
		}

		public void Execute(Event eventTask)
		{
			ArgumentGuard.VerifyNullObject(eventTask, "eventTask");

			// The device must be found and must implement IDeviceLocal. An unknown id and a device
			// of another kind both give null here and end in an ArgumentException.
			IDeviceLocal deviceLocal = GetDeviceLocal(eventTask.EntityId);
			if (deviceLocal == null)
			{
				throw new ArgumentException("deviceLocal not found");
			}

			// Each cast assumes the object's runtime type agrees with its EventKind; a mismatch
			// throws InvalidCastException.
			switch (eventTask.EventKind)
			{
				case EventKind.PeakEvent:
					TriggerPeakEvent(deviceLocal, (PeakEvent)eventTask);
					break;
				case EventKind.StateChangeEvent:
					TriggerStateEvent(deviceLocal, (StateChangeEvent)eventTask);
					break;
				default:
					throw new ArgumentOutOfRangeException("eventTask");
			}
		}

		private static void TriggerStateEvent(IDeviceLocal deviceLocal, StateChangeEvent stateEvent)
		{
			// First throws InvalidOperationException when the device has no state sink for this
			// event type id, before any parsing happens.
			var stateEventSink = deviceLocal.StateEventSinks.First(
				sink => sink.EventTypeDescriptor.EventTypeId == stateEvent.EventTypeId);
			
			// parse the new value for the stateEvent
			Type stateEnumType = stateEventSink.EventTypeDescriptor.StateEnum;

			// parse state
			object state;
			try
			{
				// Enum.Parse is case-sensitive and accepts member names or numeric strings. For an
				// enum with Open and Closed, "Closed" parses, but "closed" fails and becomes the
				// ArgumentException below.
				state = Enum.Parse(stateEnumType, stateEvent.NewStateValue);
			}
			catch (Exception)
			{
				throw new ArgumentException("stateEventJob.NewStateValue could not be cast to stateEnumType.");
			}

			// set and fire the new state event
			try
			{
				// The enum type is only known at runtime, so SetState is looked up on the closed
				// IStateEventSink<T> and invoked by reflection with the parsed state and the
				// detail text. Any failure here, including in the log call, surfaces as
				// InvalidOperationException.
				GetGenericSetStateMethodInfo(stateEnumType).Invoke(stateEventSink, new object[] { state, SIMULATEDEVENTDETAIL });
				Logger.InfoFormat("EventSimulatorService triggered a State event - DeviceId:{0}  DeviceName:{1}  StateEventTypeId:{2}  NewStateValue:{3}",
					stateEvent.EntityId, deviceLocal.Name, stateEvent.EventTypeId, stateEvent.NewStateValue);
			}
			catch (Exception)
			{
				throw new InvalidOperationException("IStateEventSink<>.SetState method could not be invoked.");
			}
		}

		private static void TriggerPeakEvent(IDeviceLocal deviceLocal, PeakEvent peakEvent)
		{
			// First throws InvalidOperationException when no peak sink matches the event type id.
			// The cast requires the matching sink to implement IPeakEventSink.
			IPeakEventSink peakEventSink = (IPeakEventSink)deviceLocal.PeakEventSinks.First(sink => sink.EventTypeDescriptor.EventTypeId == peakEvent.EventTypeId);

			// additionalData received from the simulation client could not be used directly,
			// because there is no deserialization and casting within the tests executed at CI

			// add caller input
			var eventData = new LogContainer(DateTime.UtcNow);
			eventData.SetEventParams(SIMULATEDEVENTDETAIL);

			// add additional data
			if (peakEvent.AdditionalData != null)
			{
				foreach (var data in peakEvent.AdditionalData)
				{
					// Only keys known to AttributeInfoProvider are copied, and unknown keys are
					// dropped silently. The log line below still lists every pair.
					if (AttributeInfoProvider.Instance.GetAttributeInfo(data.Key) != null)
					{
						eventData.AddAdditionalData(data.Key, data.Value);
					}
				}
			}

			EventSinkExtender.FireEvent(peakEventSink, deviceLocal, eventData);
			Logger.InfoFormat("EventSimulatorService triggered a Peak event - DeviceId:{0}  DeviceName:{1}  PeakEventTypeId:{2}  {3}",
				peakEvent.EntityId, deviceLocal.Name, peakEvent.EventTypeId, GetAdditionalDataInfo(peakEvent));
		}

		private IDeviceLocal GetDeviceLocal(Guid deviceId)
		{
			return this.eventManager.GetDevice(deviceId) as IDeviceLocal;
		}

		/// <summary>
		/// Returns the SetState method info that is used to set the state of a IStateEventSink.
		/// </summary>
		/// <param name="stateEnumType">stateEnum type</param>
		/// <returns>MethodInfo</returns>
		private static MethodInfo GetGenericSetStateMethodInfo(Type stateEnumType)
		{
			return typeof(IStateEventSink<>)
						.MakeGenericType(stateEnumType)
						.GetMethod("SetState");
		}

		private static string GetAdditionalDataInfo(PeakEvent peakEvent)
		{
			if (peakEvent.AdditionalData != null)
			{
				StringBuilder sb = new StringBuilder();
				foreach (var data in peakEvent.AdditionalData)
				{
					// For {"Speed":"5","Lane":"2"} this yields "Speed:5  Lane:2  ", with a
					// trailing double space. Null data gives an empty string.
					sb.Append(string.Format("{0}:{1}  ", data.Key, data.Value));
				}
				return sb.ToString();
			}
			return string.Empty;
		}
	} // class EventExecutor
}//namespace
