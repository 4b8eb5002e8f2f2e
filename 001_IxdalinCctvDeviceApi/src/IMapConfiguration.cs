namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// The map configuration.
    /// </summary>
    public interface IMapConfiguration
    {
        /// <summary>The online map provider in use; empty when online maps are off.</summary>
        string MapProviderId { get; set; }

        string MapProviderApiKey { get; set; }
    }
}
