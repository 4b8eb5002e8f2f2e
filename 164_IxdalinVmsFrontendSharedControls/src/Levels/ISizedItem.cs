namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl.Levels
{
    /// <summary>
    /// Lets an Item indicate that it has a fixed Size in meters by implementing this interface.
    /// </summary>
    public interface ISizedItem
    {
        /// <summary>
        /// The width of this item on the map in meters.
        /// </summary>
        double WidthInMeters { get; }

        /// <summary>
        /// The height of this item on the map in meters.
        /// </summary>
        double HeightInMeters { get; }

        /// <summary>
        /// Counterclockwise angle between the rotated vertical axis and the global vertical axis in degrees.
        /// </summary>
        double Azimuth { get; }
    }
}
