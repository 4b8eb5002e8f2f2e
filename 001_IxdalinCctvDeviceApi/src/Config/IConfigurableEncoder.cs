namespace Ixdalin.Cctv.DeviceApi.Config
{
    /// <summary>
    /// An encoder in the configuration.
    /// </summary>
    public interface IConfigurableEncoder : IEncoder, IConfigurableNetworkDevice
    {
        /// <summary>Gets the parent of the encoder as <typeparamref name="T"/>, or the default of T if it is none.</summary>
        T Parent<T>();
    }
}
