/*
 * Models an Allegiant matrix as a data object that refers to its resource and owns three composite
 * child lists: inputs, monitor outputs and cameras. Each property reads and writes through the
 * base indexer keyed by the accessor method, so there are no backing fields.
 */
namespace ObjectRepository.Packages.Allegiant
{
    using System.Reflection;

    using ObjectRepository.Attributes;
    using ObjectRepository.Packages.Core;
    using ObjectRepository.Packages.Resources;
    using ObjectRepository.Packages.Vms;
    using ObjectRepository.TypeSystem;

    [DataClass(typeof(AllegiantPackage))]
    public class AllegiantDataObject : MatrixDataObject
    {
        [DataMember]
        public AllegiantResourceDataObject AllegiantResource
        {
            get => (AllegiantResourceDataObject)(DataObject)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        [Child]
        [DataMember(typeof(AllegiantInputDataObject), Binding.Composite)]
        public ValueCollection<AllegiantInputDataObject> Inputs
        {
            // Each read builds a new ValueCollection from the stored value, with this object as
            // owner; Outputs and Cameras follow the same pattern.
            get => new ValueCollection<AllegiantInputDataObject>(this[MethodBase.GetCurrentMethod()], this);
        }

        [Child]
        [DataMember(typeof(AllegiantMonitorDataObject), Binding.Composite)]
        public ValueCollection<AllegiantMonitorDataObject> Outputs
        {
            get => new ValueCollection<AllegiantMonitorDataObject>(this[MethodBase.GetCurrentMethod()], this);
        }

        [Child]
        [DataMember(typeof(AllegiantCameraDataObject), Binding.Composite)]
        public ValueCollection<AllegiantCameraDataObject> Cameras
        {
            get => new ValueCollection<AllegiantCameraDataObject>(this[MethodBase.GetCurrentMethod()], this);
        }
    }
}
