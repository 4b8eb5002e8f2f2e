/*
 * Runs a sensitive area dialog over a parent view and saves the edited area configuration to the
 * camera when it changed. Initialization starts a source controller over the given source content.
 * Its success starts a configuration controller over the given configuration content, whose
 * success enables the dialog's actions. An update request compares the edited configuration with
 * the original and either closes the dialog or sends it through the configuration setter, whose
 * events are subscribed only for that save. The stored executionResult becomes the command result
 * unless Show returns false, which gives Canceled.
 */
using System;
using System.Collections;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.VideoApi.Utility;
using Ixdalin.HostApplication.Api.Commands;
using Ixdalin.Infrastructure.ArgumentGuard;
using Ixdalin.Vms.Client.OpClient.RefImage.Content;
using Ixdalin.Vms.Client.OpClient.RefImage.Shared;
using Ixdalin.Vms.Client.OpClient.RefImage.View;
using Ixdalin.Vms.Client.OpClient.RefImage.View.Imp;

namespace Ixdalin.Vms.Client.OpClient.RefImage.Command
{
    internal class SensitiveAreaCommand : IContextCommand, IControllerListener
    {
        private readonly ISensitiveAreaViewFactory viewFactory;
        private readonly IBasicView parentView;
        private readonly IVideoDataControllerFactory dataControllerFactory;
        private readonly IViewBuildingBlocksFactory buildingBlocksFactory;
        private readonly IDeviceDataSetter configurationSetter;
        /// <summary>
        /// Decides whether the edited configuration differs from configContent, and only a non-zero
        /// result leads to a save.
        /// </summary>
        private readonly IComparer contentComparer;
        private readonly Object sourceContent;
        private readonly Object configContent;

        private ICamera commandContext;
        private IVideoDataController sourceController;
        private IVideoDataController configController;
        private bool configurationSetterEventsSubscribed;
        /// <summary>
        /// Starts as Undefined and is set only by the save callbacks, so closing without changes
        /// leaves it Undefined.
        /// </summary>
        private CommandExecutionResult executionResult;

        public SensitiveAreaCommand(
            ISensitiveAreaViewFactory viewFactory,
            IBasicView parentView,
            IVideoDataControllerFactory dataControllerFactory,
            IViewBuildingBlocksFactory buildingBlocksFactory,
            IDeviceDataSetter configurationSetter,
            IComparer contentComparer,
            object sourceContent,
            object configContent)
        {
            this.viewFactory = viewFactory;
            this.parentView = parentView;
            this.dataControllerFactory = dataControllerFactory;
            this.buildingBlocksFactory = buildingBlocksFactory;
            this.configurationSetter = configurationSetter;
            this.contentComparer = contentComparer;
            this.sourceContent = sourceContent;
            this.configContent = configContent;
            executionResult = CommandExecutionResult.Undefined;
        }

        #region IContextCommand Implementation

        IContextCommandResult IContextCommand.Execute(
            object context)
        {
            commandContext = (ICamera)context;

            var view = viewFactory.DoMake(parentView, commandContext);

            view.ViewInitialized += ViewInitialized;
            view.ViewDeinitializating += ViewDeinitializing;

            view.UpdateRequested += SaveConfigurationRequired;
            // The actions stay disabled until both controllers have loaded.
            view.ActionsEnabled = false;

            bool result = view.Show();

            // The view is disposed as soon as Show returns, and nothing happens if it is not
            // IDisposable.
            using (view as IDisposable)
            {}

            // A save that succeeded and closed the view, with Show returning true, yields Success;
            // Show returning false yields Canceled even after a successful save.
            return new CommandResult(result ? executionResult : CommandExecutionResult.Canceled);
        }

        private void ViewInitialized(
            object sender,
            EventArgs e)
        {
            ArgumentGuard.VerifyNullAndType(sender, "sender", typeof(ISensitiveAreaView));
            var view = (ISensitiveAreaView)sender;

            view.ViewInitialized -= ViewInitialized;
            view.ActivateFeedback(Resources.AccessVideoDataFromEncoderMessage);

            // The source accessor is built from the camera and the source content given to this
            // command.
            sourceController = dataControllerFactory
                .DoMakeSourceController(commandContext, buildingBlocksFactory.DoMakeSourceAccessor(commandContext, sourceContent),
                                        view, view.SourceContentPresenter, this);
            sourceController.AsyncHandleContent();
        }

