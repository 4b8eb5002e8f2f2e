/*
 * Hooks this module into the host application. The host calls the static Entry method, which hands
 * every message to a single shared instance. Loading subscribes to the GUI host's start and stop
 * events. On start, it enables the VCS config manager and runs two device-data validations whose
 * problems are only logged. On stop, it disposes the manager's control.
 */
namespace Ixdalin.Vms.Config.VcsConfigHelper
{
    using System;
    using Ixdalin.Cctv.VideoApi.Device;
    using Ixdalin.HostApplication.ApiHost;
    using Ixdalin.HostApplication.GuiHost;
    using Ixdalin.IoCServiceProvider;
    using Ixdalin.RuntimeExtension;
    using Ixdalin.RuntimeExtension.Attributes;
    using Ixdalin.Vms.Config.VcsConfigHelper.Validation;
    using log4net;

    /// <summary>
    ///     Implementation of <see cref="EntryPoint" />.
    /// </summary>
    internal class VcsConfigHelperEntryPoint : EntryPoint
    {
        #region Fields

        /// <summary>
        /// Single instance created at type load; the private constructor keeps Entry the only way
        /// in, so all messages share this object's state.
        /// </summary>
        private static readonly VcsConfigHelperEntryPoint instance = new VcsConfigHelperEntryPoint();

        private static readonly ILog logger = LogManager.GetLogger(typeof(VcsConfigHelperEntryPoint));

        #endregion

        #region Constructors

        private VcsConfigHelperEntryPoint()
        {
        }

        #endregion

        #region Public methods

        /// <summary>
        ///     Provide to ReCo the entry point of this Reg Ex.
        /// </summary>
        /// <param name="msg">Message type.</param>
        /// <param name="data">Specific data accodingly the message type.</param>
        /// <returns>True = the command or event was consumed by this Reg Ex; False = the command or event was ignored.</returns>
        [RxEntryPoint]
        public static bool Entry(Message msg, object data)
        {
            return instance.ProcessEntryPoint(msg, data);
        }

        #endregion

        protected override bool OnLoad(object data)
        {
            GuiHost.Application.Starting += Starting;
            GuiHost.Application.Stopping += Application_Stopping;
            return true;
        }

        private static void Starting(object sender, EventArgs e)
        {
            VcsConfigManager.Enable = true;
            // The property is read only for its side effect; the value is discarded, so the
            // control is touched during startup, right after Enable is set.
            _ = VcsConfigManager.ConfigManagerControl;

            // Both validators are fetched by string key, and an unsuccessful result is only logged
            // as a warning, so startup goes on either way.
            var testIscsiDeviceTypeValidator = ServiceProvider.GetObject<IIscsiDeviceTypeValidator>("IIscsiDeviceTypeValidator");
            var result = testIscsiDeviceTypeValidator.ValidateIscsiDeviceTypes();
            if (result != IscsiDeviceTypeValidationResult.SUCCESS)
            {
                logger.Warn(result.ValidationResultMessage);
            }

            IDeviceTypeDataValidator deviceDataTypeValidator = ServiceProvider.GetObject<IDeviceTypeDataValidator>("DeviceTypeDataValidator");
            var message = deviceDataTypeValidator.ValidateDeviceData();
            if (message != null)
            {
                logger.Warn(message);
            }


        }

        protected override bool OnUnload(object data)
        {
            return true;
        }

        static void Application_Stopping(object sender, ApplicationStopEventArgs e)
        {
            // The null check skips disposal if the control was never obtained; a
            // NullReferenceException thrown inside Dispose is caught and its stack trace logged,
            // so it does not propagate out of the stopping handler.
            if (VcsConfigManager.ConfigManagerControl != null)
            {
                try
                {
                    VcsConfigManager.ConfigManagerControl.Dispose(false);
                }
                catch (NullReferenceException nre)
                {
                    logger.ErrorFormat("NullReferenceException stacktrace:\n{0}", nre.StackTrace);
                }
            }
        }

    }
}
