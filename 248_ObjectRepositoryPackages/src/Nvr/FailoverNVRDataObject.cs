/*
 * Represents an NVR record that also holds a list of other NVR records in ControlledServers. Its
 * copy constructor hands the source NVR to the NVRDataObject copy constructor, which moves that
 * NVR's storages into the new object.
 */
using ObjectRepository.Packages.Core;
using ObjectRepository.TypeSystem;
using System.Reflection;

namespace ObjectRepository.Packages.Nvr
{
    [DataClass(typeof(NvrPackage))]
    internal class FailoverNVRDataObject : NVRDataObject
    {
        [DataMember(typeof (NVRDataObject))]
        public ValueCollection<NVRDataObject> ControlledServers
        {
            get { return new ValueCollection<NVRDataObject>(this[MethodBase.GetCurrentMethod()], this); }
        }

        internal FailoverNVRDataObject()
        {
        }

        internal FailoverNVRDataObject(NVRDataObject nvr)
            : base(nvr)
        {
        }
    }
}
