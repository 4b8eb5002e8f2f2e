namespace Ixdalin.Vms.Client.Shared.StreamVisualization
{
    using Ixdalin.Vms.Client.OpClient.VideoComp.Interface;

    /// <summary>
    /// What the preset data converters of the operator and configuration clients share.
    /// </summary>
    public static class PresetDataConverterBase
    {
        /// <summary>
        /// The position stored when there is no view to store: all values zero.
        /// </summary>
        public static CameraPosition EmptyCameraPosition()
        {
            return new CameraPosition();
        }
    }
}
