namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl.Clustering
{
    /// <summary>
    /// Interface to describe an item of the map that can receive focus and is located at
    /// a geolocation.  The focus mechanism in the context of the map has been implemented
    /// to have the map focus on a hotspot when the user hovers over a hotspot, so that
    /// a hotspot that was not visible is automatically panned to the part of the map that
    /// is visible on the screen. It is also used for showing a list of hotspots at a
    /// cluster location.
    /// </summary>
    public interface IGeoLocatedItem
    {
        /// <summary>
        /// Gets the current location of the item or null if the client app has provided an empty location.
        /// </summary>
        GeoLocation Location { get; }
    }
}
