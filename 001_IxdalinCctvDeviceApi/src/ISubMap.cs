namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// A sub map placed on a map.
    /// </summary>
    public interface ISubMap
    {
    }
}
