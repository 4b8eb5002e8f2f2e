using System.Reflection;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Vcs
{
    /// <summary>
    ///     Class for encoder stream codec settings other than options exposed by the SDK.
    /// </summary>
    [DataClass(typeof(VcsPackage))]
    [InstanceLimit(1)]
    public class VcsStreamCodecSettingsDataObject : DataObject
    {
        /// <summary>
        ///     Gets or sets a value indicating whether CABAC option for H264 is set.
        /// </summary>
        [DataMember]
        public bool CabacH264Main
        {
            // The cast assumes the property bag always yields a bool for this member;
            // InstanceLimit(1) keeps a single settings object for all encoders.
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether Deblocking option for H264 is set.
        /// </summary>
        [DataMember]
        public bool DeblockingH264Main
        {
            // This one flag serves both H.264 Baseline and Main when read through
            // VideoStreamCodecSettings.
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }
    }
}
