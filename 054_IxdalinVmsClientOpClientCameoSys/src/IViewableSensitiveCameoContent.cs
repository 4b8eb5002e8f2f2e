namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video
{
    /// <summary>
    /// Interface to provide visibility log to relevant CameoContents.
    /// </summary>
    public interface IViewableSensitiveCameoContent
    {
        /// <summary>
        /// Sets a status flag indicating whether this CameoContent is currently visible.
        /// </summary>
        /// <param name="viewable">A flag indicating whether this CameoContent is currently visible.</param>
        void SetViewable(bool viewable);
    }
}
