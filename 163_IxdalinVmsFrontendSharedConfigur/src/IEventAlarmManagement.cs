using System.Collections.Generic;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.EventsAlarms;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Recording;

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If {
    /// <summary>
    /// Event types are chosen by the generic device type T rather than by a device instance, so T
    /// selects which device kind's events are listed.
    /// </summary>
    public interface IEventAlarmManagement {
        /// <summary>
        /// Gets the event types for device.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        IEnumerable<IEventType> GetAllEventTypes<T>( ) where T : IDevice;

        /// <summary>
        /// Gets a list of event types.
        /// </summary>
        /// <typeparam name="T">The type of the device.</typeparam>
        /// <param name="predicate">a predicate expression to select the events.</param>
        /// <returns>A list of event types.</returns>
        IEnumerable<IEventType> GetEventTypes<T>( System.Predicate<IEventType> predicate ) where T : IDevice;

        /// <summary>
        /// Sets the values of the recording schedule to these devices.
        /// </summary>
        /// <param name="deviceList">The device list.</param>
        /// <param name="eventType">Type of the event.</param>
        /// <param name="eventStateCondition">The event state condition.</param>
        /// <param name="schedule">The schedule.</param>
        /// <param name="scheduleUsage">The schedule usage.</param>
        /// <returns>Returns a list of devices which were not found in the current configuration or had any other error.</returns>
        IEnumerable<IDevice> AssignSchedule( IEnumerable<IDevice> deviceList, IEventType eventType, IEventStateCondition eventStateCondition, IRecordingSchedule schedule, ScheduleUsage scheduleUsage );
    }
}
