namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>Represents an device with a connection string</summary>
    public interface IConnectionStringProvider
    {
        /// <summary>Gets the connection string.</summary>
        string ConnectionString { get; }
    }
}
