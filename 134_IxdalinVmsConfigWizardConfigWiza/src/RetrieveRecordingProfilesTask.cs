/*
 * Fills the main model's recording profile list with one RecordingProfileModel per recording set
 * returned by the configuration context's recording management, then reports the outcome through
 * RaiseDone. An exception during retrieval is logged and reported as failure instead of
 * propagating.
 */
using System;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If;
using log4net;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
{
    public class RetrieveRecordingProfilesTask : ExecutableTask
    {
        private readonly MainModel mainModel;
        private readonly IConfigurationContext configurationContext;
        private readonly ILog logger = LogManager.GetLogger(typeof(RetrieveRecordingProfilesTask));

        public RetrieveRecordingProfilesTask(MainModel mainModel, IConfigurationContext configurationContext)
        {
            this.mainModel = mainModel;
            this.configurationContext = configurationContext;
        }

        protected override void RunImpl()
        {
            try
            {
                // Profiles are appended to whatever the list already holds, and nothing here
                // clears it first.
                foreach (var recordingSet in configurationContext.RecordingManagement.GetAllVcsRecordingSets())
                {
                    mainModel.RecordingProfiles.Add(new RecordingProfileModel(recordingSet));
                }

                // Success is raised only after every set was added; an exception part-way leaves
                // the earlier profiles in the model and raises false.
                RaiseDone(true);
            }
            catch (Exception e)
            {
                logger.Error(e.Message, e.InnerException);
                RaiseDone(false);
            }
        }

        protected override void CancelImpl()
        {
            throw new NotImplementedException();
        }
    }
}
