using System.Reflection;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Vcs
{
    /// <summary>
    /// Stores configuration data for different type of VSG versions
    /// </summary>
    [DataClass(typeof(VcsPackage))]
    public class VcsStreamingGatewaySettings : DataObject
    {
        /// <summary>
        /// Gets or sets a value indicating whether a notification for the VSG 7 /8 migration should be shown or not.
        /// </summary>
        [DataMember]
        public bool NotifyVsg7Upgrade
        {
            // Read as a bool from the property bag; the flag decides whether the VSG 7/8 migration
            // notice is shown.
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }
    }
}
