/*
 * Marks the top of a clip mark tree: it links a new StructureRoot, and IsRootNode recognizes the
 * node by this type.
 */
using ObjectRepository.Packages.Trees;

namespace ObjectRepository.Packages.Trees
{
    public class ClipMarkTreeRoot : ClipMarkTreeNode
    {
        public ClipMarkTreeRoot()
            : base(new StructureRoot())
        {
            DisplayName = Res.ClipMarkTreeRoot;
        }
    }
}
