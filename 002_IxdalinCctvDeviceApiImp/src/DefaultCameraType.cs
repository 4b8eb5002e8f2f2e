/*
 * Supplies a placeholder camera type whose capability flags are all false, whose strings are empty
 * and whose streaming protocol is None. DibosMicrophone reports it as its Type, and both
 * microphone classes take their StreamingProtocol from a fresh instance of it.
 */
namespace Ixdalin.Cctv.DeviceApi.Imp
{
    internal class DefaultCameraType : ICameraType
    {
        public bool IsVideoApiCompatible
        {
            get { return false; }
        }

        public bool IsVideoSdkCompatible
        {
            get { return false; }
        }

        public string ProgId
        {
            get { return ""; }
        }

        public string Protocol
        {
            get { return ""; }
        }

        public StreamingProtocol StreamingProtocol
        {
            get { return StreamingProtocol.None; }
        }

        public string DeviceType
        {
            get { return string.Empty; }
        }

        public string FriendlyName
        {
            get { return string.Empty; }
        }

        public bool IsReferenceImageCapable
        { 
            get { return false; }
        }

        public bool HasPlayback
        {
            get { return false; }
        }
    }
}
