using System;

using Ixdalin.Utilities;

namespace Ixdalin.Vms.Frontend.OpClient.ForensicSearch.ResultDisplay
{
    /// <summary>A search hit: the camera and the span (UTC) in which it matched.</summary>
    public class ForensicSearchResult
    {
        public ForensicSearchResult(InstanceId cameraId, DateTime startTimeUtc, DateTime endTimeUtc)
        {
            this.CameraId = cameraId;
            this.StartTimeUtc = startTimeUtc;
            this.EndTimeUtc = endTimeUtc;
        }

        public InstanceId CameraId { get; }

        public DateTime StartTimeUtc { get; }

        public DateTime EndTimeUtc { get; }
    }
}
