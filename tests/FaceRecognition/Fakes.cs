/*
 * Test doubles for face-recognition tests. NoEvents knows no devices and ignores system messages,
 * and NoSessions ignores every call. AlarmSource keeps alarms in a dictionary keyed by a generated
 * id, and each alarm carries the property dictionary it was created with. Subjects serves lookups
 * from a public list that a test fills directly. Nothing here raises events, so a test drives
 * these doubles only through Add and All.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Server;
using Ixdalin.Vms.Server.ServerHostPlugins.AlarmService;
using Ixdalin.Vms.Server.Trs.TrsWrapper.Contracts.Services;
using Ixdalin.Vms.Shared.Alarms.AlarmInterfaces;
using Ixdalin.Vms.Shared.Events.EventInterfaces;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using ObjectRepository.Packages.EventsAndAlarms;

namespace Ixdalin.Tests.FaceRecognition
{
    internal sealed class NoEvents : IEventManager
    {
        /// <summary>
        /// A new empty dictionary is built on every read, so anything a caller adds to it is lost
        /// on the next read.
        /// </summary>
        public IDictionary<string, DeviceTypeRecord> DeviceTypes => new Dictionary<string, DeviceTypeRecord>();
        /// <summary>
        /// Every id gives null, including ids of devices a test may expect to exist.
        /// </summary>
        public IDevice GetDevice(Guid deviceId) => null;
        public IEnumerable<IDevice> GetAllDevices() => Enumerable.Empty<IDevice>();
        public void SendSystemError(string text) { }
        public void SendSystemWarning(string text) { }
    }

    internal sealed class NoSessions : ISessionChannelRegistry
    {
        public void Register(string sessionId, IContextChannel channel) { }
        public void UnRegister(string sessionId) { }
        public void CloseChannel(string sessionId) { }
    }

    /// <summary>Alarms raised by a metadata event carrying the given properties.</summary>
    internal sealed class AlarmSource : IAlarmProvider
    {
        /// <summary>
        /// Public so a test can inspect or pre-load alarms. Alarms and the indexer read straight
        /// from this dictionary.
        /// </summary>
        public readonly Dictionary<Guid, IAlarm> ById = new Dictionary<Guid, IAlarm>();
        public event Action<IAlarm> Alarm;
        public IEnumerable<IAlarm> Alarms => ById.Values;
        /// <summary>
        /// An unknown id gives null instead of throwing.
        /// </summary>
        public IAlarm this[Guid alarmId] => ById.TryGetValue(alarmId, out var alarm) ? alarm : null;

        /// <summary>
        /// The alarm gets a fresh Guid in FaceAlarm's initializer, is stored under that id, and the
        /// id is returned. The caller's dictionary is kept by reference as the event arguments, not
        /// copied.
        /// </summary>
        public Guid Add(IDictionary<string, object> properties)
        {
            var alarm = new FaceAlarm(properties);
            ById[alarm.Id] = alarm;
            return alarm.Id;
        }

        /// <summary>
        /// The alarm is its own triggering event, so TriggeringEvent.EventCallArguments are the
        /// properties given to Add. The event type is named only by its string, while EventTypeId
        /// stays Guid.Empty. TimeUtc reads the clock on every access, so two reads can differ.
        /// </summary>
        private sealed class FaceAlarm : IAlarm, IMetaDataEvent
        {
            public FaceAlarm(IDictionary<string, object> properties) { EventCallArguments = properties; }
            public Guid Id { get; } = Guid.NewGuid();
            public AlarmState State { get; set; }
            public IAlarmSettingItem AlarmSettingItem => null;
            public string DisplayName => "Face";
            public IEvent TriggeringEvent => this;
            public IDictionary<string, object> EventCallArguments { get; }
            public Guid EventTypeId => Guid.Empty;
            public string EventTypeIdString => "FaceRecognitionEventId";
            public string ObjectRepositoryMemberName => null;
            public string Name => "Face";
            public DateTime TimeUtc => DateTime.UtcNow;
            public IDevice Device => null;
        }
    }

    /// <summary>Knows subjects by their TRS id.</summary>
    internal sealed class Subjects : ITrsSubjectManagementService
    {
        /// <summary>
        /// GetSubjectsAsync hands out this list itself, not a copy, so later changes to All show
        /// through to earlier results.
        /// </summary>
        public readonly List<TrsSubject> All = new List<TrsSubject>();
        public Task<IList<TrsSubject>> GetSubjectsAsync() => Task.FromResult<IList<TrsSubject>>(All);
        /// <summary>
        /// Gives a completed task with null when no subject has that id.
        /// </summary>
        public Task<TrsSubject> GetSubjectAsync(Guid subjectId) => Task.FromResult(All.FirstOrDefault(s => s.Id == subjectId));
        /// <summary>
        /// Adding subjects and fetching images are not served; both throw NotSupportedException
        /// synchronously instead of returning a faulted task.
        /// </summary>
        public Task<TrsSubject> AddSubjectAsync(TrsSubjectData subjectData) => throw new NotSupportedException();
        public Task<IList<TrsSubjectImage>> GetSubjectImagesAsync(Guid subjectId) => throw new NotSupportedException();
    }
}
