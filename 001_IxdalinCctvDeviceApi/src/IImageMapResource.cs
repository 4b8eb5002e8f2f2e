namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// A map resource made of an image.
    /// </summary>
    public interface IImageMapResource : IMapResource
    {
    }
}
