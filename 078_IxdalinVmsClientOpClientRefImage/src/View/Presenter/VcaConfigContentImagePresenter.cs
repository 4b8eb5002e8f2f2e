/*
 * Shows VCA configuration bytes through a VcaConfig control that it creates inside the parent
 * given to Setup. The first Show reads an identifier from the bytes, sets the plugin folder beside
 * the application and creates the control. It then moves the parent PictureBox's image into the
 * control's background and adds the control to the parent; later calls only replace the
 * configuration. All UI work runs through Send on the synchronization context that was current at
 * construction, and Update repeats the background move.
 */
using Ixdalin.Vms.Client.OpClient.RefImage.Command;
using Ixdalin.Vms.Client.OpClient.RefImage.Content;
using Ixdalin.Vms.Client.OpClient.RefImage.Shared;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Vcs.VidosLite;

namespace Ixdalin.Vms.Client.OpClient.RefImage.View.Presenter
{
    internal class VcaConfigContentImagePresenter : ViewContentPresenter, IContentUpdatable
    {
        private Control vcsConfigParent;
        private VcaConfig vcsConfig;
        private const uint TamperDetectionPluginId = 327681;
        private readonly ContentPresenterMode mode;
        private readonly SynchronizationContext sc;

        internal VcaConfigContentImagePresenter(IErrorHandler errorHandler, ContentPresenterMode mode)
          : base(errorHandler)
        {
            this.mode = mode;
            sc = SynchronizationContext.Current;
        }

        internal override void Show(object content)
        {
            sc.Send(e =>
              {
                  if (content != null)
                  {
                      // When the mode is zero the bytes are ignored and nothing is created;
                      // otherwise content that isn't a byte array throws InvalidCastException at
                      // the cast.
                      if (this.mode != 0)
                      {
                          var configuration = (byte[])content;
                          InitializeVcsControl(configuration);
                          this.vcsConfig.DisplayMode = (int)this.mode;
                      }
                  }
                  else
                  {
                      // Null content is reported on the parent control, because the VcaConfig
                      // control may not exist yet.
                      this.HandleError(this.vcsConfigParent, Resources.DeviceConfigurationPayloadAccessFailed);
                  }
              }, null);
        }

        internal override void Setup(Control parent)
        {
            this.vcsConfigParent = parent;
        }

        internal override object Host
        {
            // Until the control has been created, the parent is returned as the host.
            get { return this.vcsConfig ?? this.vcsConfigParent; }
        }

        protected internal override object GetContent()
        {
            if (this.vcsConfig == null)
            {
                return null;
            }
            return (this.vcsConfig.Configuration);
        }

        /// <summary>
        /// Does nothing before Setup. The control is created once only; if the bytes are shorter
        /// than four or CreateVcaConfig returns null, vcsConfig stays null and the next call tries
        /// again.
        /// </summary>
        private void InitializeVcsControl(byte[] configuration)
        {
            if (this.vcsConfigParent != null)
            {
                if (vcsConfig == null)
                {
                    uint? viProcIdentifier = GetViprocId(configuration);
                    if (viProcIdentifier.HasValue)
                    {
                        // GetEntryAssembly can return null, and in that case the executing
                        // assembly's folder is used as the base.
                        var assembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
                        string assemblyPath = Path.GetDirectoryName(assembly.Location);
                        string path = Path.Combine(assemblyPath, "Ixdalin.VideoSDK5.Core\\vca_plugins");
                        // Both plugin-path setters get the same folder, and they run before
                        // CreateVcaConfig is called.
                        VcaConfig.SetPluginPath(path);
                        VcaConfig.VUPL_setPluginDirectory(path);
                        vcsConfig = VcaConfig.CreateVcaConfig(viProcIdentifier.Value, VcaConfigContentImagePresenter.TamperDetectionPluginId, Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName);
                        if (vcsConfig == null)
                        {
                            return;
                        }

                        vcsConfig.Dock = DockStyle.Fill;
                        vcsConfig.Location = vcsConfigParent.Location;
                        vcsConfig.Size = vcsConfigParent.Size;
                        vcsConfig.DetectorMode = (VcaConfig.DetectorModes)3;
                        vcsConfig.Configuration = configuration;
                        vcsConfig.Enabled = true;
                        vcsConfig.TabStop = false;
                        // The background is taken from the parent before the control is added, so
                        // the parent's still image becomes the control's background.
                        SetBackground();
                        vcsConfigParent.Controls.Add(vcsConfig);
                        vcsConfigParent.Refresh();
                    }
                }
                else
                {
                    this.vcsConfig.Configuration = configuration;
                }
            }
        }

        /// <summary>
        /// Acts only when the parent is a PictureBox holding an image. The image is copied into a
        /// new Bitmap, which replaces and disposes the control's old background, and then the
        /// original is disposed. A second call with no new image does nothing.
        /// </summary>
        private void SetBackground()
        {
            var picBox = this.vcsConfigParent as PictureBox;
            if (picBox != null)
            {
                var pic = picBox.Image;
                if (pic != null)
                {
                    Image img = new Bitmap(pic);
                    if (this.vcsConfig.BackgroundImage != null)
                    {
                        this.vcsConfig.BackgroundImage.Dispose();
                    }
                    this.vcsConfig.BackgroundImage = img;
                    // Detaches the parent's image from the PictureBox before disposing it.
                    picBox.Image = null;
                    pic.Dispose();
                }
            }
        }

        /// <summary>
        /// Reads the first four bytes as a big-endian unsigned integer, so bytes 00 00 01 02 give
        /// 258. Null or shorter input gives null, which stops the control from being created.
        /// </summary>
        private static uint? GetViprocId(byte[] configuration)
        {
            if (configuration == null || configuration.Length < 4)
            {
                return null;
            }

            return (uint)configuration[0] << 24
              | (uint)configuration[1] << 16
              | (uint)configuration[2] << 8
              | configuration[3];
        }

        /// <summary>
        /// Runs SetBackground on the presenter's context, so an image put into the parent
        /// PictureBox after creation also moves into the control's background.
        /// </summary>
        void IContentUpdatable.Update()
        {
            sc.Send(e => { this.SetBackground(); }, null);
        }
    }
}
