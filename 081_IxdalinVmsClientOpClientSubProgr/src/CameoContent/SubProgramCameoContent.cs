/*
 * Wraps a launched sub-program as cameo content. It carries the title, the launching message and
 * the status image, and it owns the container control that hosts the sub-program window.
 * ReplaceView either takes over the container control of the previous SubProgramCameoContent or
 * builds a new one, and it detaches a taken-over control from its old process. SetUpContent writes
 * the message into the control and starts embedding the window of the process held by Stream,
 * which SubProgramCameoContentService.ConnectStream assigns. TearDownContent keeps the control
 * alive when the next content is also a SubProgramCameoContent, and it always disposes the Stream.
 */
using System.Drawing;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Support;
using Ixdalin.Vms.Client.Shared.StreamVisualization;
using log4net;

namespace Ixdalin.Vms.Client.OpClient.SubPrograms.Imp.CameoContent
{
    internal class SubProgramCameoContent : CameoContentBase, ISubProgramCameoContent
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(SubProgramCameoContent));

        private readonly string displayableId = string.Empty;
        private readonly string instanceId = string.Empty;

        private readonly IAppearanceData appearance;

        private readonly string message;

        /// <summary>
        /// Shared by all instances and changed only through Interlocked.Increment, so contents
        /// built on different threads still get distinct numbers.
        /// </summary>
        private static int instanceCounter;

        public SubProgramCameoContent(string title, string message, Image statusImage, ICameoDisplayable displayable, IAppearanceData appearance)
            : base(title, statusImage, displayable)
        {
            this.message = message;
            this.appearance = appearance;
            // Used only for logging. A non-null displayable must also be an IVisualDisplayable, or
            // the cast throws.
            this.displayableId = displayable != null ? ((IVisualDisplayable)displayable).InstanceId.ToString() : "<null>";
            int instanceNumber = System.Threading.Interlocked.Increment(ref SubProgramCameoContent.instanceCounter);
            // Eight hex digits, e.g. the third instance gets "0x00000003". After int.MaxValue the
            // increment wraps to negative values, printed e.g. as "0x80000000".
            this.instanceId = $"0x{instanceNumber:X8}";
            SubProgramCameoContent.Logger.DebugFormat("InstanceId={0}, title=\"{1}\", message=\"{2}\", displayable.ID={3}", this.instanceId, title, message, this.displayableId);
        }

        internal SubProgramCameoContentStream Stream { get; set; }

        private SubProgramContainerControl ContainterControl
        {
            get
            {
                return this.Control as SubProgramContainerControl;
            }
            set
            {
                this.Control = value;
            }
        }

        /// <summary>
        /// Returns the control to show for this content. It creates a new container unless the old
        /// content is a SubProgramCameoContent that still holds one.
        /// </summary>
        public override System.Windows.Forms.Control ReplaceView(ICameoContent oldContent)
        {
            SubProgramCameoContent subProgramCameoContent = oldContent as SubProgramCameoContent;
            if (subProgramCameoContent == null)
            {
                SubProgramCameoContent.Logger.DebugFormat("InstanceId={0} - Creating new ContainterControl.", this.instanceId);
                this.ContainterControl = new SubProgramContainerControl(this.appearance);
            }
            else if (subProgramCameoContent.ContainterControl == null)
            {
                SubProgramCameoContent.Logger.DebugFormat("InstanceId={0} - Creating new ContainterControl.", this.instanceId);
                this.ContainterControl = new SubProgramContainerControl(this.appearance);
            }
            else
            {
                SubProgramCameoContent.Logger.DebugFormat("InstanceId={0} - Reusing ContainterControl with InstanceId={1} from CameoContent with InstanceId={2}.", this.instanceId, subProgramCameoContent.ContainterControl.InstanceId, subProgramCameoContent.instanceId);
                this.ContainterControl = subProgramCameoContent.ContainterControl;
                // A taken-over control may still be bound to the old content's process. Releasing
                // it, or stopping the attempts while it is still polling (which also releases),
                // disposes the old proxy so SetUpContent can bind the new one. Passing false skips
                // the repaint.
                if (this.ContainterControl.SubProgramProcessProxy != null)
                {
                    SubProgramCameoContent.Logger.DebugFormat("InstanceId={0} - Detaching reused ContainterControl with InstanceId={1} from process with ProcessId={2}.", this.instanceId, subProgramCameoContent.ContainterControl.InstanceId, this.ContainterControl.SubProgramProcessProxy.ProcessId);
                    if (this.ContainterControl.SubProgramMainWindowIsEmbedded)
                    {
                        this.ContainterControl.ReleaseSubProgramMainWindow(false);
                    }
                    else
                    {
                        this.ContainterControl.StopTryingToEmbedSubProgramMainWindow();
                    }
                }
            }
            return this.ContainterControl;
        }

        protected override void SetUpContent(System.Windows.Forms.Control control)
        {
            if (control != null)
            {
                // Any control gets the message as Text. A SubProgramContainerControl paints this
                // text until the sub-program window is embedded.
                control.Text = this.message;
            }
            SubProgramContainerControl programContainerControl = control as SubProgramContainerControl;
            if (programContainerControl != null)
            {
                // Stream is set by ConnectStream. Without it or its proxy there is nothing to
                // embed, and the message stays visible.
                if (this.Stream != null && this.Stream.ProcessProxy != null)
                {
                    SubProgramCameoContent.Logger.DebugFormat("InstanceId={0} - Attaching ContainterControl to process with ProcessId={1}", this.instanceId, this.Stream.ProcessProxy.ProcessId);
                    programContainerControl.StartTryingToEmbedSubProgramMainWindow(this.Stream.ProcessProxy);
                }
                else
                {
                    SubProgramCameoContent.Logger.ErrorFormat("InstanceId={0} - Stream is null or Stream.ProcessProxy is null.", this.instanceId);
                }
            }
            else
            {
                SubProgramCameoContent.Logger.ErrorFormat("InstanceId={0} - Argument control is null or not a SubProgramContainerControl.", this.instanceId);
            }
            // Reached on every path, so the content is marked available even when embedding could
            // not be started.
            this.SetAvailable();
        }

        protected override void TearDownContent(ICameoContent newContent)
        {
            // When the next content is a SubProgramCameoContent, the control is left untouched so
            // that content's ReplaceView can take it over. Otherwise the window is handed back and
            // the control is disposed here.
            if (newContent == null || !(newContent is SubProgramCameoContent))
            {
                SubProgramCameoContent.Logger.DebugFormat("InstanceId={0} - Going to release the sub-program main window and to dispose the control.", this.instanceId);
                if (this.ContainterControl.SubProgramProcessProxy != null)
                {
                    if (this.ContainterControl.SubProgramMainWindowIsEmbedded)
                    {
                        this.ContainterControl.ReleaseSubProgramMainWindow(false);
                    }
                    else
                    {
                        this.ContainterControl.StopTryingToEmbedSubProgramMainWindow();
                    }
                }
                this.ContainterControl.Dispose();
            }
            // Disposed on every teardown, even when the control is passed on to the next content.
            if (this.Stream != null)
            {
                SubProgramCameoContent.Logger.DebugFormat("InstanceId={0} - Going to dispose the Stream", this.instanceId);
                this.Stream.Dispose();
                this.Stream = null;
            }
        }
    }
}
