/*
 * Composite device data object for an input. It adds an assignment state, stored as an int through
 * the base indexer and cast back to AssignmentState on read.
 */
using System.Reflection;
using ObjectRepository.Packages.Devices;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Vms
{
    [DataClass(typeof(VmsPackage), SecurityCheck = Secured.ReadWrite)]
    public class InputDataObject : CompositeDeviceDataObject, IAssignable
    {
        [DataMember]
        public AssignmentState AssignmentState
        {
            get => (AssignmentState)(int)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = (int)value;
        }
    }
}
