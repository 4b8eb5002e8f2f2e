namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// A camera connected to an Allegiant matrix.
    /// </summary>
    public interface IAllegiantCamera
    {
    }
}
