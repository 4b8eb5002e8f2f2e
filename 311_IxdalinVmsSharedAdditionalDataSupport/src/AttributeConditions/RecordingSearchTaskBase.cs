using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ixdalin.Vms.Shared.AdditionalData.Support.AsyncPollingTasks;
using log4net;

namespace Ixdalin.Vms.Shared.AdditionalData.Support.AttributeConditions
{
    /// <summary>
    /// An attribute whose value must be the given one.
    /// </summary>
    public class AttributeCriteria
    {
        public string AttributeId { get; set; }

        public string AttributeValue { get; set; }
    }

    /// <summary>
    /// A search task over recordings that reports by events instead of polling: it keeps each
    /// event's additional data once, if it has every attribute of the filter with its value.
    /// </summary>
    public abstract class RecordingSearchTaskBase : AsyncPollingTask
    {
        protected static readonly ILog Logger = LogManager.GetLogger(typeof(RecordingSearchTaskBase));

        private readonly HashSet<Guid> foundEvents = new HashSet<Guid>();
        private List<AttributeCriteria> filterCriterias = new List<AttributeCriteria>();

        protected RecordingSearchTaskBase(CancellationToken cancellationToken, int concurrency)
            : base(cancellationToken, concurrency)
        {
        }

        /// <summary>
        /// Whether reading met an error for this task's camera.
        /// </summary>
        public bool EncounteredErrors { get; protected set; }

        protected void SetFilterCriterias(List<AttributeCriteria> criterias)
        {
            filterCriterias = criterias ?? new List<AttributeCriteria>();
        }

        protected bool IsUniqueAndMatchesFilterCriterias(AdditionalDataItem additionalDataItem)
        {
            var fields = additionalDataItem.Fields ?? new Dictionary<string, string>();
            string value;
            if (!filterCriterias.All(c => fields.TryGetValue(c.AttributeId, out value) && value == c.AttributeValue))
            {
                return false;
            }

            lock (foundEvents)
            {
                return foundEvents.Add(additionalDataItem._EventId);
            }
        }

        protected override bool OnPollRequest()
        {
            return true;
        }
    }
}
