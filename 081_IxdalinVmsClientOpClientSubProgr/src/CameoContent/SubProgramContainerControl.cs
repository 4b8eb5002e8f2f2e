/*
 * Windows Forms control that hosts the main window of a separate sub-program process inside its
 * own client area. Given a process proxy, it looks up the Process by id and polls on a UI timer,
 * every 200 ms for up to 60 s, until the process reports a main window handle. It then embeds that
 * window through MainWindowEmbeddingHelper, keeps the returned state memento and notifies the
 * proxy. Until embedding succeeds, and after it fails, the control paints its Text as a status
 * message. Releasing restores the window through the memento, disposes the proxy and Process, and
 * resets the flags.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.OpClient.SubPrograms.Imp.Resources;
using Ixdalin.Win32;
using log4net;

namespace Ixdalin.Vms.Client.OpClient.SubPrograms.Imp.CameoContent
{
    public sealed class SubProgramContainerControl : Control
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(SubProgramContainerControl));

        private readonly string instanceId = string.Empty;

        private readonly IAppearanceData appearance;

        private bool isDisposed;

        /// <summary>
        /// A Windows Forms timer, so its Tick and thus every retry runs on the UI thread.
        /// </summary>
        private readonly Timer timer;

        /// <summary>
        /// Start of the current embedding run. The timeout is measured from here, not from each
        /// attempt.
        /// </summary>
        private DateTime timerStartTimeUtc;

        private ISubProgramProcessProxy subProgramProcessProxy;
        private Process subProgramProcess;
        private IntPtr subProgramMainWindowHandle;
        /// <summary>
        /// Filled by EmbedMainWindow and passed back to ReleaseMainWindow to restore the window. It
        /// is null while nothing is embedded.
        /// </summary>
        private IMainWindowStateMemento mainWindowStateMemento;

        /// <summary>
        /// True before any run, after a failed run and after a release; false while polling and
        /// while a window is embedded. RetryToEmbedSubProgramMainWindow returns at once while it is
        /// set, which is how a pending timer tick is cancelled.
        /// </summary>
        private bool embeddingOfSubProgramMainWindowFailed;
        private bool subProgramMainWindowIsEmbedded;
        private int countOfAttemptsToEmbedMainWindow;
        /// <summary>
        /// Area filled by the status message. It stays empty until the first size change, so
        /// nothing visible is painted before then.
        /// </summary>
        private RectangleF clientRectangleF = RectangleF.Empty;

        public SubProgramContainerControl(IAppearanceData appearance)
        {
            this.appearance = appearance;
            // Used only in log lines, e.g. a hash code of 42 gives "0x0000002A".
            this.instanceId = "0x" + this.GetHashCode().ToString("X8");
            this.timer = new Timer();
            // UserPaint and Opaque, together with the empty OnPaintBackground, leave all drawing
            // to OnPaint, which fills its own background.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.Opaque | ControlStyles.ResizeRedraw | ControlStyles.Selectable | ControlStyles.CacheText, true);
            this.DoubleBuffered = true;
            // Starts in the failed state, so no retry runs before
            // StartTryingToEmbedSubProgramMainWindow.
            this.embeddingOfSubProgramMainWindowFailed = true;
            this.TimerIntervalWhileTryingToEmbedSubProgramWindow = 200;
            this.TimeoutForTryingToEmbedSubProgramMainWindow = TimeSpan.FromSeconds(60.0);
            SubProgramContainerControl.Logger.DebugFormat("InstanceId={0}; TimerIntervalWhileTryingToEmbedSubProgramWindow={1}ms; TimeoutForTryingToEmbedSubProgramMainWindow={2}s", this.instanceId, this.TimerIntervalWhileTryingToEmbedSubProgramWindow, this.TimeoutForTryingToEmbedSubProgramMainWindow.TotalSeconds);
        }

        protected override void Dispose(bool disposing)
        {
            if (!this.isDisposed)
            {
                // The isDisposed guard makes repeated calls dispose the timer once. The hosted
                // window is not released here, so callers release it first, as TearDownContent
                // does.
                if (disposing && this.timer != null)
                {
                    this.timer.Dispose();
                }
                this.isDisposed = true;
            }
            base.Dispose(disposing);
        }

        internal string InstanceId
        {
            get
            {
                return this.instanceId;
            }
        }

        public ISubProgramProcessProxy SubProgramProcessProxy
        {
            get
            {
                return this.subProgramProcessProxy;
            }
        }

        public bool EmbeddingOfSubProgramMainWindowFailed
        {
            get
            {
                return this.embeddingOfSubProgramMainWindowFailed;
            }
        }

        public bool SubProgramMainWindowIsEmbedded
        {
            get
            {
                return this.subProgramMainWindowIsEmbedded;
            }
        }

        internal int TimerIntervalWhileTryingToEmbedSubProgramWindow { get; private set; }

        internal TimeSpan TimeoutForTryingToEmbedSubProgramMainWindow { get; private set; }

        public void ReleaseSubProgramMainWindow(bool triggerRepaint)
        {
            // Logged as 0 when no proxy is bound.
            int processId = this.subProgramProcessProxy != null ? this.subProgramProcessProxy.ProcessId : 0;
            SubProgramContainerControl.Logger.DebugFormat("InstanceId={0}; ProcessId={1}; MainWindowIsEmbedded={2}", this.instanceId, processId, this.subProgramMainWindowIsEmbedded);
            // The window is handed back before the proxy is disposed, because
            // DoReleaseProgramWindow notifies that proxy.
            if (this.subProgramMainWindowIsEmbedded && this.subProgramMainWindowHandle != IntPtr.Zero)
            {
                this.DoReleaseProgramWindow(this.subProgramMainWindowHandle);
                this.subProgramMainWindowHandle = IntPtr.Zero;
            }
            if (this.subProgramProcessProxy != null)
            {
                this.subProgramProcessProxy.Dispose();
                this.subProgramProcessProxy = null;
            }
            if (this.subProgramProcess != null)
            {
                this.subProgramProcess.Dispose();
                this.subProgramProcess = null;
            }
            // The failed flag makes a still-pending timer tick return before it touches the now
            // null proxy and Process.
            this.embeddingOfSubProgramMainWindowFailed = true;
            this.subProgramMainWindowIsEmbedded = false;
            if (triggerRepaint)
            {
                this.Invalidate();
            }
        }

        public void StartTryingToEmbedSubProgramMainWindow(ISubProgramProcessProxy proxy)
        {
            if (proxy == null)
            {
                throw new ArgumentNullException(nameof(proxy));
            }
            SubProgramContainerControl.Logger.DebugFormat("InstanceId={0}; ProcessId={1}", this.instanceId, proxy.ProcessId);
            // Releasing the previous binding also clears the cached Process, so the lookup in
            // TryToEmbedSubProgramMainWindow resolves the new process id.
            if (this.subProgramProcessProxy != null)
            {
                this.ReleaseSubProgramMainWindow(false);
            }
            this.subProgramProcessProxy = proxy;
            this.TryToEmbedSubProgramMainWindow();
        }

        public void StopTryingToEmbedSubProgramMainWindow()
        {
            int processId = this.subProgramProcessProxy != null ? this.subProgramProcessProxy.ProcessId : 0;
            SubProgramContainerControl.Logger.DebugFormat("InstanceId={0}; ProcessId={1}; MainWindowIsEmbedded={2}", this.instanceId, processId, this.subProgramMainWindowIsEmbedded);
            if (this.subProgramProcessProxy == null)
            {
                return;
            }
            this.ReleaseSubProgramMainWindow(false);
        }

        internal bool TryToEmbedSubProgramMainWindow()
        {
            // Cancels a poll that may still be pending and removes its handler, so a new run never
            // has two handlers on the timer.
            this.timer.Stop();
            this.timer.Tick -= new EventHandler(this.OnTimerTickDoRetryToEmbedSubProgramMainWindow);
            this.countOfAttemptsToEmbedMainWindow = 0;
            // Cleared so RetryToEmbedSubProgramMainWindow will run; each failure path below sets
            // it again.
            this.embeddingOfSubProgramMainWindowFailed = false;
            if (this.subProgramProcessProxy == null)
            {
                this.embeddingOfSubProgramMainWindowFailed = true;
                return false;
            }
            if (this.subProgramProcess == null && !this.GetSubProgramProcess())
            {
                this.embeddingOfSubProgramMainWindowFailed = true;
                SubProgramContainerControl.Logger.InfoFormat("InstanceId={0}; ProcessId={1}; EmbeddingOfMainWindowFailed={2} - Could not get the Process object.", this.instanceId, this.subProgramProcessProxy.ProcessId, this.embeddingOfSubProgramMainWindowFailed);
                // Setting Text repaints through OnTextChanged and shows the failure message.
                this.Text = Ixdalin.Vms.Client.OpClient.SubPrograms.Imp.Resources.Resources.IDS_EMBEDDING_FAILED_CANNOT_ACCESS_PROCESS;
                return false;
            }
            this.timerStartTimeUtc = DateTime.UtcNow;
            return this.RetryToEmbedSubProgramMainWindow();
        }

        private void OnTimerTickDoRetryToEmbedSubProgramMainWindow(object sender, EventArgs eventArgs)
        {
            // The handler is removed on every tick and added again only when another retry is
            // scheduled, so there is at most one subscription.
            this.timer.Stop();
            this.timer.Tick -= new EventHandler(this.OnTimerTickDoRetryToEmbedSubProgramMainWindow);
            this.RetryToEmbedSubProgramMainWindow();
        }

        /// <summary>
        /// Returns true only when the window was embedded. False means either that another attempt
        /// is scheduled or that the run has ended; callers tell these apart through
        /// EmbeddingOfSubProgramMainWindowFailed.
        /// </summary>
        internal bool RetryToEmbedSubProgramMainWindow()
        {
            if (this.embeddingOfSubProgramMainWindowFailed)
            {
                return false;
            }
            ++this.countOfAttemptsToEmbedMainWindow;
            SubProgramContainerControl.Logger.DebugFormat("InstanceId={0}; ProcessId={1}; Attempt #{2};", this.instanceId, this.subProgramProcessProxy.ProcessId, this.countOfAttemptsToEmbedMainWindow);
            // Refresh discards cached process information, so HasExited and MainWindowHandle
            // reflect the current state.
            this.subProgramProcess.Refresh();
            if (this.subProgramProcess.HasExited)
            {
                SubProgramContainerControl.Logger.DebugFormat("InstanceId={0}; ProcessId={1}; Attempt #{2}; Process has exited!", this.instanceId, this.subProgramProcessProxy.ProcessId, this.countOfAttemptsToEmbedMainWindow);
                this.embeddingOfSubProgramMainWindowFailed = true;
                this.Text = Ixdalin.Vms.Client.OpClient.SubPrograms.Imp.Resources.Resources.IDS_EMBEDDING_FAILED_PROCESS_EXITED;
                // Tells the proxy the process is gone. The run ends without scheduling another
                // tick.
                this.subProgramProcessProxy.NotfiySubProgramProcessHasExited();
                return false;
            }
            this.subProgramMainWindowHandle = this.subProgramProcess.MainWindowHandle;
            // MainWindowHandle is zero while the process has no main window yet. The attempt then
            // repeats every 200 ms, e.g. roughly 300 attempts before the 60 s timeout ends the
            // run.
            if (this.subProgramMainWindowHandle == IntPtr.Zero)
            {
                TimeSpan timeSpan = DateTime.UtcNow - this.timerStartTimeUtc;
                if (timeSpan > this.TimeoutForTryingToEmbedSubProgramMainWindow)
                {
                    SubProgramContainerControl.Logger.DebugFormat("InstanceId={0}; ProcessId={1}; Attempt #{2}; Timeout for embedding has been reached!", this.instanceId, this.subProgramProcessProxy.ProcessId, this.countOfAttemptsToEmbedMainWindow);
                    this.embeddingOfSubProgramMainWindowFailed = true;
                    this.Text = Ixdalin.Vms.Client.OpClient.SubPrograms.Imp.Resources.Resources.IDS_EMBEDDING_FAILED_TIMEOUT;
                    return false;
                }
                this.timer.Interval = this.TimerIntervalWhileTryingToEmbedSubProgramWindow;
                this.timer.Tick += new EventHandler(this.OnTimerTickDoRetryToEmbedSubProgramMainWindow);
                this.timer.Start();
                return false;
            }
            this.DoEmbedSubProgramWindow(this.subProgramMainWindowHandle);
            return true;
        }

        private void DoEmbedSubProgramWindow(IntPtr mainWindowHandle)
        {
            SubProgramContainerControl.Logger.DebugFormat("InstanceId={0}; ProcessId={1}; MainWindowHandle={2}", this.instanceId, this.subProgramProcessProxy.ProcessId, mainWindowHandle);
            // EmbedMainWindow fills mainWindowStateMemento, which DoReleaseProgramWindow later
            // hands to ReleaseMainWindow.
            MainWindowEmbeddingHelper.EmbedMainWindow(this.subProgramProcess.Id, this, mainWindowHandle, out this.mainWindowStateMemento);
            this.subProgramMainWindowIsEmbedded = true;
            // Clears the launching message; OnPaint draws nothing while the window is embedded.
            this.Text = string.Empty;
            this.subProgramProcessProxy.NotifyMainWindowIsEmbedded(this.subProgramMainWindowHandle, this.mainWindowStateMemento);
        }

        private void DoReleaseProgramWindow(IntPtr mainWindowHandle)
        {
            SubProgramContainerControl.Logger.DebugFormat("InstanceId={0}; ProcessId={1}; MainWindowHandle={2}", this.instanceId, this.subProgramProcessProxy.ProcessId, mainWindowHandle);
            MainWindowEmbeddingHelper.ReleaseMainWindow(mainWindowHandle, this.mainWindowStateMemento);
            this.mainWindowStateMemento = null;
            this.subProgramMainWindowIsEmbedded = false;
            // Reads the field, which ReleaseSubProgramMainWindow zeroes only after this call
            // returns.
            this.subProgramProcessProxy.NotifyMainWindowIsReleased(this.subProgramMainWindowHandle);
        }

        /// <summary>
        /// Returns true when a Process object is cached or can be looked up by the proxy's id.
        /// Every failure sets the failed flag.
        /// </summary>
        internal bool GetSubProgramProcess()
        {
            if (this.subProgramProcessProxy == null)
            {
                return false;
            }
            if (this.subProgramProcess == null)
            {
                try
                {
                    // GetProcessById throws ArgumentException when no process with that id is
                    // running, e.g. when the sub-program has already exited.
                    this.subProgramProcess = Process.GetProcessById(this.subProgramProcessProxy.ProcessId);
                }
                catch (ArgumentException ex)
                {
                    string message = $"InstanceId={this.instanceId}; ProcessId={this.subProgramProcessProxy.ProcessId}. GetProcessById failed with ArgumentException";
                    SubProgramContainerControl.Logger.Error(message, ex);
                    this.embeddingOfSubProgramMainWindowFailed = true;
                    return false;
                }
                catch (Exception ex)
                {
                    string message = $"InstanceId={this.instanceId}; ProcessId={this.subProgramProcessProxy.ProcessId}. GetProcessById failed with Exception";
                    SubProgramContainerControl.Logger.Error(message, ex);
                    this.embeddingOfSubProgramMainWindowFailed = true;
                    // Exceptions that ExceptionHandler.IsCritical reports are rethrown after
                    // logging; all others become a false result.
                    if (ExceptionHandler.IsCritical(ex))
                    {
                        throw;
                    }
                    else
                    {
                        return false;
                    }
                }
                if (this.subProgramProcess == null)
                {
                    SubProgramContainerControl.Logger.InfoFormat("InstanceId={0}; ProcessId={1}. Could not get Process object.", this.instanceId, this.subProgramProcessProxy.ProcessId);
                    this.embeddingOfSubProgramMainWindowFailed = true;
                    return false;
                }
            }
            return true;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Kept up to date for OnPaint whether or not a window is embedded.
            this.clientRectangleF = new RectangleF(0.0f, 0.0f, this.Width, this.Height);
            if (!this.subProgramMainWindowIsEmbedded || this.subProgramMainWindowHandle == IntPtr.Zero)
            {
                return;
            }
            Rectangle clientRectangle = this.ClientRectangle;
            // Keeps the embedded window filling the control; the final true asks MoveWindow to
            // repaint it.
            User.MoveWindow(this.subProgramMainWindowHandle, clientRectangle.Left, clientRectangle.Top, clientRectangle.Width, clientRectangle.Height, true);
        }

        /// <summary>
        /// Empty override, so the base Control layout logic does not run for this control.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // While embedded, the hosted window covers the client area, so no status message is
            // drawn.
            if (this.subProgramMainWindowIsEmbedded)
            {
                return;
            }
            this.DrawMessageContent(e.Graphics, this.Text, this.Font, this.clientRectangleF);
        }

        /// <summary>
        /// Fills rect with the appearance background, then draws non-empty text in the foreground
        /// colour with the appearance's string format. Both brushes are disposed on exit.
        /// </summary>
        public void DrawMessageContent(Graphics g, string text, Font font, RectangleF rect)
        {
            using (SolidBrush backgroundBrush = new SolidBrush(this.appearance.Background))
            {
                using (SolidBrush foregroundBrush = new SolidBrush(this.appearance.Foreground))
                {
                    g.FillRectangle(backgroundBrush, rect);
                    if (!string.IsNullOrEmpty(text))
                    {
                        g.DrawString(text, font, foregroundBrush, rect, this.appearance.Format);
                    }
                }
            }
        }

        protected override void OnPaintBackground(PaintEventArgs eventArgs)
        {
        }

        /// <summary>
        /// Repaints on every Text change, so status messages from SetUpContent and from the
        /// embedding attempts appear at once.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            this.Invalidate();
        }
    }
}
