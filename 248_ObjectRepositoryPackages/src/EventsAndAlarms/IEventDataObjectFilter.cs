namespace ObjectRepository.Packages.EventsAndAlarms
{
    using ObjectRepository.Types;
    using ObjectRepository.Details;
    using ObjectRepository.Details.Serializing;
    using ObjectRepository.Packages.Network;
    using ObjectRepository.Packages.Core;
    using ObjectRepository.Packages.EventsAndAlarms;
    using ObjectRepository.Packages.Resources;
    using ObjectRepository.Packages.Nvr;
    using ObjectRepository.Packages.Vms;

    /// <summary>
    /// The EventDataObjectFilter holds a list of event type strings to which subject data objects belong to.
    /// </summary>
    public interface IEventDataObjectFilter
    {
        /// <summary>
        /// Determines if the event type string belongs to a generic event.
        /// </summary>
        /// <param name="eventTypeId">Event type string do be checked.</param>
        /// <returns>Returns true, if the event type is a generic event. Otherwise false.</returns>
        bool IsSpecialEvent(string eventTypeId);

        /// <summary>
        /// Determines if the given event type string is targeted to the subject object.
        /// </summary>
        /// <param name="eventTypeId">Event type string for which will be checked if it targets the data object.</param>
        /// <param name="deviceDataObject">Data object which will be checked if it will be targeted by the event type.</param>
        /// <returns>Returns true if the event type targets the data object, otherwise returns false.</returns>
        bool EventTypeMatchesDevice(string eventTypeId, CoreDataObject deviceDataObject);        
    }
}
