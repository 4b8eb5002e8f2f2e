using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.HostApplication.Api.Time;
using Ixdalin.Cctv.DeviceApi;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;
using Ixdalin.Cctv.VideoApi.Device.Stub;

namespace ObjectRepository.Packages.Nvr
{

    /// <summary>
    /// This class is a special variant of CameraDataObject for export. This class refers to an exported VRM.
    /// The Type of this CameraDataObject has special meaning when keeping a Camera in Plans.
    /// </summary>
    [DataClass(typeof(NvrPackage))]
    public class VrmExportCameraDataObject : CameraDataObject, ITimeZoneOwner, IVcsCamera
    {
        private TransientData<System.TimeZoneInfo> timeZone;

        /// <summary>
        /// The constructor takes the parameter to configure the device.
        /// </summary>
        /// <param name="cameraName"></param>
        /// <param name="exportDataObject"></param>
        /// <param name="archiveStubSource"></param>
        public VrmExportCameraDataObject(string cameraName, VrmExportDataObject exportDataObject, ArchiveStubSource archiveStubSource)
        {
            // Sets the backing field directly rather than going through the DisplayName property.
            _DisplayName = cameraName;
            ExportDataObject = exportDataObject;
            ArchiveStubSource = archiveStubSource;

        }

        public override string Protocol
        {
            // Protocol, device type and address are not stored. They are read from
            // ArchiveStubSource.ArchiveCreator on every access.
            get { return ArchiveStubSource.ArchiveCreator.Protocol; }
        }

        protected override string DeviceType
        {
            get { return ArchiveStubSource.ArchiveCreator.DeviceType; }
        }

        public override string NetworkAddress
        {
            get { return ArchiveStubSource.ArchiveCreator.IpAddress; }
        }
        
        public VrmExportDataObject ExportDataObject
        {
            get; private set;
        }

        public ArchiveStubSource ArchiveStubSource
        {
            get; private set;
        }

        public System.TimeZoneInfo TimeZone
        {
            get { return timeZone.GetValue(); }
            // Each assignment replaces the holder. The value is kept as transient data owned by
            // this camera.
            set { timeZone = new TransientData<System.TimeZoneInfo>(value, this); }
        }
    }
}
