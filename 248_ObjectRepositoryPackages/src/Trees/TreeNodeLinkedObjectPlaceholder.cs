/*
 * Stands in for a tree node's linked object, holding only a display name, a fixed InstanceId and a
 * removed flag. ClipMarkTreeNode's XML writer does not accept it.
 */
using Ixdalin.Vms.Shared.Infrastructure.Services;

namespace ObjectRepository.Packages.Trees
{
    public class TreeNodeLinkedObjectPlaceholder : INamedObject
    {
        public TreeNodeLinkedObjectPlaceholder(string displayName, Ixdalin.Utilities.InstanceId id)
        {
            this.DisplayName = displayName;
            this.Id = id;
        }

        public string DisplayName { get; set;}

        public Ixdalin.Utilities.InstanceId Id { get; }

        public bool IsRemoved { get; set; }
    }
}
