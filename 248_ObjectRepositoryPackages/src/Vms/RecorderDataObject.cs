/*
 * Abstract device data object that adds an assignment state, stored as an int through the base
 * indexer keyed by the accessor's method and cast back to AssignmentState on read.
 */
using System.Reflection;
using ObjectRepository.Packages.Devices;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Vms
{
    [DataClass(typeof(VmsPackage), SecurityCheck = Secured.None)]
    public abstract class RecorderDataObject : DeviceDataObject, IAssignable
    {
        [DataMember]
        public AssignmentState AssignmentState
        {
            get => (AssignmentState)(int)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = (int)value;
        }
    }
}
