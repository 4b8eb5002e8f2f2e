using System;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.AdditionalDataSearchService
{
    /// <summary>
    /// A logbook event found for a camera of the search, at the time it happened.
    /// </summary>
    internal class LogbookEntry
    {
        public DateTime EventDateTimeUtc { get; set; }

        public Guid CameraId { get; set; }
    }
}
