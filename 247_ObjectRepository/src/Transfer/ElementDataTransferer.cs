using System.Collections.Generic;
using ObjectRepository.Elements;

namespace ObjectRepository.Transfer
{
    /// <summary>
    /// Cuts queued element sets into portions for a transfer. The bytes of all sets follow each
    /// other (each set as its header and elements, see ElementSet.GetObjectData), so the receiver
    /// only concatenates the portions and reads the sets one after the other. A null set is sent
    /// as an empty set, so that the receiver keeps one set per requested key.
    /// </summary>
    public class ElementDataTransferer
    {
        /// <summary>Bytes given out per GetNextPortion call, at least one piece.</summary>
        private const int MaxPortionBytes = 4 * DownloadableElementData.PortionSize;

        private readonly Queue<ElementSet> queue = new Queue<ElementSet>();
        private readonly DownloadableElementData current = new DownloadableElementData();
        private bool inProgress;
        private readonly object syncRoot = new object();

        /// <summary>True when nothing is queued or left over from a started set.</summary>
        public bool IsEmpty
        {
            get { return queue.Count == 0 && !inProgress; }
        }

        public void Add(ElementSet elementSet)
        {
            queue.Enqueue(elementSet ?? new ElementSet(null, true, syncRoot));
        }

        /// <summary>
        /// The next pieces of the transfer; lastPortion tells that nothing is left afterwards.
        /// </summary>
        public byte[][] GetNextPortion(out bool lastPortion)
        {
            List<byte[]> portion = new List<byte[]>();
            int length = 0;
            while (length < MaxPortionBytes && (inProgress || queue.Count > 0))
            {
                byte[] piece = inProgress ? current.GetNextPortion() : current.GetFirstPortion(queue.Dequeue());
                // A piece shorter than a full portion is the last one of its set.
                inProgress = piece.Length >= DownloadableElementData.PortionSize;
                if (piece.Length > 0)
                {
                    portion.Add(piece);
                    length += piece.Length;
                }
            }
            lastPortion = IsEmpty;
            return portion.ToArray();
        }
    }
}
