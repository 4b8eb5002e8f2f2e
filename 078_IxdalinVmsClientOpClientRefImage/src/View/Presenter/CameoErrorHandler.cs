/*
 * Error handler for AxCameo controls: the error image is sized to the control's width and height
 * and set as its background image.
 */
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.VideoSDK.AxCameoLib;
using System.Drawing;

namespace Ixdalin.Vms.Client.OpClient.RefImage.View.Presenter {
  internal class CameoErrorHandler : ImageErrorHandler {
    protected override Size GetSize(object context) {
      var cameo = context as AxCameo;
      return new Size(cameo.Width, cameo.Height);
    }

    protected override void SetImage(object context, Image image) {
      (context as AxCameo).BackgroundImage = image;
    }
  }
}
