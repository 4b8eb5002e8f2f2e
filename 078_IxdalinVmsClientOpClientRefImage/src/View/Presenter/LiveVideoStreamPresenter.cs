/*
 * Plays a live video stream in an AxCameo control that fills the parent. Setup creates and
 * configures the control and must run before Show. Show uses Invoke to move to the parent's
 * thread, hands the stream to the control and sets up its VCA overlay, and it reports null or
 * failing streams through the error handler. TearDown detaches the plugin, clears the stream, then
 * disposes the control.
 */
using Ixdalin.Vms.Client.OpClient.RefImage.Shared;
using Ixdalin.VideoSDK.AxCameoLib;
using Ixdalin.VideoSDK.CameoLib;
using Ixdalin.VideoSDK.Live;
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Ixdalin.Vms.Client.OpClient.RefImage.View.Presenter {
  internal class LiveVideoStreamPresenter : ViewContentPresenter {
    private AxCameo cameo;

    public LiveVideoStreamPresenter(IErrorHandler errorHandler) : base(errorHandler) {
    }

    internal override void Setup(Control parent) {
      this.cameo = new AxCameo();
      // The control is added to its parent between BeginInit and EndInit, and docking is set only
      // once initialization has ended.
      this.cameo.BeginInit();
      this.cameo.TabStop = false;
      parent.Controls.Add(this.cameo);
      this.cameo.EndInit();
      this.cameo.Dock = DockStyle.Fill;
      AssignCameoData(this.cameo);
    }

    internal override void TearDown() {
      base.TearDown();
      cameo.VcaConfig.AttachPlugin(0, 0, 0, "");
      cameo.SetVideoStream(null);
      cameo.Dispose();
    }

    internal override void Show(object content) {
      ShowDelegate del = this.ShowHelper;
      // Invoke blocks until ShowHelper has run on the thread that owns the parent; Parent is null
      // until Setup has added the control.
      this.cameo.Parent.Invoke(del, content);
    }

    private void ShowHelper(object content) {
      if (content != null) {
        try {
          // Any exception from setting the stream or configuring VCA becomes the access-failed
          // message and does not reach the caller.
          cameo.SetVideoStream(content);
          cameo.VcaConfig.Initialize();
          cameo.VcaConfig.AttachPlugin(983041, 0, 2, Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName);
          cameo.VcaConfig.DisplayMode = (VcaDisplayModes)0xFF00;
        } catch (Exception) {
          this.HandleError(content, Resources.LiveStreamAccessFailedMessage);
        }
      } else {
        HandleError(null, Resources.LiveStreamAccessFailedMessage);
      }
    }

    private delegate void ShowDelegate(object context);

    internal override object Host {
      get { return this.cameo; }
    }

    /// <summary>
    /// Gives the control a black 16x16 background picture and a black 100x100 connection-loss
    /// picture. It also clears the display, removes the border and keeps the video's aspect ratio,
    /// snapped to the window.
    /// </summary>
    private static void AssignCameoData(AxCameo cameo) {
      Image backgroundImage = new Bitmap(16, 16);
      using (Graphics g = Graphics.FromImage(backgroundImage)) {
        g.FillRectangle(Brushes.Black, 0, 0, 16, 16);
      }

      Image connectionLossImage = new Bitmap(100, 100);
      using (Graphics g = Graphics.FromImage(connectionLossImage)) {
        g.FillRectangle(Brushes.Black, 0, 0, 100, 100);
      }

      cameo.ConnectionLossPicture = connectionLossImage;
      cameo.BackgroundPicture = backgroundImage;
      cameo.ClearDisplay();
      cameo.PreferredRenderer = (RendererEnum)1;
      cameo.BorderWidth = 0;
      cameo.MouseEventsEnabled = true;
      cameo.EnableInWinPTZ = false;
      cameo.SnapVideoToWindow = true;
      cameo.OverlayMode = (OverlayModeEnum)0;
      cameo.BackColor = System.Drawing.Color.Black;
      cameo.KeepAspectRatio = true;
    }
  }
}
