using System.Reflection;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Vcs
{
    /// <summary>
    /// Entry for VcsEncoderInfosDataObject.
    /// Since each VCS typically supports multiple Supported combinations, this is a list of them.
    /// </summary>
    [DataClass(typeof(VcsPackage))]
    public class VcsSupportedCodecPair : DataObject
    {
        /// <summary>
        /// Gets or sets the first codec (in VCS language).
        /// </summary>
        [DataMember]
        public int Codec1
        {
            // Codec values are integers in the device's own numbering, not VideoCodecType values.
            get { return (int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets or sets the second codec (in VCS language).
        /// </summary>
        [DataMember]
        public int Codec2
        {
            // Together with Codec1 and Codec3 this forms one supported combination; a device lists
            // several such entries.
            get { return (int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets or sets the third codec (in VCS language).
        /// </summary>
        [DataMember]
        public int Codec3
        {
            get { return (int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }
    }
}
