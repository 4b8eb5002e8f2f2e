using System;
using System.Collections.Generic;
using Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms;

namespace Ixdalin.Vms.Frontend.OpClient.Wcf.CentralServerServices.Alarms
{
    /// <summary>
    /// The client of a central server's alarm service: calls the subscribed handlers with each
    /// batch of alarms the server raises or changes.
    /// </summary>
    public interface IAlarmPullClient
    {
        void Subscribe(Action<IEnumerable<IAlarmItem>> onAlarmRaised);

        void Unsubscribe(Action<IEnumerable<IAlarmItem>> onAlarmRaised);
    }
}
