/*
 * Runs a logbook migration of a DbSchema on a background worker and shows its progress in a
 * dialog, rolling back when the user cancels or when closing the migration fails. Loading the form
 * starts the worker. The worker polls the schema every CheckDelay milliseconds and reports
 * progress on a 0 to 1000 scale, tagged with a MigrationState that the UI handler uses to set the
 * bar and label. When the worker completes, its outcome goes into MigrationResult and the form
 * closes itself; until then closing is refused.
 */
namespace Ixdalin.DB.DBCommon
{
    using Ixdalin.Core;
    using System;
    using System.ComponentModel;
    using System.Threading;
    using System.Windows.Forms;

    public class MigrationProgressForm : Form
    {
        /// <summary>
        /// Milliseconds the worker sleeps between polls of the migration or rollback state.
        /// </summary>
        private const int CheckDelay = 500;
        private readonly DbSchema dbSchema;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label LProgressInfo;
        private System.Windows.Forms.ProgressBar PBMigrationProgressBar;
        private System.Windows.Forms.Button BtCancel;
        private System.ComponentModel.BackgroundWorker MigrationWorker;

        /// <summary>
        /// Gets the migration result.
        /// </summary>
        /// <value>
        /// The migration result.
        /// </value>
        public MigrationResult MigrationResult { get; private set; }

        /// <summary>
        /// Result starts as Error, so a form that closes without a completed run reports failure.
        /// </summary>
        public MigrationProgressForm(DbSchema dbSchema)
        {
            InitializeComponent();

            this.MigrationResult = MigrationResult.Error;
            this.dbSchema = dbSchema;
        }

        /// <summary>
        /// Runs on the worker thread and migrates with polling, then ends the migration, then rolls
        /// back with polling if the user cancelled or ending failed. e.Result starts as Error and
        /// each exit path overwrites it; an exception from any schema call lands in the outer
        /// catch.
        /// </summary>
        private void MigrateDoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = MigrationResult.Error;
            BackgroundWorker worker = sender as BackgroundWorker;

            // User exit
            if (worker.CancellationPending == true)
            {
                // No schema call has run yet, so there is nothing to undo and UserExit is returned
                // without setting e.Cancel.
                e.Result = MigrationResult.UserExit;
                return;
            }

            bool migrationWithRollback = false;

            try
            {
                // Migration
                worker.ReportProgress(0, MigrationState.Migrate);
                this.dbSchema.StartLogbookMigrate();

                // The schema fills both values on each poll, and the state goes straight to the
                // bar, whose Maximum is 1000.
                int migrateState = 0;
                bool finished = false;

                while (true)
                {
                    this.dbSchema.LogbookMigrateState(ref migrateState, ref finished);

                    worker.ReportProgress(migrateState, MigrationState.Migrate);

                    if (finished)
                    {
                        break;
                    }

                    if (worker.CancellationPending == true)
                    {
                        // While set, the completed handler reports UserExit whatever e.Result
                        // holds, because it checks Cancelled first.
                        e.Cancel = true;                        
                        this.dbSchema.CancelLogbookMigrate();
                        migrationWithRollback = true;
                        break;
                    }

                    Thread.Sleep(CheckDelay);
                }

                // Close migration
                try
                {
                    // Runs after both a normal finish and a cancellation; a failure here switches
                    // to rollback instead of reporting an error.
                    this.dbSchema.EndLogbookMigrate();
                }
                catch
                {
                    // Will perform rollback.
                    migrationWithRollback = true;
                }

                // Rollback
                if (migrationWithRollback)
                {                    
                    // Rollback progress moves the bar backwards from full: a rollback state of 250
                    // shows as 750.
                    worker.ReportProgress(1000, MigrationState.Rollback);
                    this.dbSchema.StartLogbookRollback();

                    migrateState = 0;
                    finished = false;
                    while (true)
                    {
                        // This loop has no cancellation check; once started it runs until the
                        // schema reports finished.
                        this.dbSchema.LogbookRollbackState(ref migrateState, ref finished);
                        
                        worker.ReportProgress(1000 - migrateState, MigrationState.Rollback);

                        if (finished)
                        {
                            break;
                        }
                        
                        Thread.Sleep(CheckDelay);
                    }

                    // Close rollback
                    try
                    {
                        this.dbSchema.EndLogbookRollback();
                    }
                    catch
                    {
                        // Clearing Cancel makes the completion handler report Error even when the
                        // rollback followed a user cancel.
                        e.Cancel = false;
                        e.Result = MigrationResult.Error;
                        return;
                    }

                    // Reported as Rollback only when Cancel is unset, that is after a failed
                    // EndLogbookMigrate; after a user cancel the completion handler reports
                    // UserExit instead.
                    e.Result = MigrationResult.Rollback;
                    return;
                }

                e.Result = MigrationResult.Success;
            }
            catch (Exception)
            {
                // Any failure, including one in a cancelled run, ends as Error because Cancel is
                // cleared here.
                e.Cancel = false;
                e.Result = MigrationResult.Error;
            }

        }

