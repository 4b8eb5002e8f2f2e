using System;

namespace Ixdalin.Cctv.VideoApi.Utility.Runner
{
    /// <summary>How far a run (a device investigator's) has got, in percent.</summary>
    public class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(int progress)
        {
            Progress = progress;
        }

        public int Progress { get; }
    }
}
