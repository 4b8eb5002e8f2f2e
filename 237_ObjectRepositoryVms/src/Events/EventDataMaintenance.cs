/*
 * Static entry points that forward adding and removing a device's special event settings to
 * EventAndAlarmPackage, each with a new filter built on the same broker. Removing buffered
 * recording settings also clears the camera's buffered-recording event settings in the user
 * management package.
 */
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.Packages.Vms;

namespace ObjectRepository.Vms.Events
{
    public static class EventDataMaintenance
    {
        /// <summary>
        /// A filter over the broker of the call, so objects of another broker are never used.
        /// </summary>
        private static IEventDataObjectFilter GetEventDataObjectFilter(IObjectBroker broker)
        {
            return new EventDataObjectFilter(broker);
        }

        public static void RemoveSpecialEvents(IObjectBroker broker, CoreDataObject device)
        {
            EventAndAlarmPackage.RemoveSpecialEventSettings(broker, device, GetEventDataObjectFilter(broker));
        }

        public static void AddSpecialEvents(IObjectBroker broker, CoreDataObject device)
        {
            EventAndAlarmPackage.CreateInitialSpecialEventSettings(broker, device, GetEventDataObjectFilter(broker));
        }

        /// <summary>
        /// Clears the event package settings first, then the user management entries for the
        /// camera.
        /// </summary>
        public static void RemoveBufferedRecordingSettings(IObjectBroker broker, CameraDataObject cameraDo)
        {
            EventAndAlarmPackage.RemoveSpecialEventSettings(broker, cameraDo, GetEventDataObjectFilter(broker));

            UserManagementPackage.RemoveBufferedRecordingEventSettings(broker, cameraDo);
        }

        /// <summary>
        /// Does the same as AddSpecialEvents; nothing specific to buffered recording is added here.
        /// </summary>
        public static void AddBufferedRecordingSettings(IObjectBroker broker, CoreDataObject deviceDo)
        {
            EventAndAlarmPackage.CreateInitialSpecialEventSettings(broker, deviceDo, GetEventDataObjectFilter(broker));
        }
    }
}
