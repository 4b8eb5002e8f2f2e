/*
 * Top node of the favourites tree, linked to a StructureRoot and given a display name.
 */
using System;

namespace ObjectRepository.Packages.Trees
{
    public class FavoritesTreeRoot : FavoritesTreeNode
    {
        public FavoritesTreeRoot()
            : base(new StructureRoot())
        {
            // The name comes from a resource string, not from the linked StructureRoot.
            InternalDisplayName = Res.IDS_FavoritesTree;
        }

        public FavoritesTreeRoot(StructureRoot root, Guid nodeId, string internalDisplayName)
            : base(root, nodeId)
        {
            InternalDisplayName = internalDisplayName;
        }
    }
}
