namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>Represents a device that supports CMLib communication</summary>
    public interface ICmlibDevice
    {
        /// <summary>Gets the connection string for CMLib communication.</summary>
        string CmlibConnection { get; }
    }
}
