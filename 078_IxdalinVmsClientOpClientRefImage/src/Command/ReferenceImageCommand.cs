/*
 * Runs the reference image dialog for a camera and coordinates the asynchronous loads that fill
 * it. Execute builds the main view and shows it. Once the view initializes, the device's reference
 * image state is verified, and only an enabled state goes on to start the source and target
 * controllers. A target success starts the configuration controller. The view's actions are
 * enabled, and an update controller created, once both source and configuration have succeeded,
 * whichever finishes last. Area selection runs a nested sensitive area command, and a logbook
 * entry for the camera is written whenever it returns.
 */
using System;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.VideoApi.Utility;
using Ixdalin.HostApplication.Api.Commands;
using Ixdalin.Infrastructure.ArgumentGuard;
using Ixdalin.Vms.Client.OpClient.RefImage.Content;
using Ixdalin.Vms.Client.OpClient.RefImage.Shared;
using Ixdalin.Vms.Client.OpClient.RefImage.View;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.LogbookWriter;

namespace Ixdalin.Vms.Client.OpClient.RefImage.Command
{
    internal class ReferenceImageCommand : MenuCommand<ICamera>,
        IControllerListener, ICameraActionCallupMessagingService
    {
        private readonly IDisplayNameProviderService displayNameProvider;
        private readonly IViewBuildingBlocksFactory buildingBlocksFactory;
        private readonly IReferenceImageViewFactory viewFactory;
        private readonly IAreaSelectionPropertyProvider areaSelectionPropertyProvider;
        private readonly IReferenceImageStateVerifier imageStateVerifier;
        private readonly IDeviceDataSetter imageSetter;
        private readonly IVideoDataControllerFactory dataControllerFactory;

        /// <summary>
        /// Guards the verifier subscriptions so handlers are added at most once and removed only if
        /// they were added.
        /// </summary>
        private bool imageStateEventsSubscribed;
        private System.Threading.SynchronizationContext syncContext;

        /// <summary>
        /// Controllers of the current run, compared by reference in ControllerComplete to tell
        /// which load finished, and cleared at each Execute.
        /// </summary>
        private IVideoDataController sourceController;
        private IVideoDataController targetController;
        private IVideoDataController configController;
        private IVideoDataController updateController;

        private readonly ISensitiveAreaCommandFactory sensitiveAreaCommandFactory;

        private readonly ILogbookWriter logbookWriter;

        /// <summary>
        /// Hides any inherited Name and supplies the localized display name that is also passed to
        /// the base constructor.
        /// </summary>
        internal static new string Name
        {
            get { return Resources.ReferenceImageCommandName; }
        }

        public ReferenceImageCommand(
            ICamera context,
            IDisplayNameProviderService displayNameProvider,
            IViewBuildingBlocksFactory buildingBlocksFactory,
            IReferenceImageViewFactory viewFactory,
            IAreaSelectionPropertyProvider areaSelectionPropertyProvider,
            IReferenceImageStateVerifier imageStateVerifier,
            IDeviceDataSetter imageSetter,
            IVideoDataControllerFactory dataControllerFactory,
            ISensitiveAreaCommandFactory sensitiveAreaCommandFactory,
            ILogbookWriter logbookWriter)
            : base(context, Name)
        {
            this.displayNameProvider = displayNameProvider;
            this.buildingBlocksFactory = buildingBlocksFactory;
            this.viewFactory = viewFactory;
            this.areaSelectionPropertyProvider = areaSelectionPropertyProvider;
            this.imageStateVerifier = imageStateVerifier;
            this.imageSetter = imageSetter;
            this.dataControllerFactory = dataControllerFactory;
            this.sensitiveAreaCommandFactory = sensitiveAreaCommandFactory;
            this.logbookWriter = logbookWriter;
        }

        protected override void Execute(ICamera context)
        {
            ResetControllers();
            // Reset so that a new run subscribes to the verifier again.
            imageStateEventsSubscribed = false;
            // The context of the executing (UI) thread is captured so that verifier results are
            // marshalled back to it; a plain context is used only when none is installed.
            syncContext = System.Threading.SynchronizationContext.Current
                          ?? new System.Threading.SynchronizationContext();

            var view = CreateView(context);

            view.ViewInitialized += MainViewInitialized;
            view.ViewDeinitializating += MainViewDeinitialized;

            view.Show();
            // The view is disposed right after Show returns; the using block does nothing when the
            // view is not IDisposable.
            using (view as IDisposable) { }
        }

        private void ResetControllers()
        {
            sourceController = null;
            targetController = null;
            configController = null;
            updateController = null;
        }

        /// <summary>
        /// Drives the dialog from controller completions, and any failed load only stops the busy
        /// feedback. Example order: source succeeds first while configController is still null, so
        /// nothing is enabled; target succeeds and starts configuration; configuration succeeds,
        /// sees source already done, and enables the actions.
        /// </summary>
        void IControllerListener.ControllerComplete(
            IVideoDataController sender,
            IBasicView operatedView)
        {
            // Every controller here is created with the main view, so the operated view must be an
            // IMainView.
            ArgumentGuard.VerifyNullAndType(operatedView, "operatedView", typeof(IMainView));
            var viewToBeOperated = (IMainView)operatedView;

            if (!sender.IsContentSuccessfullyHandled)
            {
                viewToBeOperated.DeactivateFeedback();
                return;
            }

            if (sender == sourceController)
            {
                if (configController != null && configController.IsContentSuccessfullyHandled)
                {
                    ActivateViewActions(viewToBeOperated);
                }
            }
            else if (sender == targetController)
            {
                viewToBeOperated.DeactivateFeedback();
                // The first target load starts the configuration load. Later target loads,
                // triggered by the update controller, refresh the existing configuration content
                // and re-enable the actions instead.
                if (configController == null)
                {
                    RequestTargetConfiguration(operatedView);
                }
                else
                {
                    ((IContentUpdatable)configController).Update();
                    operatedView.ActionsEnabled = true;
                }
            }
            else if (sender == configController)
            {
                viewToBeOperated.DeactivateFeedback();
                if (sourceController.IsContentSuccessfullyHandled)
                {
                    ActivateViewActions(viewToBeOperated);
                }
            }
            else if (sender == updateController)
            {
                // A finished update reloads the target image, which comes back through the target
                // branch above.
                targetController.AsyncHandleContent();
            }
        }

        /// <summary>
        /// Each call creates a fresh update controller and passes this command both as its listener
        /// and as its messaging service.
        /// </summary>
        private void ActivateViewActions(IMainView operatedView)
        {
            operatedView.ActionsEnabled = true;
            updateController = dataControllerFactory
                .DoMakeUpdateController(Context, imageSetter, operatedView, this, this);
        }

        /// <summary>
        /// The source, target and configuration presenters are built from accessor types chosen by
        /// the factory. Only the configuration presenter is read-only, and area selection
        /// availability comes from the property provider.
        /// </summary>
        private IMainView CreateView(ICamera camera)
        {
            return viewFactory.DoMake(
                displayNameProvider.GetDisplayName(camera),
                buildingBlocksFactory.DoMakeCorespondingContentPresenter(
                    buildingBlocksFactory.GetSourceAccessorType(camera),
                    ContentPresenterMode.None),
                buildingBlocksFactory.DoMakeCorespondingContentPresenter(
                    buildingBlocksFactory.GetTargetAccessorType(),
                    ContentPresenterMode.None),
                buildingBlocksFactory.DoMakeCorespondingContentPresenter(
                    buildingBlocksFactory.GetConfigAccessorType(),
                    ContentPresenterMode.ReadOnly), areaSelectionPropertyProvider.IsEnabled);
        }

        private void MainViewInitialized(
            object sender,
            EventArgs e)
        {
            var view = (IMainView)sender;

            // The initialized handler is removed so it runs once per view. The verifier events are
            // subscribed before verification starts, so a result raised at any point reaches this
            // command.
            view.ActivateFeedback(Resources.VerifySettingsOnEcoder);
            view.ViewInitialized -= MainViewInitialized;
            view.AreaSelectionRequested += AreaSelectionRequested;

            SubscribeImageStateVerifierEvents();
            // The view is passed as client data and comes back in the verifier's event args, where
            // it is cast to both IImageStateReceiver and IMainView.
            imageStateVerifier.VerifyReferenceImageStateAsynchronously(CameraConnectingData.DoMake(Context),
                                                                       view);
        }

        private void MainViewDeinitialized(
            object sender,
            EventArgs e)
        {
            ArgumentGuard.VerifyNullAndType(sender, "sender", typeof(IMainView));
            var view = (IMainView)sender;

            // Removes every subscription made for this view, including the verifier's in case it
            // never reported.
            view.ViewDeinitializating -= MainViewDeinitialized;
            view.AreaSelectionRequested -= AreaSelectionRequested;
            UnSubscribeImageStateVerifierEvents();
        }

        /// <summary>
        /// The source and target loads are started back to back and complete independently through
        /// ControllerComplete.
        /// </summary>
        private void RequestViewContent(IMainView view)
        {
            sourceController = dataControllerFactory
                .DoMakeSourceController(Context, buildingBlocksFactory.DoMakeSourceAccessor(Context),
                                        view, view.SourceContentPresenter, this);
            targetController = dataControllerFactory
                .DoMakeTargetController(Context, buildingBlocksFactory.DoMakeTargetAccessor(),
                                        view, view.TargetContentPresenter, this);

            sourceController.AsyncHandleContent();
            targetController.AsyncHandleContent();
        }

        private void RequestTargetConfiguration(IBasicView view)
        {
            var viewAsMainView = view as IMainView;
            // A view that is not an IMainView gets no configuration load.
            if (viewAsMainView != null)
            {
                // Each call replaces configController, so after an area selection the new
                // controller is the one ControllerComplete recognizes.
                configController = dataControllerFactory
                    .DoMakeConfigController(Context, buildingBlocksFactory.DoMakeConfigAccessor(),
                                            viewAsMainView, viewAsMainView.ConfigContentPresenter, this);
                viewAsMainView.ActivateFeedback(Resources.AccessConfigurationDataMessage);
                configController.AsyncHandleContent();
            }
        }

        private void ImageStateVerifySucceeded(
            object sender,
            VerifyStateEventArgs args)
        {
            // Send blocks the verifier's thread until the handler has run on the captured context;
            // with the fallback plain context, the delegate runs directly on the calling thread.
            syncContext.Send(s =>
            {
                // Verification is one-shot, so its events are dropped before the result is acted
                // on.
                UnSubscribeImageStateVerifierEvents();

                var result = args.ReferenceImageState
                    ? ReferenceImageStateAccessResult.Enabled
                    : ReferenceImageStateAccessResult.Disabled;
                ((IImageStateReceiver)args.ClientData).AcceptImageState(result);

                var view = (IMainView)args.ClientData;
                // A disabled state closes the dialog with an explanation, while an enabled state
                // shows progress and starts loading content.
                if (result == ReferenceImageStateAccessResult.Disabled)
                {
                    view.DeactivateFeedback();
                    view.Close(Resources.ReferenceImageAccessDisabledMessage);
                }
                else if (result == ReferenceImageStateAccessResult.Enabled)
                {
                    view.ActivateFeedback(Resources.AccessReferenceImageStatusText);
                    RequestViewContent(view);
                }
            }, null);
        }

        private void ImageStateVerifyFailed(
            object sender,
            ErrorEventArgs args)
        {
            // A failed verification reports Failed to the view and closes it.
            syncContext.Send(s =>
            {
                UnSubscribeImageStateVerifierEvents();

                var view = (IMainView)args.ClientData;
                view.DeactivateFeedback();
                ((IImageStateReceiver)args.ClientData).AcceptImageState(ReferenceImageStateAccessResult.Failed);
                view.Close(Resources.ReferenceImageAccessFailedMessage);
            }, null);
        }

        private void SubscribeImageStateVerifierEvents()
        {
            if (!imageStateEventsSubscribed)
            {
                imageStateVerifier.VerifyFailed += ImageStateVerifyFailed;
                imageStateVerifier.VerifySucceeded += ImageStateVerifySucceeded;
                imageStateEventsSubscribed = true;
            }
        }

        private void UnSubscribeImageStateVerifierEvents()
        {
            if (imageStateEventsSubscribed)
            {
                imageStateVerifier.VerifyFailed -= ImageStateVerifyFailed;
                imageStateVerifier.VerifySucceeded -= ImageStateVerifySucceeded;
                imageStateEventsSubscribed = false;
            }
        }

        private void AreaSelectionRequested(
            object sender,
            EventArgs e)
        {
            // The sensitive area command receives the current source and configuration content,
            // and only a Success result re-reads the configuration from the device.
            try
            {
                var operatedView = (IMainView)sender;
                var result = sensitiveAreaCommandFactory.DoMake(operatedView, operatedView.SourceContentPresenter.GetContent(),
                    operatedView.ConfigContentPresenter.GetContent()).Execute(Context);
                if (result.ExecutionResult == CommandExecutionResult.Success)
                {
                    RequestTargetConfiguration(operatedView);
                }
            }
            finally
            {
                // This runs in finally, so the logbook entry is written whether the command
                // succeeded, was canceled or threw.
                SendRefImageModifiedMessageImp(logbookWriter, Context, Resources.LogbookMessageTextAreaSelectionRequested);
            }
        }

        /// <summary>
        /// Exposed through the interface that this command passes to DoMakeUpdateController; it
        /// writes the entry for the given camera rather than for Context.
        /// </summary>
        void ICameraActionCallupMessagingService.SendRefImageModifiedMessage(ICamera forCamera, string text)
        {
            SendRefImageModifiedMessageImp(logbookWriter, forCamera, text);
        }

        private static void SendRefImageModifiedMessageImp(ILogbookWriter writer, ICamera forCamera, string text)
        {
            // The camera is identified to the logbook by its server id and its ID.
            writer.SetReferenceImage(new CameraItem(forCamera.InstanceId.ServerId, forCamera.ID), text);
        }
    }

    /// <summary>
    /// The verifier result carries the bool state of the reference image together with the client
    /// data of the request.
    /// </summary>
    public class VerifyStateEventArgs : AsyncOpEventArgs
    {
        private readonly bool referenceImageState;

        public VerifyStateEventArgs(object clientData, bool referenceImageState)
            : base(clientData)
        {
            this.referenceImageState = referenceImageState;
        }

        public bool ReferenceImageState
        {
            get { return referenceImageState; }
        }
    }
}
