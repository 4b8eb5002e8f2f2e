using ObjectRepository.Packages.Nvr;

namespace Ixdalin.Vms.Config
{
    /// <summary>
    /// A VRM pool offered in the change pool dialog, listed by its display name.
    /// </summary>
    internal class Pool
    {
        public Pool(VrmPoolDataObject dataObject)
        {
            DataObject = dataObject;
        }

        public VrmPoolDataObject DataObject { get; }

        public override string ToString()
        {
            return DataObject.DisplayName;
        }
    }
}
