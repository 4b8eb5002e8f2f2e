namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// A viewport on a map.
    /// </summary>
    public interface IMapViewport
    {
    }
}
