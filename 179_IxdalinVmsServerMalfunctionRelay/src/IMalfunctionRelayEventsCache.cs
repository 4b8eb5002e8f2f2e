using System;
using ObjectRepository.Packages.MalfunctionRelay;

namespace Ixdalin.Vms.Server.MalfunctionRelay
{
	/// <summary>
	/// Interface for MalfunctionRelayEventsCache class.
	/// </summary>
	public interface IMalfunctionRelayEventsCache
	{
		/// <summary>
		/// Determines whether is a compound event.
		/// </summary>
		/// <param name="compoundDeviceId">The compoundDeviceId<see cref="Guid"/>.</param>
		/// <param name="stateCondition">The stateCondition<see cref="string"/>.</param>
		/// <returns>True or false.</returns>
		bool IsCompoundEvent(Guid compoundDeviceId, string stateCondition);

		/// <summary>
		/// Determines whether is trigger event.
		/// </summary>
		/// <param name="deviceTypeName">The deviceTypeName<see cref="string"/>.</param>
		/// <param name="eventTypeId">The eventTypeId<see cref="string"/>.</param>
		/// <param name="stateCondition">The stateCondition<see cref="string"/>.</param>
		/// <returns>True or false.</returns>
		bool IsTriggerEvent(string deviceTypeName, string eventTypeId, string stateCondition);

		/// <summary>
		/// Adds compound event mapping.
		/// </summary>
		/// <param name="compoundEventMappingDataObject">The compoundEventMappingDataObject<see cref="CompoundEventMappingDataObject"/>.</param>
		void AddCompoundEventMapping(CompoundEventMappingDataObject compoundEventMappingDataObject);

		/// <summary>
		/// Adds trigger event.
		/// </summary>
		/// <param name="triggerEventDataObject">The triggerEventDataObject<see cref="TriggerEventDataObject"/>.</param>
		void AddTriggerEvent(TriggerEventDataObject triggerEventDataObject);

		/// <summary>
		/// Clears the caches.
		/// </summary>
		void InvalidateCaches();
	}
}
