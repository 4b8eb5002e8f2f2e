using System;

namespace Ixdalin.Cctv.VideoApi.Utility.Runner
{
    /// <summary>
    /// The end of a run (a device investigator's, a wizard page's validation): whether it succeeded.
    /// </summary>
    public class DoneEventArgs : EventArgs
    {
        public DoneEventArgs(bool succeeded)
        {
            Succeeded = succeeded;
        }

        public bool Succeeded { get; }
    }
}
