using System;

namespace ObjectRepository.Toolkit {
  using Vms;
  using Packages;
  using Packages.Trees;
  public class DefaultObjectProvider : DataObjectProvider {
    /// <summary>
    /// Provides DataObject for LogicalTreeNode
    /// </summary>
    public static DataObject ExtractLinkedObject(ITreeNode tag) {
      return Util.ExtractLinkedObject(tag) as DataObject;
    }

    /// <summary>
    /// Provides tag if tag is not <see cref="ITreeNode"/> 
    /// else its linked object.
    /// </summary>
    object DataObjectProvider.Object(object tag) {
      // Non-tree-node tags pass through unchanged; tree nodes resolve to their linked object, or
      // null if that is not a DataObject.
      if (!(tag is ITreeNode)) {
        return tag;
      }
      return DefaultObjectProvider.ExtractLinkedObject((ITreeNode)tag);
    }

    public static ITreeNode ExtractLogicalTreeNode(DataObject datobject) {
      return
        ObjectRepositoryAccess.Current[typeof (LogicalTreeNode)]
        .Filter("LinkedObject", datobject)
        .GetFirst() as ITreeNode;
    }

    public static ITreeNode ExtractFavoritesTreeNode(DataObject datobject) {
      // The cast throws if the object id is not a Guid.
      Guid objectId = (Guid)DataObject.GetObjectId(datobject);
      return
        ObjectRepositoryAccess.Latest[typeof(FavoritesTreeNode)]
        .Filter("LinkedId", objectId)
        .GetFirst() as ITreeNode;
    }
  }

  /// <summary>
  /// Provides DataObject for logical tree menu.
  /// </summary>
  class LogicalTreeObjectProvider : DataObjectProvider {
    /// <summary>
    /// Provides same tag
    /// </summary>
    object DataObjectProvider.Object(object tag) {
      // The tag must already be a DataObject, otherwise the cast throws; null passes through.
      return (DataObject)tag;
    }
  }
}
