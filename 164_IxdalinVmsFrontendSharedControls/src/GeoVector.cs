/*
 * An immutable pair of geographic locations, a start and an end, with value equality, so two
 * vectors over equal endpoints can be matched as dictionary keys or in sets.
 */
using System.Collections.Generic;

namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl {
    public class GeoVector {
        public GeoLocation Start { get; }

        public GeoLocation End { get; }

        public GeoVector(GeoLocation start, GeoLocation end) {
            Start = start;
            End = end;
        }

        public override bool Equals(object obj) {
            return obj is GeoVector vector &&
                   EqualityComparer<GeoLocation>.Default.Equals(Start, vector.Start) &&
                   EqualityComparer<GeoLocation>.Default.Equals(End, vector.End);
        }

        /// <summary>
        /// Combines the start hash, then the end hash, by multiply-and-add, so equal vectors hash
        /// alike and the order of endpoints affects the result.
        /// </summary>
        public override int GetHashCode() {
            var hashCode = -1676728671;
            hashCode = hashCode * -1521134295 + EqualityComparer<GeoLocation>.Default.GetHashCode(Start);
            return hashCode * -1521134295 + EqualityComparer<GeoLocation>.Default.GetHashCode(End);
        }
    }
}
