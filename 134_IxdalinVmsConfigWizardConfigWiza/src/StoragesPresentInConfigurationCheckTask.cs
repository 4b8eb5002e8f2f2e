/*
 * Reports true when any configured VRM has at least one storage in its default pool, and false
 * otherwise. It also reports false when there are no VRMs or when reading the configuration
 * throws. A false result therefore does not distinguish an empty configuration from a failed
 * check.
 */
namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
{
    using System;
    using System.Collections.Generic;

    using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If;
    using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.Vrm;

    using log4net;

    /// <summary>
    ///     Performs check if storages are present in configuration.
    /// </summary>
    public class StoragesPresentInConfigurationCheckTask : ExecutableTask
    {
        #region Fields

        private readonly IConfigurationContext configurationContext;
        private readonly ILog logger = LogManager.GetLogger(typeof(StoragesPresentInConfigurationCheckTask));

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="StoragesPresentInConfigurationCheckTask"/> class.
        /// </summary>
        /// <param name="configurationContext">The configuration context.</param>
        public StoragesPresentInConfigurationCheckTask(IConfigurationContext configurationContext)
        {
            // The context is not checked for null; a null value only fails inside RunImpl, where
            // the catch turns it into a false result.
            this.configurationContext = configurationContext;
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Internal implementation of StoragesPresentInConfigurationCheckTask.
        /// </summary>
        protected override void RunImpl()
        {
            try
            {
                this.logger.Debug("Storages are present in configuration check is started.");

                IEnumerable<IVrm> allVrms = this.configurationContext.DeviceManagement.GetAllVrm<IVrm>();

                bool storagesPresent = false;

                foreach (IVrm vrm in allVrms)
                {
                    // The default pool's storages are copied into a list to obtain Count.
                    List<IVrmStorage> vrmStorages = new List<IVrmStorage>(TasksHelper.GetDefaultPool(vrm).VrmStorages);

                    if (vrmStorages.Count > 0)
                    {
                        storagesPresent = true;

                        // The first VRM with storages settles the answer, so the remaining VRMs
                        // are not examined.
                        break;
                    }
                }

                this.RaiseDone(storagesPresent);
            }
            catch (Exception x)
            {
                this.logger.Error(x.Message, x.InnerException);

                this.RaiseDone(false);
            }
        }

        #endregion
    }
}
