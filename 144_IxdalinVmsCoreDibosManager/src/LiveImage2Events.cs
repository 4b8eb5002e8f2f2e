using interop.jobserver;

namespace Ixdalin.Vms.Core.DibosManager
{
    /// <summary>
    /// wrapper class for the COM event interface _ILiveImage2Events
    /// </summary>
    public class LiveImage2Events : _ILiveImage2Events
    {
        public void OnReset()
        {
            // Without subscribers the reset is silently dropped.
            if (LiveEventHandler != null)
            {
                LiveEventHandler();
            }
        }

        /// <summary>
        /// event that is called when the server resets (reset_skins.cmd)
        /// </summary>
        public event LiveImage2EventsHandler LiveEventHandler;
    }
}
