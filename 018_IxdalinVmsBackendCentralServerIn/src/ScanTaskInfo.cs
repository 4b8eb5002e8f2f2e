/*
 * Pairs a panel with the result of its scan, starting with only the scan id set. ReleasePanel sets
 * Panel to null once the panel has been handed back.
 */
using System;
using Ixdalin.Vms.Backend.CentralServer.IntrusionPanelLibrary;

namespace Ixdalin.Vms.Backend.CentralServer.IntrusionPanel.Scan.Imp
{
    internal class ScanTaskInfo
    {
        public Panel Panel { get; set; }

        public ScanResult ScanResult { get; private set; }

        public ScanTaskInfo(Panel panel, Guid scanId)
        {
            Panel = panel;
            ScanResult = new ScanResult
                {
                    ScanId = scanId
                };
        }
    }
}
