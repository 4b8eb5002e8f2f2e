using System;

namespace Ixdalin.Vms.Shared.AdditionalData.Support.Reader
{
    /// <summary>
    /// Reads the additional data of a recording over a time span, asynchronously: the data found,
    /// the progress and the end are reported by events carrying the caller's user data.
    /// </summary>
    public interface IAdditionalDataReader : IDisposable
    {
        event EventHandler<ReceivedDataEventArgs> ReceivedData;

        event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        event EventHandler<FinishedReadEventArgs> FinishedRead;

        /// <summary>
        /// Starts reading; false when it could not be started.
        /// </summary>
        bool StartAsyncReadData(DateTime? startTimeUtc, DateTime? endTimeUtc, object userData);

        void CancelRead();
    }

    public class ReceivedDataEventArgs : EventArgs
    {
        public ReceivedDataEventArgs(AdditionalDataItem[] additionalData, DateTime recordingTimeUtc, long recordingId, object userParam)
        {
            AdditionalData = additionalData;
            RecordingTimeUtc = recordingTimeUtc;
            RecordingId = recordingId;
            UserParam = userParam;
        }

        public AdditionalDataItem[] AdditionalData { get; private set; }

        public DateTime RecordingTimeUtc { get; private set; }

        /// <summary>
        /// The recording (track) the data was found in.
        /// </summary>
        public long RecordingId { get; private set; }

        public object UserParam { get; private set; }
    }

    public class ProgressChangedEventArgs : EventArgs
    {
        public ProgressChangedEventArgs(double progress, object userParam)
        {
            Progress = progress;
            UserParam = userParam;
        }

        public double Progress { get; private set; }

        public object UserParam { get; private set; }
    }

    public class FinishedReadEventArgs : EventArgs
    {
        public FinishedReadEventArgs(bool finishedWithErrors, object userParam)
        {
            FinishedWithErrors = finishedWithErrors;
            UserParam = userParam;
        }

        public bool FinishedWithErrors { get; private set; }

        public object UserParam { get; private set; }
    }
}
