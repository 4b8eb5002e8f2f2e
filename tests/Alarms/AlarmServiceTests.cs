using System;
using System.Linq;
using Ixdalin.Tests.OperatorClient;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.AlarmService;
using Ixdalin.Vms.Shared.WebServices.Contracts.AlarmService;
using Xunit;

namespace Ixdalin.Tests.Alarms
{
    /// <summary>
    /// P1's alarm service (020) as its wiring makes it (P1Alarms: CentralServer.xml with the coordinator cut to the user
    /// authentication and the alarm list), whose motion alarm "Motion at the gate" here forces the workflow. A session
    /// begins where a refused operator client log-on ends.
    /// </summary>
    public class AlarmServiceTests
    {
        /// <summary>
        /// The session that accepted the alarm holds it; another session, subscribing later, gets it among the open
        /// alarms and is refused; the alarm's setting forces the workflow before it is cleared.
        /// </summary>
        [Fact]
        public void AStateChangeGoesThroughForTheSessionHoldingTheAlarmAndTheServersRefusalComesBack()
        {
            using (var p1 = new P1Alarms(true))
            {
                AlarmServiceImpl a = p1.Session("alarm-session-a");
                a.Subscribe();
                p1.RaiseAlarm();
                Guid id = a.GetChanges().Single().Id;
                Assert.Equal(ChangeStateResult.Success, a.ChangeState(id, AlarmState.Accepted));

                AlarmServiceImpl b = p1.Session("alarm-session-b");
                b.Subscribe();
                Assert.Equal(AlarmState.Accepted, b.GetChanges().Single(c => c.Id == id).State);
                Assert.Equal(ChangeStateResult.TransitionFailure, b.ChangeState(id, AlarmState.Accepted));
                Assert.Equal(ChangeStateResult.NotOwned, b.ChangeState(id, AlarmState.Unaccepted));
                Assert.Equal(ChangeStateResult.NotFound, b.ChangeState(Guid.NewGuid(), AlarmState.Accepted));

                p1.In("alarm-session-a");
                Assert.Equal(ChangeStateResult.TransitionFailure, a.ChangeState(id, AlarmState.Cleared));
                Assert.Equal(ChangeStateResult.Success, a.ChangeState(id, AlarmState.SecondPage));
                Assert.Equal(ChangeStateResult.Success, a.ChangeState(id, AlarmState.Cleared));
                Assert.Equal(new[] { AlarmState.Workflow, AlarmState.Cleared }, b.GetChanges().Select(c => c.State).ToArray());
            }
        }
    }
}
