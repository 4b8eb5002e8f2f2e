/*
 * Holds what the DIBOS live and archive contents share. A derived class sets the stream through
 * SetStream and the decoder control in ImgCtrl, then calls OnContentAvailable and
 * OnContentNotAvailable as the picture comes and goes; these set IsAvailable, and arrival also
 * raises ContentAvailable. The host calls SetUp with its control, whose size changes are forwarded
 * as SizeChanged, and later TearDown, which unhooks that control, runs the derived teardown and
 * then the release that clears IsAvailable. SaveCameoPosition and RestoreCameoPosition keep one
 * decoder position so a derived class can put the view back after the picture returns.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables;
using Ixdalin.Vms.Client.OpClient.ImageService;
using Ixdalin.Vms.Client.OpClient.VideoComp;
using log4net;

namespace Ixdalin.Vms.Client.OpClient.Dibos.CameoContent
{
    /// <summary>
    /// Base of the DIBOS live and archive contents: shows its stream in an image decoder control, reports when the
    /// picture comes and goes and keeps the view position over a loss of the picture.
    /// </summary>
    public abstract class DibosCameoContent : ICameoContent
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(DibosCameoContent));

        /// <summary>
        /// Last position read by SaveCameoPosition; positionSaved tells a saved default value apart
        /// from no save at all.
        /// </summary>
        private VideoComp.Interface.CameraPosition savedPosition;
        private bool positionSaved;
        /// <summary>
        /// The control passed to SetUp, kept so TearDown removes the handler from that same
        /// control; null before SetUp and after TearDown.
        /// </summary>
        private Control setUpControl;

        protected DibosCameoContent(ICameoContentImageProviderFactory cameoContentImageProviderFactory, ICameoDisplayable cameoDisplayable)
        {
            CameoContentImageProviderFactory = cameoContentImageProviderFactory;
            CameoDisplayable = cameoDisplayable;
        }

        public event ContentAvailableHandler ContentAvailable;

        public event EventHandler<SizeChangedEventArgs> SizeChanged;

        public abstract string DisplayName { get; }

        /// <summary>The camera's name as the stream gives it.</summary>
        public string CameraDisplayName => CalculateCameraDisplayName(DibosStream);

        public ICameoDisplayable CameoDisplayable { get; }

        protected ICameoContentImageProviderFactory CameoContentImageProviderFactory { get; }

        public AbstractDibosCameoContentStream DibosStream { get; private set; }

        protected ImageDecoderControl ImgCtrl { get; set; }

        public Control Control => ImgCtrl;

        /// <summary>
        /// Empty until a derived class has created the decoder control.
        /// </summary>
        public Size Size => ImgCtrl != null ? ImgCtrl.Size : Size.Empty;

        /// <summary>True from the picture's arrival until it is lost or the content is torn down.</summary>
        public bool IsAvailable { get; private set; }

        public void SetStream(AbstractDibosCameoContentStream stream)
        {
            DibosStream = stream;
        }

        public Control ReplaceView(ICameoContent oldContent)
        {
            return ReplaceViewCore(oldContent);
        }

        public virtual void SetUp(Control control)
        {
            setUpControl = control;
            // Size changes of the host control reach listeners through ControlSizeChanged as this
            // content's own SizeChanged.
            control.SizeChanged += ControlSizeChanged;
        }

        public void TearDown(ICameoContent newContent)
        {
            // Skips the unhooking when SetUp never ran or TearDown already ran.
            if (setUpControl != null)
            {
                setUpControl.SizeChanged -= ControlSizeChanged;
                setUpControl = null;
            }
            // The derived teardown runs before ReleaseContentCore, so it still sees IsAvailable as
            // it was.
            TearDownCore(newContent);
            ReleaseContentCore();
        }

        public bool NeedsClick(Point p)
        {
            // Clicks on the pane never go to this content.
            return false;
        }

        protected abstract Control ReplaceViewCore(ICameoContent oldContent);

        protected abstract void TearDownCore(ICameoContent newContent);

        protected abstract string CalculateCameraDisplayName(AbstractDibosCameoContentStream abstractDibosCameoContentStream);

        protected virtual void ReleaseContentCore()
        {
            // Overrides should call the base so that IsAvailable ends false after TearDown.
            IsAvailable = false;
        }

        /// <summary>
        /// The picture came: a live content's decoder connects to its camera's video on the station (a COM failure
        /// here means no video).
        /// </summary>
        protected void OnContentAvailable(ICameoContent sender)
        {
            // Only a live stream carries a camera; for an archive stream or no stream the cast
            // gives null and the decoder is not pointed at a live source.
            IDibosCamera camera = (DibosStream as DibosLiveCameoContentStream)?.Camera;
            if (camera != null)
            {
                ImgCtrl.ShowLive(camera.DiBosServer.NetworkAddress, camera.DiBosServer.UserName, camera.DiBosServer.UserPassword, (int)camera.DibosId);
            }
            // Set before the event so handlers that read IsAvailable already see true.
            IsAvailable = true;
            ContentAvailable?.Invoke(sender);
        }

        protected void OnContentNotAvailable(ICameoContent sender, ContentNotAvailableReason reason)
        {
            IsAvailable = false;
            // The loss is only logged at debug level; no event is raised for it.
            Logger.DebugFormat("{0}: {1}", sender.DisplayName, reason);
        }

        protected DateTime GetImageTimeStamp()
        {
            // DateTime.MinValue is returned while there is no decoder control.
            return ImgCtrl != null ? ImgCtrl.ImageTimeStamp : DateTime.MinValue;
        }

        protected void SaveCameoPosition()
        {
            savedPosition = ImgCtrl.Position;
            positionSaved = true;
        }

        protected void RestoreCameoPosition()
        {
            // Without a prior save the decoder keeps its current position.
            if (positionSaved)
            {
                ImgCtrl.Position = savedPosition;
            }
        }

        private void ControlSizeChanged(object sender, EventArgs e)
        {
            // The sender is the control from SetUp, so its size is the host's new size.
            SizeChanged?.Invoke(this, new SizeChangedEventArgs(((Control)sender).Size));
        }
    }
}
