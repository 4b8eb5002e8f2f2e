/*
 * A named export object in the Nvr package whose single data member is a composite collection of
 * export camera objects.
 */
using System.Reflection;

using ObjectRepository.Packages.Core;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Nvr
{
    [DataClass(typeof(NvrPackage))]
    public class VrmExportDataObject : CoreDataObject
    {
        public VrmExportDataObject(string name)
        {
            _DisplayName = name;
        }

        [DataMember(typeof(VrmExportCameraDataObject), Binding.Composite)]
        public ValueCollection<VrmExportCameraDataObject> Cameras
        {
            // Wraps the stored value, with this object as owner, in a new collection on every
            // read.
            get { return new ValueCollection<VrmExportCameraDataObject>(this[MethodBase.GetCurrentMethod()], this); }
        }
    }
}
