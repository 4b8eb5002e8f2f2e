using System.Collections.Generic;
using Ixdalin.Net;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.TaskExecutionResults
{
    /// <summary>
    /// Result of apply network settings task execution.
    /// </summary>
    public class ApplyNetworkSettingsTaskResult : BaseTaskResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ApplyNetworkSettingsTaskResult"/> class.
        /// </summary>
        /// <param name="executableTask">The task.</param>
        /// <param name="succeeded">A value indicating whether the task was succeeded.</param>
        /// <param name="dhcpAppliedNetworkAdapters">Network adapters with DHCP applied.</param>
        public ApplyNetworkSettingsTaskResult(ExecutableTask executableTask, bool succeeded, IEnumerable<AdapterConfiguration> dhcpAppliedNetworkAdapters)
            : base(executableTask, succeeded)
        {
            // The sequence is kept as passed, not copied, so a lazily evaluated query runs again
            // on each enumeration.
            DhcpAppliedNetworkAdapters = dhcpAppliedNetworkAdapters;
        }

        /// <summary>
        /// Gets network adapters with DHCP applied.
        /// </summary>
        public IEnumerable<AdapterConfiguration> DhcpAppliedNetworkAdapters
        {
            get;
            private set;
        }
    }
}
