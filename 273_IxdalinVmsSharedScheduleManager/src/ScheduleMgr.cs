using System;
using Ixdalin.HostApplication.Api.Time;
using Ixdalin.Utilities;
using Ixdalin.Vms.Shared.ScheduleManagerService;
using ObjectRepository;
using ObjectRepository.Packages.RecordingSettings;
using ObjectRepository.Packages.Schedules;

namespace Ixdalin.Vms.Shared.ScheduleManager
{
    /// <summary>
    /// Looks up schedules in the configuration and evaluates them in the time zone their server
    /// runs in. Until <see cref="InitializedInstance"/> is called, the configuration is read through
    /// the registered "CurrentObjectBroker" and schedules are evaluated in local time (as on the
    /// server itself).
    /// </summary>
    public class ScheduleMgr : IScheduleMgr
    {
        private static readonly object SyncRoot = new object();
        private static ScheduleMgr instance;

        private Func<IObjectBroker> brokerAccessor;
        private Func<IObjectBroker, Guid, TimeZoneInfo> timeZoneOfSchedule;

        private ScheduleMgr()
        {
            brokerAccessor = () => IoCServiceProvider.ServiceProvider.GetObject<IObjectBroker>("CurrentObjectBroker");
            timeZoneOfSchedule = (broker, scheduleId) => TimeZoneInfo.Local;
        }

        public static ScheduleMgr Instance
        {
            get
            {
                lock (SyncRoot)
                {
                    return instance ?? (instance = new ScheduleMgr());
                }
            }
        }

        /// <summary>
        /// Sets the configuration the schedule manager reads and the time zone service that gives
        /// the time zone of a schedule's server, and returns the schedule manager.
        /// </summary>
        public static ScheduleMgr InitializedInstance(IObjectBroker broker, ITimeZoneService timeZoneService)
        {
            if (broker == null)
            {
                throw new ArgumentNullException("broker");
            }

            if (timeZoneService == null)
            {
                throw new ArgumentNullException("timeZoneService");
            }

            ScheduleMgr scheduleMgr = Instance;
            lock (SyncRoot)
            {
                scheduleMgr.brokerAccessor = () => broker;
                scheduleMgr.timeZoneOfSchedule = (b, scheduleId) =>
                {
                    var objectBroker = b as ObjectBroker;
                    Guid serverId = objectBroker != null ? objectBroker.ServerId : Guid.Empty;
                    return timeZoneService.GetObjectTimeZone(new InstanceId(scheduleId, serverId), null);
                };
            }

            return scheduleMgr;
        }

        public ISchedule GetSchedule(Guid scheduleId)
        {
            return Find<ScheduleDataObject>(scheduleId);
        }

        public ISchedule GetRecordingSchedule(Guid scheduleId)
        {
            return Find<RecordingScheduleDataObject>(scheduleId);
        }

        public bool TryGetSchedule(Guid scheduleId, out ISchedule schedule)
        {
            schedule = GetSchedule(scheduleId);
            return schedule != null;
        }

        private ISchedule Find<T>(Guid scheduleId) where T : ScheduleDataObject
        {
            Func<IObjectBroker> accessor;
            Func<IObjectBroker, Guid, TimeZoneInfo> zone;
            lock (SyncRoot)
            {
                accessor = brokerAccessor;
                zone = timeZoneOfSchedule;
            }

            IObjectBroker broker = accessor();
            var dataObject = broker.GetObjectById(scheduleId) as T;
            return dataObject == null ? null : new Schedule(dataObject, zone(broker, scheduleId));
        }
    }
}
