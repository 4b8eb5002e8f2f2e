/*
 * Tests alarm ownership in a remoting alarm state-change service that is built by reflection. The
 * fake Server holds the alarms and records every state change forwarded to it, while Sessions
 * supplies the current security context and raises session shutdown. The tests switch Current
 * between operators to show that only the accepting session may change or comment on an alarm,
 * that ending a session returns its accepted alarms to Active, and that session contexts are
 * matched by value, not by reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Vms.Server.ServerHostPlugins.AlarmService;
using Ixdalin.Vms.Shared.Alarms.AlarmInterfaces;
using Xunit;

namespace Ixdalin.Tests.ServerPlugins
{
    /// <summary>
    /// The remoting alarm service of 183: the session that accepts an alarm owns it until it is
    /// active again; a session that ends hands its accepted alarms back as active.
    /// </summary>
    public class AlarmOwnershipTests
    {
        /// <summary>
        /// Plays the server side: every forwarded change is logged, applied to the alarm and always
        /// reported as Success, so any refusal a test sees comes from the service itself.
        /// </summary>
        private sealed class Server : IAlarmStateChangeService, IAlarmCommentPublisher, IAlarmProvider
        {
            public readonly List<Tuple<IAlarm, AlarmState>> Changes = new List<Tuple<IAlarm, AlarmState>>();
            public readonly List<IAlarm> All = new List<IAlarm>();

            public ChangeStateResult TryChangeState(IAlarm alarmToChange, AlarmState requestedState)
            {
                // The overload without user info delegates with null, so both overloads are
                // recorded the same way.
                return TryChangeState(alarmToChange, requestedState, null);
            }

            public ChangeStateResult TryChangeState(IAlarm alarmToChange, AlarmState requestedState, UserInfo userInfo)
            {
                Changes.Add(Tuple.Create(alarmToChange, requestedState));
                alarmToChange.State = requestedState;
                return ChangeStateResult.Success;
            }

            public void PublishComment(IAlarm alarm, string comment, UserInfo userInfo)
            {
            }

            /// <summary>
            /// Never raised, since the class has no code that invokes it.
            /// </summary>
            public event Action<IAlarm> Alarm;

            public IEnumerable<IAlarm> Alarms => All;

            /// <summary>
            /// Looks alarms up by id, and an unknown id gives null.
            /// </summary>
            public IAlarm this[Guid alarmId] => All.FirstOrDefault(a => a.Id == alarmId);
        }

        /// <summary>
        /// Loads the service type by name from its assembly and builds it through a constructor of
        /// any visibility; the server fills the first, second and last argument slots and sessions
        /// the two in between.
        /// </summary>
        private static IAlarmStateChangeService Create(Server server, Sessions sessions)
        {
            return Internal.Create<IAlarmStateChangeService>(
                "Ixdalin.Vms.Server.ServerHostPlugins.ServerAlarmDispatcher.RemotingAlarmStateChangeService",
                System.Reflection.Assembly.Load("Ixdalin.Vms.Server.ServerHostPlugins.ServerAlarmDispatcher"),
                server, server, sessions, sessions, server);
        }

        [Fact]
        public void OnlyTheAcceptingSessionMayChangeTheAlarmAndCommentOnIt()
        {
            var server = new Server();
            var sessions = new Sessions();
            var alarm = new TestAlarm();
            server.All.Add(alarm);
            var service = Create(server, sessions);

            sessions.Current = "operator A";
            // Accepting the alarm makes operator A its owner.
            Assert.Equal(ChangeStateResult.Success, service.TryChangeState(alarm, AlarmState.Accepted));

            sessions.Current = "operator B";
            // Operator B is refused both the change and the comment, and nothing is forwarded to
            // the server, so Changes still holds only A's accept.
            Assert.Equal(ChangeStateResult.NotOwned, service.TryChangeState(alarm, AlarmState.Cleared));
            Assert.Equal(PublishCommentResult.NotOwned, ((ICheckingAlarmCommentPublisher)service).PublishComment(alarm, "seen"));
            Assert.Single(server.Changes);

            sessions.Current = "operator A";
            // The owner can still clear the alarm and comment on it.
            Assert.Equal(ChangeStateResult.Success, service.TryChangeState(alarm, AlarmState.Cleared));
            Assert.Equal(PublishCommentResult.Success, ((ICheckingAlarmCommentPublisher)service).PublishComment(alarm, "seen"));
        }

        [Fact]
        public void AlarmsAcceptedInAnEndedSessionBecomeActiveAgain()
        {
            var server = new Server();
            var sessions = new Sessions();
            var mine = new TestAlarm();
            var others = new TestAlarm();
            server.All.AddRange(new[] { mine, others });
            var service = Create(server, sessions);

            sessions.Current = "operator A";
            service.TryChangeState(mine, AlarmState.Accepted);
            sessions.Current = "operator B";
            service.TryChangeState(others, AlarmState.Accepted);

            // Only operator A's session ends, so only A's alarm goes back to Active, while B's
            // stays Accepted.
            sessions.Shutdown("operator A");

            Assert.Equal(AlarmState.Active, mine.State);
            Assert.Equal(AlarmState.Accepted, others.State);
        }

        [Fact]
        public void AnEndedSessionWhoseContextIsAnEqualStringBuiltAtRunTimeHandsItsAlarmBack()
        {
            var server = new Server();
            var sessions = new Sessions();
            var alarm = new TestAlarm();
            server.All.Add(alarm);
            var service = Create(server, sessions);

            // A new string that equals operator A but is a different reference is used both here
            // and at shutdown, so ownership has to be matched with string equality.
            sessions.Current = new string("operator A".ToCharArray());
            service.TryChangeState(alarm, AlarmState.Accepted);

            sessions.Shutdown(new string("operator A".ToCharArray()));

            Assert.Equal(AlarmState.Active, alarm.State);
            sessions.Current = "operator B";
            // After the hand-back the alarm has no owner, so another operator can accept it.
            Assert.Equal(ChangeStateResult.Success, service.TryChangeState(alarm, AlarmState.Accepted));
        }
    }
}
