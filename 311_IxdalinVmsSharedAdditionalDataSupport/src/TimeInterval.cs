using System;

namespace Ixdalin.Vms.Shared.AdditionalData.Support
{
    /// <summary>
    /// A time span in UTC; a missing start or end leaves that side open.
    /// </summary>
    public class TimeInterval
    {
        public DateTime? StartTimeUtc { get; set; }

        public DateTime? EndTimeUtc { get; set; }
    }
}
