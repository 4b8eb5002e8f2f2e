using System;
using System.Reflection;
using Ixdalin.Vms.Server.ServerHostPlugins.AlarmService;
using Ixdalin.Vms.Shared.Alarms.AlarmInterfaces;
using log4net;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.TypeSystem;
using Xunit;

namespace Ixdalin.Tests.Alarms
{
    /// <summary>
    /// The alarm service's state rules (182) on an alarm of 193 whose setting is not configured: it gets the
    /// default setting (priority 20, the alarm's title), which does not force the workflow, so an accepted
    /// alarm may be cleared; accepting it again fails and a cleared alarm is final.
    /// </summary>
    public class AlarmStateTransitionTests
    {
        private static ChangeStateResult Verify(string verifier, IAlarm alarm, AlarmState requested)
        {
            var type = Type.GetType("Ixdalin.Vms.Server.ServerHostPlugins.AlarmService.Impl." + verifier + ", Ixdalin.Vms.Server.ServerHostPlugins.AlarmService.Impl", true);
            var instance = Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                new object[] { null, LogManager.GetLogger(typeof(AlarmStateTransitionTests)) }, null);
            return (ChangeStateResult)type.GetMethod("IsStateChangeAllowed").Invoke(instance, new object[] { alarm, requested });
        }

        [Fact]
        public void AcceptedAlarmWithoutSettingMayBeClearedButNotAcceptedAgain()
        {
            TypeManager.RegisterPackage(typeof(CorePackage));
            TypeManager.RegisterPackage(typeof(EventAndAlarmPackage));
            var alarm = (Alarm)Activator.CreateInstance(typeof(Alarm), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { null, null }, null);
            alarm.State = AlarmState.Accepted;

            Assert.Equal(20, alarm.AlarmSettingItem.Priority);
            Assert.Equal(ChangeStateResult.Success, Verify("AcceptedStateTransitionVerifier", alarm, AlarmState.Cleared));
            Assert.Equal(ChangeStateResult.TransitionFailure, Verify("AcceptedStateTransitionVerifier", alarm, AlarmState.Accepted));
            Assert.Equal(ChangeStateResult.TransitionFailure, Verify("ClearedStateTransitionVerifier", alarm, AlarmState.Active));
        }
    }
}
