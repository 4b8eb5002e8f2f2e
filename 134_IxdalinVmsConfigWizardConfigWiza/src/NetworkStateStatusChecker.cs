/*
 * Status check whose condition holds while the network state monitor reports a valid state or is
 * not monitoring; the count goes unchanged to the base checker.
 */
using Ixdalin.Utilities;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
    {
    public class NetworkStateStatusChecker : StatusChecker
        {
        private readonly NetworkStateMonitor networkStateMonitor;

        protected override bool Condition => networkStateMonitor.IsValidOrNotMonitored;

        public NetworkStateStatusChecker(int count, NetworkStateMonitor networkStateMonitor)
            : base(count)
            {
            this.networkStateMonitor = networkStateMonitor;
            }
        }
    }
