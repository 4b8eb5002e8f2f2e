namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// A hotspot on a map.
    /// </summary>
    public interface IHotspot
    {
        /// <summary>Gets the object the hotspot links to.</summary>
        object LinkedObject { get; }
    }
}
