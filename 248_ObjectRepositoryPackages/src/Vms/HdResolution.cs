/*
 * Holds a horizontal and vertical pixel count for display; a zero in either one marks the
 * resolution as unknown.
 */
namespace ObjectRepository.Packages.Vms
{
    public class HdResolution
    {
        private const string UnknownResolutionText = "unknown";
        private const string ResolutionFormatText = "{0} x {1}";

        public HdResolution()
        {
            Vertical = 0;
            Horizontal = 0;
        }

        /// <summary>
        /// Takes horizontal first, then vertical.
        /// </summary>
        public HdResolution(int horizontal, int vertical)
        {
            Vertical = vertical;
            Horizontal = horizontal;
        }

        public bool IsUnknown => this.Horizontal == 0 || this.Vertical == 0;
        public int Vertical { get; private set; }
        public int Horizontal { get; private set; }

        public override string ToString()
        {
            // (1920, 1080) gives "1920 x 1080"; (1920, 0) gives "unknown".
            return IsUnknown ? UnknownResolutionText : string.Format(ResolutionFormatText, Horizontal, Vertical);
        }
    }
}
