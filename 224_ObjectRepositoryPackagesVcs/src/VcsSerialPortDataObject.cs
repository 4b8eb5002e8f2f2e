using ObjectRepository.TypeSystem;
using ObjectRepository.Packages.VideoSDK;
using ObjectRepository.Packages.Vms;

namespace ObjectRepository.Packages.Vcs
{
    /// <summary>
    /// Class describing a basic VideoSDK serial port device.
    /// </summary>
    [DataClass(typeof(VcsPackage))]
    public class VcsSerialPortDataObject : VideoSDKSerialPortDataObject
	{
		#region Constructors
		/// <summary>
        /// 	Used by NorTest
        /// </summary>
        protected VcsSerialPortDataObject()
        {
        }
        
        /// <summary>
        ///     Initializes a new instance of the <see cref="VcsSerialPortDataObject" /> class.
        /// </summary>
        /// <param name="displayName">Name of the display.</param>
        public VcsSerialPortDataObject(string displayName)
            : base(displayName)
        {
        }
		#endregion
    }
}
