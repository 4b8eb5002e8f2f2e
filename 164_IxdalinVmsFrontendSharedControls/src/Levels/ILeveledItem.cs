namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl.Levels
{
    /// <summary>
    /// Lets an Item indicate that associates a height by implementing this interface.
    /// </summary>
    public interface ILeveledItem
    {
        /// <summary>
        /// The height of this Item in meters, relative to the base-floor, which is 0 meters.
        /// </summary>
        double Altitude { get; }
    }
}
