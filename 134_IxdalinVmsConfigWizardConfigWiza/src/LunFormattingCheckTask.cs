using System;
using System.Collections;
using System.Net;
using Ixdalin.Vms.Client.ConfigClient.Scan.LunFormatting;
using Ixdalin.Vms.Client.ConfigClient.Scan.VrmStorageDiscovery.Interfaces;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;
using log4net;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
{
    /// <summary>
    /// Task for checking if all <see cref="Lun"/> of a given <see cref="Storage"/> are formatted.
    /// </summary>
    public class LunFormattingCheckTask : ExecutableTask
    {
        #region Private Fields

        private readonly ILog logger = LogManager.GetLogger(typeof(LunFormattingCheckTask));
        private readonly MainModel mainModel;
        private readonly ILunFormatter lunFormatter;
        private readonly Hashtable lunFormatStates = new Hashtable();
        private int lunsCounter;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets and sets the <see cref="Storage"/> object for which it is checked if all <see cref="Lun"/> are formatted.
        /// </summary>
        public Storage Storage { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LunFormattingCheckTask"/> class.
        /// </summary>
        /// <param name="mainModel"><see cref="MainModel"/> used to retrieve the selected devices.</param>
        public LunFormattingCheckTask(MainModel mainModel)
        {
            this.mainModel = mainModel;
            this.lunFormatter = LunFormatter.GetInstance();
            // The handlers are attached once per instance to the formatter returned by GetInstance
            // and are never detached, so they keep receiving events for as long as that formatter
            // holds them.
            this.lunFormatter.LunFormattingStateFailed += this.OnReadLunFormattingStateFailed;
            this.lunFormatter.LunFormattingStateReceived += this.OnLunFormattingStateReceived;
        }

        #endregion

        #region Private methods

        private void OnLunFormattingStateReceived(object sender, LunFormattingStateArgs e)
        {
            this.ProcessLunFormattingState(e);
        }

        private void OnReadLunFormattingStateFailed(object sender, LunFormattingFailedArgs e)
        {
            this.ProcessLunFormattingState(e);
        }

        private void ProcessLunFormattingState(LunFormattingArgs e)
        {
            // Only answers whose key is one of the requested LUNs count; an answer for an unknown
            // LUN is not counted and does not trigger the completion check below.
            if (this.lunFormatStates.ContainsKey(e))
            {
                var args = e as LunFormattingStateArgs;
                if (args != null)
                {
                    // A failed read leaves the entry at Unknown, so only a confirmed NotFormatted
                    // state cancels; Unknown does not.
                    this.lunFormatStates[e] = args.LunState;
                }

                this.logger.DebugFormat("StorageIpAddress = '{0}'; TartgetID = '{1}'; LunID = '{2}'; LunState = '{3}'.", e.StorageIpAddress, e.TargetId, e.LunId, this.lunFormatStates[e]);

                // Every answer for a known key is counted, so a duplicate answer for the same LUN
                // also advances the counter and can end the check early.
                this.lunsCounter++;
            }

            // Completion is reached when the number of counted answers equals the number of
            // requested LUNs, e.g. 2 targets with 3 LUNs each need 6 answers.
            if (this.lunFormatStates.ContainsKey(e) && this.lunFormatStates.Count == this.lunsCounter)
            {
                var cancel = false;
                foreach (var lunFormatState in this.lunFormatStates.Values)
                {
                    if ((LunFormatState)lunFormatState == LunFormatState.NotFormatted)
                    {
                        cancel = true;
                        break;
                    }
                }

                // The done flag is true when at least one LUN is not formatted.
                this.RaiseDone(cancel);
            }
        }

        #endregion

        #region Protected Methods
        /// <inheritdoc />
        protected override void RunImpl()
        {
            try
            {
                this.logger.Debug("If luns are formatted check was started.");
                if (this.Storage == null)
                {
                    this.logger.Debug("An storage device must be specified before check can be started.");
                    this.RaiseDone(false);
                    return;
                }

                // State from a previous run is reset before the keys are built, because the
                // answers are matched against these keys.
                this.lunFormatStates.Clear();
                this.lunsCounter = 0;
                foreach (var target in this.Storage.Targets)
                {
                    foreach (var lun in target.Luns)
                    {
                        // The key is built from the storage address, target and LUN, so an
                        // incoming answer finds its entry only when the formatter's answers
                        // compare equal to these keys.
                        this.lunFormatStates.Add(new LunFormattingArgs(IPAddress.Parse(this.Storage.IpAddress), target.Id, lun.Id), LunFormatState.Unknown);
                    }
                }

                // With no LUNs at all no request is sent, so done is raised here; otherwise the
                // task would never finish.
                if (this.lunFormatStates.Count == 0)
                {
                    this.logger.Debug("An storage device must have at least one target with at least one LUN that is formatted.");
                    this.RaiseDone(false);
                    return;
                }

                // Requests are sent only after every key is registered, so no early answer is
                // dropped for lack of a key.
                foreach (var target in this.Storage.Targets)
                {
                    foreach (var lun in target.Luns)
                    {
                        // this check makes only sense for Storage Box devices that are accessed through RCP+
                        this.lunFormatter.ReadLunFormattingStateAsynchronously("rcpp", this.mainModel.VrmDevice.Key.DeviceDescriptor.IpAddress, this.mainModel.VrmDevice.Key.UserName,
                            this.mainModel.VrmDevice.Key.Password, this.Storage.IpAddress, target.Id, lun.Id);
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, including an unparsable storage address, ends the task as not
                // cancelled.
                this.logger.Error(e.Message, e.InnerException);
                this.RaiseDone(false);
            }
        }

        #endregion
    }
}
