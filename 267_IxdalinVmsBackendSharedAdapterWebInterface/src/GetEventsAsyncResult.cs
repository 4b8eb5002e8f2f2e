using System;
using System.Threading;

namespace Ixdalin.Vms.Backend.Shared.AdapterWebInterface
{
    /// <summary>
    /// A pending long-polling request of BeginGetEvents*: the adapter sets Result and calls Complete once, which
    /// signals the wait handle and runs the WCF callback.
    /// </summary>
    public class GetEventsAsyncResult : IAsyncResult
    {
        private readonly AsyncCallback callback;
        private readonly ManualResetEvent waitHandle = new ManualResetEvent(false);
        private volatile bool isCompleted;

        public GetEventsAsyncResult(DateTime requestStartTimeUtc, AsyncCallback callback, object asyncState)
        {
            RequestStartTimeUtc = requestStartTimeUtc;
            this.callback = callback;
            AsyncState = asyncState;
        }

        public DateTime RequestStartTimeUtc { get; }

        public DeviceEvents[] Result { get; set; }

        public object AsyncState { get; }

        public WaitHandle AsyncWaitHandle => waitHandle;

        public bool CompletedSynchronously => false;

        public bool IsCompleted => isCompleted;

        public void Complete()
        {
            isCompleted = true;
            waitHandle.Set();
            callback?.Invoke(this);
        }
    }
}
