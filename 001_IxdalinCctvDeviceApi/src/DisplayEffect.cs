namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// Describes how a hotspot is displayed.
    /// </summary>
    public class DisplayEffect
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DisplayEffect"/> class.
        /// </summary>
        /// <param name="hotspotColor">Color of the hotspot</param>
        /// <param name="blink">True if the hotspot blinks</param>
        /// <param name="priority">Priority of the effect</param>
        public DisplayEffect(HotspotColor hotspotColor, bool blink, int priority)
        {
            // Setters are private and assigned only here, so an effect never changes after
            // construction. Nothing is checked: a null color and any priority value are stored as
            // given.
            Color = hotspotColor;
            Blink = blink;
            Priority = priority;
        }

        /// <summary>
        /// Gets the color of the hotspot.
        /// </summary>
        public HotspotColor Color { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the hotspot blinks.
        /// </summary>
        public bool Blink { get; private set; }

        /// <summary>
        /// Gets the priority of the effect.
        /// </summary>
        public int Priority { get; private set; }
    }
}
