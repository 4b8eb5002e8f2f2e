/*
 * Decides equality for codec pairs by their stream 1 and stream 2 codec values only.
 */
using System.Collections.Generic;

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities
{
    /// <summary>Compares codec pairs by their two codec numbers (EncoderCapabilities' set comparisons).</summary>
    public class CodecPairValueComparer : IEqualityComparer<CodecPair>
    {
        public bool Equals(CodecPair x, CodecPair y)
        {
            // Two nulls or the same reference count as equal; a null compared with a non-null pair
            // does not.
            if (ReferenceEquals(x, y)) return true;
            if (x is null || y is null) return false;
            return x.CodecStream1 == y.CodecStream1 && x.CodecStream2 == y.CodecStream2;
        }

        public int GetHashCode(CodecPair obj)
        {
            // A null pair hashes to 0.
            return obj is null ? 0 : obj.GetHashCode();
        }
    }
}
