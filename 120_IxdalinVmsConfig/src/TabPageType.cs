namespace Ixdalin.Vms.Config
{
    /// <summary>
    /// Contains all tab pages which can be selected
    /// </summary>
    internal enum TabPageType
    {
        /// <summary>
        /// Each value names a tab page for one kind of camera or recording list.
        /// </summary>
        NvrCamera,
        VrmCamera,
        LocalStorageCamera,
        NvrRecording,
        VrmRecording,
        DibosCamera,
        AllegiantCamera,
        VidosCamera,
        AllCameras,
        LiveOnlyCamera,
        LocalStorageRecording,
        OnvifCamera,
        DvrCamera,
        CameraObserver
    }
}
