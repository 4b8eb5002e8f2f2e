/*
 * Adds the MVS device staged in the main model to the configuration, then clears the staged entry
 * so it is added once. With nothing staged it only logs. Both outcomes report success, and only an
 * exception reports failure. HasPendingChanges follows the same staged entry, so it turns false
 * after a successful add.
 */
using log4net;
using System;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
    {
    public class PrepareLocalMobileVideoServiceTask : ExecutableTask, IConfigurationChanger
        {
        private readonly ILog logger = LogManager.GetLogger(typeof(PrepareLocalMobileVideoServiceTask));

        private readonly MainModel mainModel;
        private readonly IConfigurationContext configurationContext;

        public PrepareLocalMobileVideoServiceTask(MainModel mainModel, IConfigurationContext configurationContext)
            {
            this.mainModel = mainModel;
            this.configurationContext = configurationContext;
            }

        protected override void RunImpl()
            {
            try
                {
                if (mainModel.MvsDevice != null)
                    {
                    // If CreateMobileVideoService throws, the staged device stays set, so
                    // HasPendingChanges remains true.
                    configurationContext.DeviceManagement.CreateMobileVideoService(mainModel.MvsDevice.DeviceDescriptor.Url, mainModel.MvsDevice.UserName, mainModel.MvsDevice.Password, mainModel.MvsDevice.DisplayName);
                    mainModel.MvsDevice = null;
                    }
                else
                    {
                    logger.Info($"Local MVS should not be added to the configuration.");
                    }

                RaiseDone(true);
                }
            catch (Exception ex)
                {
                logger.Error(ex.Message, ex.InnerException);
                RaiseDone(false);
                }
            }

        protected override void CancelImpl()
            {
            throw new NotSupportedException();
            }

        /// <summary>
        /// True while a device staged by PrepareLocalMobileVideoServiceDeviceTask has not yet been
        /// written.
        /// </summary>
        public bool HasPendingChanges => mainModel.MvsDevice != null;
        }
    }
