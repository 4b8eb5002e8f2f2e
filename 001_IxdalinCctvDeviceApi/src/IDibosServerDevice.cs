namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// Represents a DiBos server device
    /// </summary>
    public interface IDibosServerDevice
    {
        /// <summary>Anything that can be used as or converted to a Uri can be used. The syntax should comply with RFC2396.</summary>
        string NetworkAddress { get; }

        /// <summary>Gets the username.</summary>
        string UserName { get; }

        /// <summary>Gets the user password.</summary>
        string UserPassword { get; }
    }
}
