using System.Collections.Generic;
using System.Linq;
using Ixdalin.Cctv.DeviceApi;

namespace Ixdalin.Vms.Shared.Sequences.Support
{
    /// <summary>A step of a loaded sequence: its actions in action-number order and its dwell time in seconds.</summary>
    public class SequenceStep : ISequenceStep
    {
        private readonly ISortedList<ISequenceAction> sequenceActions = new SortedList<ISequenceAction>(new SequenceActionComparer());

        public SequenceStep(int stepNr, int dwellTime)
        {
            StepNr = stepNr;
            DwellTime = dwellTime;
            DisplayItemList = new List<ISequenceDisplayItem>();
        }

        public int DwellTime { get; private set; }
        public int StepNr { get; private set; }
        public ISortedList<ISequenceAction> SequenceActions { get { return sequenceActions; } }

        /// <summary>Empty when none of its actions has a camera configured.</summary>
        public bool IsEmpty
        {
            get { return !sequenceActions.Any(a => a.CameraConfigured); }
        }

        public IEnumerable<IDisplayable> CameoDisplayables
        {
            get { return sequenceActions.Select(a => a.CameoDisplayable).ToList(); }
        }

        public IEnumerable<ISequenceDisplayItem> DisplayItems
        {
            get { return DisplayItemList; }
        }

        internal List<ISequenceDisplayItem> DisplayItemList { get; set; }
    }
}
