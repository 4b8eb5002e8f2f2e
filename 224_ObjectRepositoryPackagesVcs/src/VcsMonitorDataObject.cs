using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Vcs
{
    /// <summary>
    ///     DO class for Vcs Monitor Data object
    /// </summary>
    [DataClass(typeof(VcsPackage))]
    public class VcsMonitorDataObject : VideoSDK.VideoSDKMonitorDataObject
    {
        /// <summary>
        /// Parameterless constructor kept public so the object store can create instances.
        /// </summary>
        public VcsMonitorDataObject()
        {
        }
    }
}
