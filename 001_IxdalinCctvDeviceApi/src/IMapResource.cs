namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// A map resource.
    /// </summary>
    public interface IMapResource
    {
    }
}
