/*
 * Shows VCA configuration bytes in an AxCameo, which must itself be the control passed to Setup.
 * Show stores the bytes, registers VcaConfigurationStateChanged and starts initialization. Once
 * the VCA config reports it is initialized, the handler attaches the tamper detection plugin;
 * after the plugin is attached it unregisters, applies the display mode and loads the stored
 * bytes. GetContent reads the current configuration buffer back.
 */
using Ixdalin.Infrastructure.ArgumentGuard;
using Ixdalin.Vms.Client.OpClient.RefImage.Content;
using Ixdalin.VideoSDK;
using Ixdalin.VideoSDK.AxCameoLib;
using Ixdalin.VideoSDK.Live;
using System;
using System.Threading;
using System.Windows.Forms;

namespace Ixdalin.Vms.Client.OpClient.RefImage.View.Presenter {
  internal partial class VcaConfigContentCameoPresenter : ViewContentPresenter {
    private const uint TamperDetectionPluginId = 327681;
    private readonly ContentPresenterMode mode;
    private AxCameo cameo;
    private readonly SynchronizationContext sc;
    private bool subscribed;
    private byte[] content;

    internal VcaConfigContentCameoPresenter(IErrorHandler errorHandler, ContentPresenterMode mode)
      : base(errorHandler) {
      this.mode = mode;
      // Captures whatever context is current on the constructing thread; Show's Send depends on
      // it.
      sc = SynchronizationContext.Current;
    }

    internal override void Show(object content) {
      sc.Send(e => {
        ArgumentGuard.VerifyNullAndType(content, "content", typeof(byte[]));
        // The bytes are kept in a field because they are applied only later, when the
        // plugin-attached state arrives.
        this.content = (byte[])content;
        try {
          SubscribeVcaConfigurationStateChanged(cameo.VcaConfig);
          cameo.VcaConfig.Initialize();
        } catch (Exception) {
          // If initialization throws, the handler is removed again, so this failed attempt leaves
          // no registration behind.
          UnSubscribeVcaConfigurationStateChanged(cameo.VcaConfig);
        }
      }, null);
    }

    private void VcaConfigurationStateChanged(VcaConfig source, VcaConfigStates state) {

      // Events from any VcaConfig other than the control's current one are ignored.
      if (source != null && source == this.cameo.VcaConfig) {
        if (state == VcaConfigStates.vcaConfigInitialized) {
          source.AttachPlugin(0, VcaConfigContentCameoPresenter.TamperDetectionPluginId, 0xFFFF, System.Threading.Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName);
        } else if (state == VcaConfigStates.vcaConfigPluginAttached) {
          UnSubscribeVcaConfigurationStateChanged(source);
          // The presenter mode value is cast directly to the display mode enumeration.
          source.DisplayMode = (VcaDisplayModes)this.mode;
          VcaConfigData configData = new VcaConfigDataClass();
          configData.Buffer = content;
          source.Configuration = configData;
        }
      }
    }

    internal override void Setup(Control parent) {
      ArgumentGuard.VerifyNullAndType(parent, "parent", typeof(AxCameo));
      cameo = (AxCameo)parent;
    }

    protected internal override object GetContent() {
      if (cameo == null || cameo.VcaConfig == null || cameo.VcaConfig.Configuration == null) {
        return null;
      }
      return cameo.VcaConfig.Configuration.Buffer;
    }

    internal override object Host {
      get { return this.cameo; }
    }
  }
}
