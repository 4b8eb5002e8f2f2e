namespace Ixdalin.Cctv.VideoApi.StreamPresentation
{
    using System;
    using System.Windows.Forms;

    using Ixdalin.Cctv.VideoApi.Device;

    /// <summary>Presents a stream on a target (a pane's control, a device's audio output) while activated.</summary>
    public interface IStreamPresenter
    {
        void Activate();

        void Deactivate();
    }

    /// <summary>Thrown by a presenter that cannot present its stream.</summary>
    public class StreamPresenterException : Exception
    {
        public StreamPresenterException(string message)
            : base(message)
        {
        }
    }

    /// <summary>The events of a presenter, given apart from it by the factory.</summary>
    public interface IStreamPresenterEventProvider
    {
    }

    /// <summary>The events of no presenter (before a stream is presented).</summary>
    public class NullPresenterEventProvider : IStreamPresenterEventProvider
    {
    }

    /// <summary>The volume of a presented audio stream, 0 to 100.</summary>
    public interface IVolumeControl
    {
        uint Volume { get; set; }
    }

    /// <summary>Gives the volume control of an audio stream's presenter.</summary>
    public interface IVolumeControlManager
    {
        IVolumeControl GetVolumeControl(IStreamPresenter streamPresenter);
    }

    /// <summary>A presenter that can draw the content analysis overlays (Enabled) and the configured rules (ConfigEnabled).</summary>
    public interface IStreamPresenterVcaDisplayMode
    {
        bool Enabled { get; set; }

        bool ConfigEnabled { get; set; }
    }

    public interface IStreamPresenterFactory
    {
        /// <summary>Presents a stream in a control.</summary>
        IStreamPresenter DoMake(Control target, object stream);

        /// <summary>Sends a stream to a device's component (e.g. a speaker).</summary>
        IStreamPresenter DoMake(IDeviceComponent target, object stream);

        IStreamPresenterEventProvider DoMake(IStreamPresenter streamPresenter);
    }
}
