/*
 * Splits an alarm sequence into runs of consecutive alarms that share one state, and forwards each
 * run, in order, as its own package to the successor processor.
 */
namespace Ixdalin.Vms.Client.Services.AlarmServiceImp
{
    using System.Collections;
    using System.Collections.Generic;
    using Ixdalin.Infrastructure.ArgumentGuard;
    using Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms;

    internal class PackageAlarmsProcessor : IAlarmProcessor
    {
        readonly IAlarmProcessor successor;

        public PackageAlarmsProcessor(IAlarmProcessor successor)
        {
            ArgumentGuard.VerifyNullObject(successor, "successor");
            this.successor = successor;
        }

        public void OnAlarm(IEnumerable<IAlarmItem> alarms)
        {
            ICollection<IAlarmItem> package = new List<IAlarmItem>();
            Vms.Shared.WebServices.Contracts.AlarmService.AlarmState currentState = Vms.Shared.WebServices.Contracts.AlarmService.AlarmState.New;
            // Guards the first alarm, so the initial New value of currentState never splits a
            // package.
            bool currentStateSet = false;

            foreach (IAlarmItem alarm in alarms)
            {
                if (!currentStateSet)
                {
                    currentState = alarm.State;
                    currentStateSet = true;
                    package.Add(alarm);
                }
                else
                {
                    if (alarm.State != currentState)
                    {
                        // Example: states New, New, Accepted, New give three packages: two New
                        // alarms, one Accepted, one New. A fresh list is started because the
                        // forwarded one was handed to the successor.
                        ForwardPackage(package);
                        package = new List<IAlarmItem>();
                        currentState = alarm.State;
                    }
                    
                    package.Add(alarm);
                }
            }

            // An empty input forwards nothing.
            if (package.Count > 0)
            {
                ForwardPackage(package);
            }
        }

        void ForwardPackage(ICollection<IAlarmItem> package)
        {
            AlarmProcessorBase.LogAlarmsOnDebugLevel(package, "forwarded by PackageAlarmsProcessor");

            this.successor.OnAlarm(package);
        }
    }
}
