using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.VideoSDK
{
    /// <summary>
    /// This object represents the encoder serial port
    /// </summary>
    [DataClass(typeof(VideoSDKPackage))]
    public abstract class VideoSDKSerialPortDataObject : SerialPortDataObject
    {
        /// <summary>
        /// Initializes a new, unpersisted encoder serial port data providing default values. The object MUST
        /// be initialized using BeginInitializing and EndInitializing methods, before issuing any operations.
        /// </summary>
        protected VideoSDKSerialPortDataObject()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VideoSDKSerialPortDataObject"/> class.
        /// </summary>
        /// <param name="displayName">Display name of this port.</param>
        public VideoSDKSerialPortDataObject(string displayName) : base(displayName)
        {
        }
    }
}
