namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.UnifiedCameoContent
{
    /// <summary>A video content that can show the key frames of its stream only (e.g. a small preview).</summary>
    public interface IKeyFrameModeSwitchable
    {
        void SetKeyFrameOnly(bool keyFrameOnly);
    }
}
