namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent
{
    using System;
    using System.Drawing;

    using Ixdalin.Cctv.DeviceApi;

    /// <summary>A video stream connected to a video content: it reports its streams once they are open, or why none is.</summary>
    public interface IVideoCameoContentStream : ICameoContentStream, IDisposable
    {
        event EventHandler<StreamAvailableEventArgs> Available;

        event EventHandler<StreamNotAvailableEventArgs> NotAvailable;
    }

    /// <summary>A content showing the video of a camera.</summary>
    public interface IVideoCameoContent : ICameoContent
    {
        ICamera Camera { get; }

        Size Size { get; }

        IVideoCameoContentStream Stream { get; set; }

        event EventHandler<SizeChangedEventArgs> SizeChanged;
    }

    /// <summary>The new size of a content's view.</summary>
    public class SizeChangedEventArgs : EventArgs
    {
        public SizeChangedEventArgs(Size size)
        {
            this.Size = size;
        }

        public Size Size { get; private set; }
    }
}
