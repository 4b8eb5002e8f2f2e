/*
 * Shows a modal dialog whose progress bar loops once per second and closes itself after
 * MaxTimerCounter ticks. Start resets the counter, starts the timer and blocks in ShowDialog.
 * OnTick steps or wraps the bar, then stops the timer and closes the form at the limit. Stop and
 * the interface Close let callers end it earlier. A separate set of network addresses records
 * registered items.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using log4net;

namespace Ixdalin.Vms.Config
{
    /// <summary>
    /// Special progress bar that is only shown for 30 seconds.
    /// </summary>
    internal class ScanProgressBar : Form, IScanProgressBar
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ScanProgressBar));
        /// <summary>
        /// With the timer's 1000 ms interval, 30 ticks give about 30 seconds before the dialog
        /// closes itself.
        /// </summary>
        private const int DefaultMaxTimerCounter = 30;
        private Infragistics.Win.UltraWinProgressBar.UltraProgressBar scanProgress;
        private Timer timer1;
        private int timerCounter;
        private IContainer components;
        private string station = string.Empty;
        /// <summary>
        /// The HashSet ignores duplicate registrations, so one UnregisterItem call removes an
        /// address however often it was added.
        /// </summary>
        private readonly HashSet<string> storages = new HashSet<string>();

        public int MaxTimerCounter { get; set; } = DefaultMaxTimerCounter;
        
        public ScanProgressBar()
        {
            InitializeComponent();
        }

        public void RegisterItem(string networkAddress)
        {
            this.storages.Add(networkAddress);
        }

        public void UnregisterItem(string networkAddress)
        {
            this.storages.Remove(networkAddress);
        }

        public bool HasItems => this.storages.Count > 0;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        public string Station
        {
            get { return this.station; }
            set
            {
                this.station = value;
                // Each assignment appends to the current caption, so setting a second station
                // keeps the first one's suffix too.
                Text = Text + @"  " + this.station;
            }
        }

        /// <summary>
        /// Start progressbar
        /// </summary>
        public void Start()
        {
            // Resetting lets a reused dialog run the full limit again.
            this.timerCounter = 0;

            timer1.Start();

            // ShowDialog blocks until the form closes, so Start returns only after the limit is
            // hit or Close is called.
            ShowDialog();
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScanProgressBar));
            this.scanProgress = new Infragistics.Win.UltraWinProgressBar.UltraProgressBar();
            this.timer1 = new Timer(this.components);
            this.SuspendLayout();
            // 
            // scanProgress
            // 
            resources.ApplyResources(this.scanProgress, "scanProgress");
            this.scanProgress.Name = "scanProgress";
            this.scanProgress.Step = 20;
            this.scanProgress.TextVisible = false;
            // 
            // timer1
            // 
            this.timer1.Interval = 1000;
            this.timer1.Tick += new EventHandler(this.OnTick);
            // 
            // ScanProgressBar
            // 
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.scanProgress);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ScanProgressBar";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }
        #endregion

        #region private

        private void OnTick(object sender, EventArgs e)
        {
            this.timerCounter++;
            // With MaxTimerCounter 30, ticks 1 to 29 animate the bar and tick 30 closes the form.
            if(this.timerCounter < MaxTimerCounter)
            {
                // Wrapping to zero makes the bar loop instead of staying full.
                if (scanProgress.Value == scanProgress.Maximum)
                {
                    scanProgress.Value = 0;
                }
                else
                {
                    scanProgress.PerformStep();
                }
            }
            else
            {
                Logger.Warn(string.Format("MaxCount {0} reached: closing now.", MaxTimerCounter));
                // The timer is stopped before Close so no further tick runs on the closing form.
                Stop();
                Close();
            }
        }

        public void Stop()
        {
            this.timer1.Stop();
        }    
              
        #endregion

        void IScanProgressBar.Close()
        {
            Close();
        }
    }
}
