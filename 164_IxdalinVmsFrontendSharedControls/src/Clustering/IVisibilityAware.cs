namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl.Clustering
{
    /// <summary>
    /// Implemented by items that react when their map visibility changes.
    /// </summary>
    public interface IVisibilityAware
    {
        /// <summary>
        /// Called on property IsVisible changes of the corresponding Map Item.
        /// </summary>
        void OnVisibilityChanged(bool isVisible);
    }
}
