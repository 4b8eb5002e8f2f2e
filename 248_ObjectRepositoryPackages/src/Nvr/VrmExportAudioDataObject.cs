using ObjectRepository.Packages.VideoSDK;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Nvr
{
    /// <summary>
    /// This class is a special variant of VideoSDKAudioDataObject for export. This class refers to an exported VRM export camera.
    /// </summary>
    [DataClass(typeof(NvrPackage))]
    public class VrmExportAudioDataObject : VideoSDKAudioDataObject
    {
        public VrmExportAudioDataObject(VrmExportCameraDataObject cameraDataObject)
        {
            // Parent is fixed to the owning export camera when the object is constructed.
            Parent = cameraDataObject;
        }
    }
}
