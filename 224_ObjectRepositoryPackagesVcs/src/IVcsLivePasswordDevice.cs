namespace ObjectRepository.Packages.Vcs
{
    /// <summary>
    /// VCS device
    /// </summary>
    public interface IVcsLivePasswordDevice
        : IVcsDevice
    {

        /// <summary>
        /// Password to live stream.
        /// </summary>
        string LivePassword { get; set; }
    }
}
