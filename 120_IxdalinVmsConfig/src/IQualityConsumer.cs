namespace Ixdalin.Vms.Config
{
    /// <summary>
    /// Implemented by views whose quality column must track the available quality levels.
    /// </summary>
    internal interface IQualityConsumer
    {
        /// <summary>
        /// Updates the potential quality levels for all cells in the column which displays the
        /// selected quality levels
        /// </summary>
        void UpdateQualities();
    }
}
