namespace Ixdalin.Cctv.DeviceApi.Storage
{
    /// <summary>
    /// A logical unit of a storage target.
    /// </summary>
    public interface ILun
    {
    }
}
