/*
 * Event action that adds nothing to EventAction; TestActor builds at most one per event setting,
 * and its PerformAction returns true only for this type.
 */
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Events;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Shared.ScheduleManagerService;
using System;

namespace Ixdalin.Vms.Server
{
    class TestAction : EventAction
    {
        public TestAction(
           ISchedule scheduleDevice,
           Guid eventSettingId,
           IEventDataCondition dataCondition) : base(scheduleDevice, eventSettingId, dataCondition)
        {
        }
    }
}
