/*
 * Creates a decoder entry in the configuration for each non-conflicting device whose processing
 * type counts as a decoder, and passes on that device's credentials. It reports the outcome
 * through RaiseDone. HasPendingChanges uses the same decoder filter over the same list, so it is
 * true exactly when RunImpl has at least one decoder to create.
 */
using System;
using System.Linq;
using System.Net;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.DeviceData;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices.Decoder;
using log4net;
using IDevice=Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces.IDevice;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
{
    public class PrepareDecoderDevicesTask : ExecutableTask, IConfigurationChanger
    {

        #region Fields

        private readonly MainModel mainModel;
        private readonly IConfigurationContext configurationContext;

        private readonly ILog logger = LogManager.GetLogger(typeof(PrepareDecoderDevicesTask));

        #endregion Fields

        #region Ctors

        public PrepareDecoderDevicesTask(MainModel mainModel, IConfigurationContext configurationContext)
        {
            this.mainModel = mainModel;
            this.configurationContext = configurationContext;
        }

        #endregion Ctors

        #region Private methods

        /// <summary>
        /// Device management builds the decoder from the device's descriptor and capabilities. When
        /// it returns null, the device is skipped without error and no credentials are set.
        /// </summary>
        private void CreateDecoder(DeviceModel deviceModel)
        {
            var decoder = configurationContext.DeviceManagement.CreateDecoder(deviceModel.Device.DeviceDescriptor, deviceModel.Device.Capabilities);
            if (decoder != null)
            {
                decoder.SetNetworkCredential(new NetworkCredential(deviceModel.Device.UserName,
                                                              deviceModel.Device.Password));

                // Only decoders that also implement IUserPasswordDevice receive the separate user
                // password. Every created decoder gets the network credential built from the
                // device's user name and password.
                var userPasswordDevice = decoder as IUserPasswordDevice;
                if(userPasswordDevice != null)
                {
                    userPasswordDevice.UserPassword = deviceModel.UserPassword;
                }
            }
        }

        #endregion Private methods

        #region Protected methods

        protected override void RunImpl()
        {
            try
            {
                logger.Debug("Decoder devices preparing was started.");
                // An exception from any device leaves the loop, so the devices after it are not
                // processed, and the catch reports false.
                foreach (var deviceModel in mainModel.NoneConflictDevices)
                {
                    if (DeviceValidationHelper.IsDecoder(deviceModel.Device.DeviceDescriptor.ProcessingType))
                    {
                        CreateDecoder(deviceModel);
                    }
                }
                RaiseDone(true);
            }
            catch (Exception ex)
            {
                // Only the message and the inner exception are passed to the logger, not the
                // caught exception object itself.
                logger.Error(ex.Message, ex.InnerException);
                RaiseDone(false);
            }
        }

        #endregion Protected methods

        #region IConfigurationChanger

        public bool HasPendingChanges
        {
            get { return mainModel.NoneConflictDevices.Any(a => DeviceValidationHelper.IsDecoder(a.Device.DeviceDescriptor.ProcessingType)); }
        }

        #endregion
    }

}
