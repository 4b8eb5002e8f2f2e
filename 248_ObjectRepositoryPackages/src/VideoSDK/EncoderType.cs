/*
 * Holds an encoder type's display name, which only the constructor sets and IEncoderType exposes
 * for reading.
 */
using Ixdalin.Cctv.DeviceApi;

namespace ObjectRepository.Packages.VideoSDK
{
    public class EncoderType : IEncoderType
    {
        public EncoderType(string displayName)
        {
            DisplayName = displayName;
        }

        public string DisplayName 
        { 
            get; 
            private set; 
        }
    }
}
