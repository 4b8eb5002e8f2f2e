/*
 * Identifies a map tile by column X, row Y and Zoom as an immutable value. Equality and the hash
 * depend on all three, so equal tiles match as dictionary or set keys.
 */
namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl
{
    public class TileDescriptor
    {
        public int X { get; }
        public int Y { get; }
        public int Zoom { get; }

        public TileDescriptor(int x, int y, int zoom)
        {
            X = x;
            Y = y;
            Zoom = zoom;
        }

        public override bool Equals(object obj)
        {
            return obj is TileDescriptor other && X == other.X && Y == other.Y && Zoom == other.Zoom;
        }

        public override int GetHashCode()
        {
            // Combines the fields in order by multiply-and-add. The int arithmetic can overflow,
            // and it wraps in C#'s default unchecked context.
            var hashCode = 270811612;
            hashCode = hashCode * -1521134295 + X.GetHashCode();
            hashCode = hashCode * -1521134295 + Y.GetHashCode();
            hashCode = hashCode * -1521134295 + Zoom.GetHashCode();
            return hashCode;
        }

        public override string ToString()
        {
            return $"Z:{Zoom}, X:{X}, Y:{Y}";
        }
    }
}
