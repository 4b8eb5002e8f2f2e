namespace Ixdalin.Vms.Config.TreeNodeEditing
{
    /// <summary>
    /// Says which editing actions the configuration client offers for a tree item. A tag is the
    /// item's tree node, its data object or a wrapper of it.
    /// </summary>
    public interface ITreeNodeEditInfoProvider
    {
        bool CanBeDeleted(object tag);

        bool CanBeRenamed(object tag);

        bool ShouldShowDeviceEditor(object[] tags);

        bool ShouldShowContextMenus(object tag);
    }
}
