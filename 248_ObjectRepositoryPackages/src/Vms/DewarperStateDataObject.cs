/*
 * Stores a panoramic camera's dewarper view state (view mode, pan, tilt and angle of view) as a
 * repository data object that implements IDewarperState. Every value goes through the base indexer
 * keyed by the running accessor's MethodBase.
 */
using Ixdalin.Cctv.DeviceApi;
using ObjectRepository.Packages.Core;
using ObjectRepository.TypeSystem;
using System.Reflection;

namespace ObjectRepository.Packages.Vms
{
    [DataClass(typeof(VmsPackage))]
    public class DewarperStateDataObject : CoreDataObject, IDewarperState
    {
        [DataMember]
        public PanoramicCameraViewMode ViewMode { get => (PanoramicCameraViewMode)(int)this[MethodBase.GetCurrentMethod()]; set => this[MethodBase.GetCurrentMethod()] = (int)value; }

        [DataMember]
        public float PanAngle { get => (float)this[MethodBase.GetCurrentMethod()]; set => this[MethodBase.GetCurrentMethod()] = value; }

        [DataMember]
        public float TiltAngle { get => (float)this[MethodBase.GetCurrentMethod()]; set => this[MethodBase.GetCurrentMethod()] = value; }

        [DataMember]
        public float AngleOfView { get => (float)this[MethodBase.GetCurrentMethod()]; set => this[MethodBase.GetCurrentMethod()] = value; }
    }
}
