/*
 * Holds one pane's state for a server node: the camera being sent to the decoder, the live camera
 * restored by live mode, the startup camera, the sequence id and the dewarper position.
 */
using System;
using Ixdalin.Cctv.DeviceApi;

namespace Ixdalin.Vms.Server.AnalogMonitorGroup
{
    internal class AmgServerPane
    {
        public int Index { get; set; }
        public AmgCameraData ActiveCameraData { get; set; }
        public AmgCameraData LiveCameraData { get; set; }
        public AmgCameraData StartupCamera { get; set; }
        public Guid SequenceId { get; set; }
        public int LogicalNumber { get; set; }
        public IDewarperState PanoramicCameraPosition { get; set; }
    }
}
