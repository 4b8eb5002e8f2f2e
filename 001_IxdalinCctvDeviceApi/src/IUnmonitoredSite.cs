namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// An unmonitored site.
    /// </summary>
    public interface IUnmonitoredSite
    {
    }
}
