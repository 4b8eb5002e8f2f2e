using System;

namespace Ixdalin.Vms.Frontend.OpClient.ForensicSearch.ViewModels
{
    /// <summary>
    /// The span a search covers, in UTC, as the user chose it (From may lie after To).
    /// </summary>
    internal class TimeRange
    {
        public TimeRange(DateTime from, DateTime to)
        {
            this.From = from;
            this.To = to;
        }

        public DateTime From { get; }

        public DateTime To { get; }
    }
}
