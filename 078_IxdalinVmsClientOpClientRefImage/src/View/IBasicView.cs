using System;
using Ixdalin.Vms.Client.OpClient.RefImage.Content;

namespace Ixdalin.Vms.Client.OpClient.RefImage.View
{
    /// <summary>A modal view of the reference image dialogs: shown until closed, with its actions enabled or not.</summary>
    public interface IBasicView
    {
        event EventHandler<EventArgs> ViewInitialized;

        event EventHandler<EventArgs> ViewDeinitializating;

        bool ActionsEnabled { get; set; }

        /// <summary>Shows the view and returns when it is closed; false when the user cancelled it.</summary>
        bool Show();

        /// <summary>Closes the view, showing the message first unless it is empty.</summary>
        void Close(string messageText);

        void DisplayWarning(string messageText);
    }

    /// <summary>Shows that the view waits for something (the message says what).</summary>
    public interface IFeedbackProvider
    {
        void ActivateFeedback(string message);

        void DeactivateFeedback();
    }

    /// <summary>The actions the main (reference image) view asks for.</summary>
    public interface IMainViewActionEventProvider
    {
        event EventHandler<EventArgs> ReferenceImageUpdateRequested;

        event EventHandler<EventArgs> AreaSelectionRequested;
    }

    /// <summary>The reference image view: the live image, the reference image and its VCA configuration side by side.</summary>
    public interface IMainView : IBasicView, IFeedbackProvider, IMainViewActionEventProvider
    {
        IViewContentPresenter SourceContentPresenter { get; }

        IViewContentPresenter TargetContentPresenter { get; }

        IViewContentPresenter ConfigContentPresenter { get; }
    }

    /// <summary>The action the sensitive area view asks for.</summary>
    public interface ISensitiveAreaViewEventProvider
    {
        event EventHandler<EventArgs> UpdateRequested;
    }

    /// <summary>The sensitive area dialog: the camera's image with its editable VCA configuration.</summary>
    public interface ISensitiveAreaView : IBasicView, IFeedbackProvider, ISensitiveAreaViewEventProvider
    {
        IViewContentPresenter SourceContentPresenter { get; }

        IViewContentPresenter ConfigContentPresenter { get; }
    }

    /// <summary>Takes the reference image state the encoder reported.</summary>
    public interface IImageStateReceiver
    {
        void AcceptImageState(Command.ReferenceImageStateAccessResult stateResult);
    }

    /// <summary>Makes the reference image view.</summary>
    public interface IReferenceImageViewFactory
    {
        IMainView DoMake(string subTitle, IViewContentPresenter sourceViewContentPresenter, IViewContentPresenter targetViewContentPresenter, IViewContentPresenter configViewContentPresenter, bool enableAreaSelection);
    }

    /// <summary>Makes the sensitive area view over its parent view for a camera.</summary>
    public interface ISensitiveAreaViewFactory
    {
        ISensitiveAreaView DoMake(IBasicView basicView, Cctv.DeviceApi.ICamera camera);
    }
}
