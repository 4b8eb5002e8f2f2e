using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Utilities;

namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables
{
  public class CameoDisplayableProxyBase : ICameoDisplayable
  {
    private readonly ICameoDisplayable cameraCameoDisplayable;

    /// <summary>
    /// Null is not checked here; a null argument fails on first property access.
    /// </summary>
    public CameoDisplayableProxyBase(ICameoDisplayable cameraCameoDisplayable)
    {
      this.cameraCameoDisplayable = cameraCameoDisplayable;
    }

    public InstanceId InstanceId
    {
      // InstanceId is read from the wrapped item on every call, so the proxy always reports its
      // identity.
      get { return cameraCameoDisplayable.InstanceId; }
    }

    public ICameoDisplayable Displayable
    {
      get { return cameraCameoDisplayable; }
    }

    public string DisplayName
    {
      get { return cameraCameoDisplayable.DisplayName; }
    }

    public T Extract<T>() where T : class
    {
      return cameraCameoDisplayable.Extract<T>();
    }

    /// <summary>Kept by the proxy: each pane showing the camera has its own.</summary>
    public bool TranscodedEnabled { get; set; }

    /// <summary>Kept by the proxy; null until a stream is chosen for the pane (the workstation's stream is shown).</summary>
    public StreamSelector LiveStreamNumber { get; set; }

    /// <summary>Kept by the proxy; Auto (the configured protocol) until one is chosen for the pane.</summary>
    public StreamingProtocol StreamingProtocol { get; set; } = StreamingProtocol.Auto;

    /// <summary>Kept by the proxy: the pane's content analysis overlays.</summary>
    public bool VcaOverlaysVisible { get; set; }

    /// <summary>Kept by the proxy: the pane's overlay of the configured analysis rules.</summary>
    public bool DisplayIvaRulesOverlaysVisible { get; set; }
  }

  /// <summary>
  /// What an image pane (cameo) can show: a camera, a map, a sub-program... A content service asks it for the
  /// object it works with.
  /// </summary>
  public interface ICameoDisplayable
  {
    InstanceId InstanceId { get; }

    /// <summary>The name the pane shows for it.</summary>
    string DisplayName { get; }

    /// <summary>The displayed object as the given type, or null when it is not of that type.</summary>
    T Extract<T>() where T : class;

    /// <summary>The pane shows the camera's video transcoded.</summary>
    bool TranscodedEnabled { get; set; }

    /// <summary>The live stream chosen for the pane; null for the workstation's configured stream.</summary>
    StreamSelector LiveStreamNumber { get; set; }

    /// <summary>The streaming protocol chosen for the pane.</summary>
    StreamingProtocol StreamingProtocol { get; set; }

    /// <summary>The pane shows the content analysis overlays.</summary>
    bool VcaOverlaysVisible { get; set; }

    /// <summary>The pane shows the configured analysis rules.</summary>
    bool DisplayIvaRulesOverlaysVisible { get; set; }
  }
}
