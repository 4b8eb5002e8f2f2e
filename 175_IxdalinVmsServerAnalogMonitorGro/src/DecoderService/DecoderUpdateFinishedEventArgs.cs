/*
 * Event data carrying one success flag, set only by the constructor, for event handlers.
 */
using System;

namespace Ixdalin.Vms.Server.AnalogMonitorGroup.DecoderService
{
    public class DecoderUpdateFinishedEventArgs : EventArgs
    {
        public DecoderUpdateFinishedEventArgs(bool success)
        {
            Success = success;
        }

        /// <summary>
        /// Handlers cannot change it.
        /// </summary>
        public bool Success { get; private set; }
    }
}
