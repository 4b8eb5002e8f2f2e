/*
 * Represents one DiBos export read from a *.bvrec file. Its path and mount id are set only by the
 * constructor and kept as transient data, while its exported cameras live in a composite child
 * collection.
 */
using ObjectRepository.Attributes;
using ObjectRepository.Packages.Core;
using ObjectRepository.TypeSystem;
using System.Reflection;

namespace ObjectRepository.Packages.Dibos
{
    /// <summary>
    /// <see cref="CoreDataObject"/> with information about DiBos export from *.bvrec file.
    /// </summary>
    [DataClass(typeof(DiBosPackage))]
    public class DiBosExportDataObject : CoreDataObject
    {
        private DataObject.TransientData<string> path;
        private DataObject.TransientData<int> mountId;

        public DiBosExportDataObject(string path, string name, int mountId)
            : base()
        {
            this.path = new DataObject.TransientData<string>(path, this);
            _DisplayName = name;
            this.mountId = new DataObject.TransientData<int>(mountId, this);
        }

        public string Path => path.GetValue();

        public int MountId => mountId.GetValue();

        [Child]
        [DataMember(typeof(DiBosExportCameraDataObject), Binding.Composite)]
        public ValueCollection<DiBosExportCameraDataObject> Cameras
        {
            // Each read builds a new ValueCollection over the stored member data, with this object
            // as owner.
            get => new ValueCollection<DiBosExportCameraDataObject>(base[MethodBase.GetCurrentMethod()], this);
        }
    }
}
