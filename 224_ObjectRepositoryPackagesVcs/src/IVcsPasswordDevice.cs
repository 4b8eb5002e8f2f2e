namespace ObjectRepository.Packages.Vcs
{
    /// <summary>
    /// VCS device
    /// </summary>
    public interface IVcsPasswordDevice
        : IVcsDevice
    {
        #region Properties 
        /// <summary> User password to access the device. </summary>
        string UserPassword
        {
            // Both readable and writable, so implementers must persist the value when it is set.
            get;
            set;
        }
        #endregion
    }
}
