using Ixdalin.VideoSDK.Live;

namespace Ixdalin.Vms.Client.OpClient.RefImage.View.Presenter {
  /// <summary>
  /// The presenter's subscription to the state changes of its cameo's VCA configuration (at most one at a time).
  /// </summary>
  internal partial class VcaConfigContentCameoPresenter {
    private void SubscribeVcaConfigurationStateChanged(VcaConfig vcaConfig) {
      if (!subscribed) {
        vcaConfig.StateChanged += VcaConfigurationStateChanged;
        subscribed = true;
      }
    }

    private void UnSubscribeVcaConfigurationStateChanged(VcaConfig vcaConfig) {
      if (subscribed) {
        vcaConfig.StateChanged -= VcaConfigurationStateChanged;
        subscribed = false;
      }
    }
  }
}
