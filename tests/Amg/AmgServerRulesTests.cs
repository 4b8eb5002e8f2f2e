/*
 * Checks two rules below the AMG server component without starting it: the ordering that
 * AmgAlarmRowComparer gives alarm rows, and RCP+ call sequencer sessions. The sessions run against
 * a registered device and against a host that is not registered. Run executes a session and blocks
 * until its ExecutionFinished event fires, returning the event's result argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Server.AnalogMonitorGroup;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.EventArguments;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.VcsDataStructures;
using Vcs.RcpPlus;
using Xunit;

namespace Ixdalin.Tests.Amg
{
    /// <summary>
    /// The rules the AMG server component (175) rests on: alarm rows queue by priority, then FIFO or LIFO by
    /// time; decoder jobs run as RCP+ sequencer sessions whose connects open sessions that later calls address.
    /// </summary>
    public class AmgServerRulesTests
    {
        /// <summary>
        /// Rows differ only in title, priority and minute of the hour; every other field has the
        /// same value.
        /// </summary>
        private static AmgAlarmRow Row(string title, int priority, int minute) =>
            new AmgAlarmRow(Guid.NewGuid(), title, priority, new DateTime(2026, 1, 1, 10, minute, 0, DateTimeKind.Utc), 1, false, false, false, false, false, false);

        [Theory]
        [InlineData(AlarmMode.Fifo, "urgent,old,new")]
        [InlineData(AlarmMode.Lifo, "urgent,new,old")]
        public void AlarmRowsQueueByPriorityThenByTimeInTheGroupsMode(AlarmMode mode, string expected)
        {
            // "urgent" has priority 1 and the latest time; "old" and "new" share priority 5 at
            // minutes 0 and 5.
            var rows = new List<AmgAlarmRow> { Row("old", 5, 0), Row("new", 5, 5), Row("urgent", 1, 9) };
            // In both modes the row with the lower priority number comes first. Between equal
            // priorities, FIFO puts the earlier row first and LIFO the later one.
            rows.Sort(new AmgAlarmRowComparer(mode));
            Assert.Equal(expected, string.Join(",", rows.Select(r => r.AlarmTitle)));
        }

        [Fact]
        public void ADecoderSessionConnectsAVideoSourceAndDisconnectsTheSessionItOpened()
        {
            StandInRcpDevice decoder = StandInRcpDevices.Add("decoder.amg.test");
            ICallSequencerManager manager = new CallSequencerManager();
            IRcpCallFactory factory = manager.RcpCallFactory;

            ISequencerSession session = manager.CreateSession("rcpp", "decoder.amg.test", "service", "");
            ISequencerCall connect = factory.CreateSetConnectTo(1, IPAddress.Loopback, 1756, 1, 1, 0, VcsVideoOperationMode.Mpeg4SP, true, "camera 1", false);
            IRcpHeader connected = null;
            connect.ResponseReceived += (sender, e) => connected = e.Header;
            session.Add(connect, true);
            Assert.Equal(SessionResult.SessionSucceeded, Run(session).ExecutionResult);
            Assert.Equal(RcpStatusCodes.Success, connected.Status);
            // The nonzero session id from the connect response is what the later disconnect call
            // addresses.
            Assert.NotEqual(0u, connected.SessionId);
            Assert.NotNull(decoder.GetValue((OpCode)SequencerOpCodes.ConfConnectTo, 1));

            // The disconnect runs in a new session on the same device.
            session = manager.CreateSession("rcpp", "decoder.amg.test", "service", "");
            ISequencerCall disconnect = factory.CreateSetDisconnect(connected.SessionId, null);
            IRcpHeader disconnected = null;
            disconnect.ResponseReceived += (sender, e) => disconnected = e.Header;
            session.Add(disconnect, true);
            Run(session);
            // The disconnect response carries the session id that the connect opened.
            Assert.Equal(connected.SessionId, disconnected.SessionId);
        }

        [Fact]
        public void AFailingCallFailsTheSessionUnlessItIgnoresErrors()
        {
            ICallSequencerManager manager = new CallSequencerManager();
            // "no.such.decoder" is not registered as a device, and each call is given a 200 ms
            // timeout.
            ISequencerSession session = manager.CreateSession("rcpp", "no.such.decoder", "service", "");
            ISequencerCall ignored = manager.RcpCallFactory.CreateSetConfOsdAccess(1, "text", 0, 0);
            // With IgnoreError set, this call's failure does not fail the session.
            ignored.CallParameters.IgnoreError = true;
            ignored.CallParameters.Timeout = 200;
            session.Add(ignored);
            Assert.Equal(SessionResult.SessionSucceeded, Run(session).ExecutionResult);

            ISequencerCall failing = manager.RcpCallFactory.CreateSetConfOsdAccess(1, "text", 0, 0);
            failing.CallParameters.Timeout = 200;
            // The same session now holds both calls. The result reports both as failed, but only
            // the call without IgnoreError makes the outcome SessionFailed.
            session.Add(failing, true);
            SessionExecutionResultArg result = Run(session);
            Assert.Equal(SessionResult.SessionFailed, result.ExecutionResult);
            Assert.Equal(2, result.FailedCalls.Count());
        }

        private static SessionExecutionResultArg Run(ISequencerSession session)
        {
            SessionExecutionResultArg result = null;
            using (var finished = new ManualResetEvent(false))
            {
                EventHandler<SessionExecutionResultArg> handler = (sender, e) => { result = e; finished.Set(); };
                session.ExecutionFinished += handler;
                session.Execute(null);
                // Waits at most 10 s for the finished event and fails the test if it does not
                // come.
                Assert.True(finished.WaitOne(10000));
                // The handler is removed so that a later run of the same session cannot set this
                // event after it is disposed.
                session.ExecutionFinished -= handler;
            }
            return result;
        }
    }
}
