namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// Represents an immutable color. Contains information about ARGB values.
    /// </summary>
    public class HotspotColor
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="HotspotColor"/> class.
        /// </summary>
        /// <param name="alpha">Alpha value of ARGB</param>
        /// <param name="red">Red value of ARGB</param>
        /// <param name="green">Green valur of ARGB</param>
        /// <param name="blue">blue value of ARGB</param>
        public HotspotColor(byte alpha, byte red, byte green, byte blue)
        {
            // Each channel is a byte from 0 to 255, stored in ARGB order. Equals is not
            // overridden, so two colors with the same channels are still unequal objects.
            Alpha = alpha;
            Red = red;
            Green = green;
            Blue = blue;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the alpha color component value of this color.
        /// </summary>
        public byte Alpha { get; private set; }

        /// <summary>
        /// Gets the red color component value of this color.
        /// </summary>
        public byte Red { get; private set; }

        /// <summary>
        /// Gets the green color component value of this color.
        /// </summary>
        public byte Green { get; private set; }

        /// <summary>
        /// Gets the blue color component value of this color.
        /// </summary>
        public byte Blue { get; private set; }

        #endregion
    }
}
