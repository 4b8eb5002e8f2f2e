/*
 * Holds the archive locator, producer component and method data found by a configuration search,
 * plus a time range clamped so it never extends past the current UTC time.
 */
using System;
using System.Collections.Generic;

using Ixdalin.Cctv.VideoApi.Search.Engine;
using Ixdalin.Cctv.VideoApi.Search.Query;

namespace Ixdalin.Vms.Frontend.OpClient.ForensicSearch.ViewModels
{
    internal class ConfigSearchResult
    {
        public ConfigSearchResult(
            TimeRange timeRange,
            IDataSourceLocator archiveOwnerLocator,
            ArchiveProducerQueryComponent archiveProducerComponent,
            IEnumerable<MethodData> methods)
        {
            DateTime currentDate = DateTime.UtcNow;

            // A range ending after now is cut to end now, and one starting after now collapses to
            // an empty range at now. With now at 12:00, 10:00–14:00 becomes 10:00–12:00 and
            // 13:00–14:00 becomes 12:00–12:00.
            if (timeRange.To > currentDate || timeRange.From > currentDate)
            {
                if (timeRange.From > currentDate)
                {
                    this.TimeRange = new TimeRange(currentDate, currentDate);
                }
                else
                {
                    this.TimeRange = new TimeRange(timeRange.From, currentDate);
                }
            }
            else
            {
                this.TimeRange = timeRange;
            }

            this.ArchiveOwnerLocator = archiveOwnerLocator;
            this.ArchiveProducerComponent = archiveProducerComponent;
            this.Methods = methods;
        }

        public TimeRange TimeRange { get; }

        public IDataSourceLocator ArchiveOwnerLocator { get; }

        public ArchiveProducerQueryComponent ArchiveProducerComponent { get; }

        public IEnumerable<MethodData> Methods { get; }
    }
}
