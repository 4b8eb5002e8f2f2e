/*
 * Builds the alarm descriptor sent for one alarm setting, device and event state, and defines the
 * key that identifies such a descriptor by setting and device. CreateAlarmDescriptor copies the
 * setting's fields into the descriptor. Any failure while reading them becomes a logged error and
 * a null result.
 */
using System;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Descriptors;
using Ixdalin.Vms.Shared.WebServices.Contracts.AlarmService;
using ObjectRepository.Packages.EventsAndAlarms;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.AlarmService.Cache
{
    internal partial class AlarmServiceCache
    {
        /// <summary>
        /// The descriptor of an alarm setting for one device and event (state); null when the
        /// setting's cameras or cameos cannot be described.
        /// </summary>
        private static AlarmDescriptor CreateAlarmDescriptor(int key, AlarmSettingItem alarmSettingItem,
            IDeviceEventBinding<IEventTypeDesc> eventBinding, string eventState, Guid deviceId, string deviceName)
        {
            try
            {
                // A missing media resource or workflow document is sent as Guid.Empty rather than
                // null.
                return new AlarmDescriptor
                {
                    Key = key,
                    Title = alarmSettingItem.Title,
                    Priority = alarmSettingItem.Priority,
                    ColorArgb = alarmSettingItem.ColorArgb,
                    IsRecordOnly = alarmSettingItem.IsRecordOnly,
                    MediaResourceId = alarmSettingItem.MediaResource?.DataObjectId ?? Guid.Empty,
                    WorkflowDocumentId = alarmSettingItem.WorkflowDocument?.DataObjectId ?? Guid.Empty,
                    EventTypeId = eventBinding.EventType.EventTypeId,
                    EventState = eventState,
                    DeviceId = deviceId,
                    DeviceName = deviceName,
                    Cameras = GetCameras(alarmSettingItem),
                    Cameos = GetAlarmCameoCameras(alarmSettingItem)
                };
            }
            catch (Exception e)
            {
                // Any exception from reading the setting, including from GetCameras or
                // GetAlarmCameoCameras, is logged with the setting's title and yields null, so
                // callers have to allow for null descriptors.
                Logger.Error(string.Format("Alarm setting \"{0}\" cannot be described", alarmSettingItem.Title), e);
                return null;
            }
        }
    }

    /// <summary>
    /// Identifies an alarm descriptor by its alarm setting and the device whose event raises it.
    /// </summary>
    internal struct AlarmDescriptorKeyId : IEquatable<AlarmDescriptorKeyId>
    {
        public AlarmDescriptorKeyId(Guid alarmSettingsItemId, Guid deviceId)
        {
            AlarmSettingsItemId = alarmSettingsItemId;
            DeviceId = deviceId;
        }

        public Guid AlarmSettingsItemId { get; }

        public Guid DeviceId { get; }

        public bool Equals(AlarmDescriptorKeyId other)
        {
            // Two keys are equal only when both the setting id and the device id match.
            return AlarmSettingsItemId == other.AlarmSettingsItemId && DeviceId == other.DeviceId;
        }

        public override bool Equals(object obj)
        {
            // Returns false for null and for any other type; a boxed key is unboxed and compared
            // by value.
            return obj is AlarmDescriptorKeyId && Equals((AlarmDescriptorKeyId)obj);
        }

        public override int GetHashCode()
        {
            // Equal keys always hash alike because both ids feed the hash. XOR ignores order, so
            // keys with swapped ids share a hash, but Equals still tells them apart.
            return AlarmSettingsItemId.GetHashCode() ^ DeviceId.GetHashCode();
        }
    }
}
