/*
 * Reports its condition as met once no discoverer in the list is still discovering; an empty list
 * meets it at once, and count goes unchanged to the base StatusChecker.
 */
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Cctv.VideoApi.Detection;
using Ixdalin.Utilities;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
{
    public class DeviceDiscoveringStatusChecker : StatusChecker
    {
        private readonly IList<IDeviceDiscoverer> scanners;

        public DeviceDiscoveringStatusChecker(int count, IList<IDeviceDiscoverer> scanners)
            : base(count)
        {
            this.scanners = scanners;
        }

        protected override bool Condition => this.scanners.All(scanner => !scanner.IsDiscovering);
    }
}
