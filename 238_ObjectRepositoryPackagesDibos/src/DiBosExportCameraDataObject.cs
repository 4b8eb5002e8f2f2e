/*
 * Describes a camera from a DiBos export as a data object. It carries a persisted DibosId, reports
 * no dome protocol and no panoramic mode, and holds a time zone kept only as transient data that
 * falls back to the local zone until one is set.
 */
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.HostApplication.Api.Time;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;
using System;
using System.Reflection;

namespace ObjectRepository.Packages.Dibos
{
    /// <summary>
    /// <see cref="CameraDataObject"/> with type information for DiBos camera exported from *.bvrec file.
    /// </summary>
    [DataClass(typeof(DiBosPackage))] 
    public class DiBosExportCameraDataObject : CameraDataObject, ITimeZoneOwner, IDiBosExportCamera
    {
        public DiBosExportCameraDataObject()
            : base()
        {
        }

        public DiBosExportCameraDataObject(string displayName, long id)
            : base()
        {
            DibosId = id;
            _DisplayName = displayName;
        }

        #region IDiBosExportCamera members

        [DataMember]
        public long DibosId
        {
            get => (long)(base[MethodBase.GetCurrentMethod()]);
            set => base[MethodBase.GetCurrentMethod()] = value;
        }

        #endregion

        #region CameraDataObject members

        public override bool HasDomeProtocol => false;
        public override PanoramicMode PanoramicMode => PanoramicMode.None;

        #endregion

        #region ITimeZoneOwner Members

        private DataObject.TransientData<TimeZoneInfo> timeZone;

        public TimeZoneInfo TimeZone
        {
            get => timeZone != null ? timeZone.GetValue() : TimeZoneInfo.Local;
            // Each assignment wraps the value in a new TransientData bound to this object and
            // replaces the earlier one; from then on the getter returns that wrapper's value
            // instead of TimeZoneInfo.Local.
            set => timeZone = new DataObject.TransientData<TimeZoneInfo>(value, this);
        }

        #endregion
    }
}