        private static void ViewDeinitializing(
            object sender,
            EventArgs e)
        {
            var view = sender as ISensitiveAreaView;
            ArgumentGuard.VerifyNullAndType(sender, "sender", typeof(ISensitiveAreaView));

            view.ViewDeinitializating -= ViewDeinitializing;
        }

        string IContextCommand.Name
        {
            // This is a fixed, non-localized name.
            get { return "(internal) Select Area"; }
        }

        #endregion

        #region IControllerListener Implementation

        void IControllerListener.ControllerComplete(
            IVideoDataController sender,
            IBasicView operatedView)
        {
            // A failed load returns at once and leaves the feedback and the disabled actions as
            // they are.
            if (!sender.IsContentSuccessfullyHandled)
                return;

            ArgumentGuard.VerifyNullAndType(operatedView, "operatedView", typeof(ISensitiveAreaView));
            var viewToBeOperated = (ISensitiveAreaView)operatedView;

            if (sender == sourceController)
            {
                viewToBeOperated.ActivateFeedback(Resources.AccessConfigurationDataMessage);
                // Configuration is loaded only after the source succeeded, through a tunneling
                // accessor over the configuration content given to the command.
                configController = dataControllerFactory
                    .DoMakeConfigController(commandContext, buildingBlocksFactory.DoMakeTunnelingConfigAccessor(configContent),
                        viewToBeOperated, viewToBeOperated.ConfigContentPresenter, this);
                configController.AsyncHandleContent();
            }
            else if (sender == configController)
            {
                viewToBeOperated.ActionsEnabled = true;
                viewToBeOperated.DeactivateFeedback();
            }
        }

        #endregion

        #region Implementation

        private void SaveConfigurationRequired(
            object sender,
            EventArgs e)
        {
            ArgumentGuard.VerifyNullAndType(sender, "sender", typeof(ISensitiveAreaView));
            var view = (ISensitiveAreaView)sender;
            
            // The actions are disabled while the save runs and are re-enabled only on failure.
            view.ActionsEnabled = false;

            var modifiedConfigContent = view.ConfigContentPresenter.GetContent();
            // With ContentComparer, an edited array of a different length gives -1 or 1 and is
            // saved, while an identical array gives 0 and the dialog just closes.
            if (contentComparer.Compare(modifiedConfigContent, configContent) != 0)
            {
                SubscribeConfigSetterEvents();
                view.ActivateFeedback(Resources.SavingSelectedAreaConfigurationStatusText);
                // The view travels as client data and is read back from the setter's event args.
                configurationSetter.SetDataAsynchronously(
                    CameraConnectingData.DoMake(commandContext), modifiedConfigContent, view);
            }
            else
            {
                view.Close(String.Empty);
            }   
        }

        /// <summary>
        /// A success records the result and closes the dialog without a message.
        /// </summary>
        private void SetConfigurationSucceeded(
            object sender,
            AsyncOpEventArgs e)
        {
            UnsubscribeConfigSetterEvents();

            var view = (ISensitiveAreaView)e.ClientData;
            view.DeactivateFeedback();
            executionResult = CommandExecutionResult.Success;
            view.Close(String.Empty);
        }

        /// <summary>
        /// A failure keeps the dialog open with a warning and re-enabled actions so the user can
        /// save again, and a later success overwrites Failed.
        /// </summary>
        private void SetConfigurationFailed(
            object sender,
            ErrorEventArgs e)
        {
            UnsubscribeConfigSetterEvents();

            var view = (ISensitiveAreaView)e.ClientData;
            view.DeactivateFeedback();
            view.ActionsEnabled = true;
            executionResult = CommandExecutionResult.Failed;
            view.DisplayWarning(Resources.SavingSelectedAreaConfigurationFailedMessage);
        }

        /// <summary>
        /// The setter is shared by every command the factory creates, so handlers are attached only
        /// for the duration of one save, and the flag keeps them from being added twice.
        /// </summary>
        private void SubscribeConfigSetterEvents()
        {
            if (!configurationSetterEventsSubscribed)
            {
                configurationSetter.SetDataFailed += SetConfigurationFailed;
                configurationSetter.SetDataSucceeded += SetConfigurationSucceeded;
                configurationSetterEventsSubscribed = true;
            }
        }

        private void UnsubscribeConfigSetterEvents()
        {
            if (configurationSetterEventsSubscribed)
            {
                configurationSetter.SetDataFailed -= SetConfigurationFailed;
                configurationSetter.SetDataSucceeded -= SetConfigurationSucceeded;
                configurationSetterEventsSubscribed = false;
            }
        }

        #endregion
    }
}
