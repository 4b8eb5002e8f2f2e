/*
 * Persisted preset position of a camera: its number, its name and a composite dewarper state, each
 * stored through the base indexer keyed by the accessor's method. DewarperState exposes the same
 * value as IDewarperState. Its setter keeps only DewarperStateDataObject instances, because the as
 * cast turns any other implementation into null.
 */
using System.Reflection;
using Ixdalin.Cctv.DeviceApi;
using ObjectRepository.Packages.Core;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Vms
{
    [DataClass(typeof(VmsPackage))]
    public class PredefinedPositionDataObject : CoreDataObject, IPredefinedPosition
    {
        [DataMember]
        public int PosNr
        {
            get => (int)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        [DataMember]
        public string PosName
        {
            get => (string)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        [DataMember(Binding.Composite)]
        public DewarperStateDataObject ImageDewarperState
        {
            get => (DewarperStateDataObject)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        public IDewarperState DewarperState
        {
            get => ImageDewarperState;
            set => ImageDewarperState = value as DewarperStateDataObject;
        }
    }
}