        private void MigrateProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Runs on the UI thread; a report above 1000 is cut to 1000, the bar's Maximum.
            int progress = e.ProgressPercentage > 1000 ? 1000 : e.ProgressPercentage;

            this.PBMigrationProgressBar.Value = progress;

            // Reports without a MigrationState tag only move the bar.
            if (e.UserState is MigrationState)
            {
                switch ((MigrationState)e.UserState)
                {
                    case MigrationState.Migrate:
                        {
                            this.LProgressInfo.Text = Properties.Resources.MigrationProgressInfo;
                            break;
                        }
                    case MigrationState.Rollback:
                        {
                            this.LProgressInfo.Text = Properties.Resources.MigrationRollbackProgressInfo;
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Order matters: Cancelled is checked before Error and Result, and reading e.Result when
        /// the run was cancelled or failed raises an exception.
        /// </summary>
        private void MigrateWorkerComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
                this.MigrationResult = MigrationResult.UserExit;
            }
            else if (e.Error != null)
            {
                this.MigrationResult = MigrationResult.Error;
            }
            else
            {
                this.MigrationResult = (MigrationResult)e.Result;
            }

            this.Close();
        }

        /// <summary>
        /// Asks for confirmation with the second button as default. On OK the button is disabled so
        /// cancellation is requested once, and the worker acts on it at its next poll.
        /// </summary>
        private void BtCancelClick(object sender, EventArgs e)
        {
            DialogResult dr = MessageBox.Show(this, 
                                              Properties.Resources.MigrationCancelWarning, 
                                              Properties.Resources.Warning,
                MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, 
                MessageBoxDefaultButton.Button2);

            if (dr == System.Windows.Forms.DialogResult.OK)
            {
                this.BtCancel.Enabled = false;
                this.MigrationWorker.CancelAsync();
            }
        }

        /// <summary>
        /// The migration begins as soon as the form loads.
        /// </summary>
        private void MigrationProgressFormLoad(object sender, EventArgs e)
        {
            this.MigrationWorker.RunWorkerAsync(this.dbSchema);
        }

        /// <summary>
        /// Refuses every close while the worker runs, so the dialog stays up until
        /// MigrateWorkerComplete closes it.
        /// </summary>
        private void MigrationProgressFormFormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.MigrationWorker.IsBusy && e.Cancel == false)
            {
                e.Cancel = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MigrationProgressForm));
            this.LProgressInfo = new System.Windows.Forms.Label();
            this.PBMigrationProgressBar = new System.Windows.Forms.ProgressBar();
            this.BtCancel = new System.Windows.Forms.Button();
            this.MigrationWorker = new System.ComponentModel.BackgroundWorker();
            this.SuspendLayout();
            // 
            // LProgressInfo
            // 
            resources.ApplyResources(this.LProgressInfo, "LProgressInfo");
            this.LProgressInfo.Name = "LProgressInfo";
            // 
            // PBMigrationProgressBar
            // 
            resources.ApplyResources(this.PBMigrationProgressBar, "PBMigrationProgressBar");
            this.PBMigrationProgressBar.Maximum = 1000;
            this.PBMigrationProgressBar.Name = "PBMigrationProgressBar";
            // 
            // BtCancel
            // 
            resources.ApplyResources(this.BtCancel, "BtCancel");
            this.BtCancel.Name = "BtCancel";
            this.BtCancel.UseVisualStyleBackColor = true;
            this.BtCancel.Click += new System.EventHandler(this.BtCancelClick);
            // 
            // MigrationWorker
            // 
            this.MigrationWorker.WorkerReportsProgress = true;
            this.MigrationWorker.WorkerSupportsCancellation = true;
            this.MigrationWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.MigrateDoWork);
            this.MigrationWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.MigrateProgressChanged);
            this.MigrationWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.MigrateWorkerComplete);
            // 
            // MigrationProgressForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.BtCancel);
            this.Controls.Add(this.PBMigrationProgressBar);
            this.Controls.Add(this.LProgressInfo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "MigrationProgressForm";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MigrationProgressFormFormClosing);
            this.Load += new System.EventHandler(this.MigrationProgressFormLoad);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Tags each progress report so the label shows either migration or rollback text.
        /// </summary>
        private enum MigrationState
        {
            Migrate = 0,
            Rollback
        }
    }
}
