/*
 * Keeps two in-memory lookup tables that tell whether a device event matches a configured
 * compound-event mapping or trigger event. Entries go in one at a time through the Add methods,
 * are read back only as yes/no answers through the Is methods, and are all dropped together by
 * InvalidateCaches. Compound mappings are keyed by device id and state condition; trigger events
 * by device type name and event type id, then by state condition.
 */
using System;
using System.Collections.Generic;
using ObjectRepository.Packages.MalfunctionRelay;

namespace Ixdalin.Vms.Server.MalfunctionRelay
{
	/// <summary>
	/// Describes cache for <see cref="IMalfunctionRelay"/> device.
	/// </summary>
	public sealed class MalfunctionRelayEventsCache : IMalfunctionRelayEventsCache
	{
		private readonly Dictionary<KeyValuePair<Guid, string>, CompoundEventMappingDataObject> compoundEventMappings = new Dictionary<KeyValuePair<Guid, string>, CompoundEventMappingDataObject>();

		/// <summary>
		/// Two-level table: the outer key is the pair (device type name, event type id) and the
		/// inner key is the state condition, so one device type and event type can hold several
		/// conditions.
		/// </summary>
		private readonly Dictionary<KeyValuePair<string, string>, Dictionary<string, TriggerEventDataObject>> triggerEvents = new Dictionary<KeyValuePair<string, string>, Dictionary<string, TriggerEventDataObject>>();

		/// <inheritdoc/>
		public bool IsCompoundEvent(Guid compoundDeviceId, string stateCondition) => TryGetCompoundEventMapping(compoundDeviceId, stateCondition, out var _);

		/// <inheritdoc/>
		public bool IsTriggerEvent(string deviceTypeName, string eventTypeId, string stateCondition) => TryGetTriggerEvent(deviceTypeName, eventTypeId, stateCondition, out var _);

		/// <inheritdoc/>
		public void AddCompoundEventMapping(CompoundEventMappingDataObject compoundEventMappingDataObject)
		{
			if (compoundEventMappingDataObject == null)
			{
				throw new ArgumentNullException(nameof(compoundEventMappingDataObject));
			}

			var key = new KeyValuePair<Guid, string>(compoundEventMappingDataObject.CompoundDevice.Id, compoundEventMappingDataObject.EventStateCondition.StateCondition);
			// Dictionary.Add throws ArgumentException when the same device id and condition are
			// added twice, so the cache must be cleared before it is filled again.
			compoundEventMappings.Add(key, compoundEventMappingDataObject);
		}

		/// <inheritdoc/>
		public void AddTriggerEvent(TriggerEventDataObject triggerEventDataObject)
		{
			if (triggerEventDataObject == null)
			{
				throw new ArgumentNullException(nameof(triggerEventDataObject));
			}

			var subKey = new KeyValuePair<string, string>(triggerEventDataObject.DeviceTypeName, triggerEventDataObject.EventTypeId);
			if (!triggerEvents.TryGetValue(subKey, out var value))
			{
				value = new Dictionary<string, TriggerEventDataObject>();
				triggerEvents.Add(subKey, value);
			}

			// A null condition is stored under the empty string so it can serve as a dictionary
			// key; lookups map null the same way, so a trigger with no condition matches an event
			// with no state.
			var conditionKey = triggerEventDataObject.StateCondition ?? string.Empty;
			// For a duplicate condition the first entry added is kept and later ones are ignored,
			// whereas a duplicate compound mapping throws.
			if (!value.ContainsKey(conditionKey))
			{
				value.Add(conditionKey, triggerEventDataObject);
			}
		}

		/// <inheritdoc/>
		public void InvalidateCaches()
		{
			compoundEventMappings.Clear();
			triggerEvents.Clear();
		}

		private bool TryGetCompoundEventMapping(Guid compoundDeviceId, string stateCondition, out CompoundEventMappingDataObject compoundEventMappingDataObject)
		{
			var key = new KeyValuePair<Guid, string>(compoundDeviceId, stateCondition);
			return compoundEventMappings.TryGetValue(key, out compoundEventMappingDataObject);
		}

		private bool TryGetTriggerEvent(string deviceTypeName, string eventTypeId, string stateCondition, out TriggerEventDataObject triggerEventDataObject)
		{
			triggerEventDataObject = null;

			var key = new KeyValuePair<string, string>(deviceTypeName, eventTypeId);
			if (!triggerEvents.TryGetValue(key, out var value))
			{
				return false;
			}

			var conditionKey = stateCondition ?? string.Empty;
			if (!value.TryGetValue(conditionKey, out triggerEventDataObject))
			{
				return false;
			}

			return true;
		}
	}
}
