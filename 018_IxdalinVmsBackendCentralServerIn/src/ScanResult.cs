/*
 * Holds the outcome of one scan: its id, state and error, plus the device and entity lists that
 * ScanTask fills and the scanner pages through. The lists stay null until a scan succeeds.
 */
using System;
using System.Collections.Generic;

namespace Ixdalin.Vms.Backend.CentralServer.IntrusionPanel.Scan.Imp
{
    /// <summary>
    /// Represents state of scan operation
    /// </summary>
    internal class ScanResult
    {
        public Guid ScanId { get; set; }

        public PanelDevice Device { get; set; }

        public IEnumerable<PanelArea> Areas { get; set; }

        public IEnumerable<PanelPoint> Points { get; set; }

        public IEnumerable<PanelOutput> Outputs { get; set; }

        public IEnumerable<PanelDoor> Doors { get; set; }

        public ScanState ScanState { get; set; }

        public ScanErrorInfo ErrorInfo { get; set; }
    }
}
