using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Utilities;

namespace Ixdalin.Cctv.DeviceApi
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
  }

  public interface ICameoDisplayable
  {
    InstanceId InstanceId { get; }
  }
}
