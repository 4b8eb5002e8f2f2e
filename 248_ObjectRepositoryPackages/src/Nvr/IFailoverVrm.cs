namespace ObjectRepository.Packages.Nvr
{
    /// <summary>
    /// Marks the recorders that take part in VRM failover (primary and secondary failover VRMs).
    /// </summary>
    public interface IFailoverVrm : Ixdalin.Cctv.DeviceApi.INetworkDevice
    {
    }
}
