/*
 * Pairs a video line with two codec stream values and gives such pairs a total order: by video
 * line first, then by the first stream, then by the second.
 */
using System;

namespace Ixdalin.Vms.Frontend.Shared.RcppCapabilities
{
    public class RcppCodecPair : IComparable<RcppCodecPair>
    {
        public RcppCodecPair(int videoLine, uint codecStream1, uint codecStream2)
        {
            this.VideoLine = videoLine;
            this.CodecStream1 = codecStream1;
            this.CodecStream2 = codecStream2;
        }

        public int VideoLine { get; private set; }
        public uint CodecStream1 { get; private set; }
        public uint CodecStream2 { get; private set; }

        /// <summary>
        /// Compares field by field and stops at the first difference, so (1, 4, 2) against (1, 4,
        /// 7) passes the line and first-stream checks as equal and returns -1 on the second stream.
        /// Returns 0 only when all three values match.
        /// </summary>
        public int CompareTo(RcppCodecPair other)
        {
            // A null argument counts as greater than this pair, so when sorting with this comparer
            // non-null pairs come before null.
            if (other == null)
            {
                return -1;
            }

            if (this.VideoLine < other.VideoLine)
            {
                return -1;
            }

            if (this.VideoLine > other.VideoLine)
            {
                return 1;
            }

            if (this.CodecStream1 < other.CodecStream1)
            {
                return -1;
            }

            if (this.CodecStream1 > other.CodecStream1)
            {
                return 1;
            }

            if (this.CodecStream2 < other.CodecStream2)
            {
                return -1;
            }

            if (this.CodecStream2 > other.CodecStream2)
            {
                return 1;
            }

            return 0;
        }
    }
}
