namespace ObjectRepository.Packages.Vms
{
    /// <summary>
    /// A device that is reachable under a network address.
    /// </summary>
    public interface INetworkDevice
    {
        /// <summary>
        /// Both readable and writable; implementers may store the value or forward it elsewhere.
        /// </summary>
        string NetworkAddress { get; set; }
    }
}
