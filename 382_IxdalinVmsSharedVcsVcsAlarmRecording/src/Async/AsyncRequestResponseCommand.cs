using System.Threading.Tasks;

namespace Ixdalin.Vms.Shared.Vcs.VcsAlarmRecording.Async
{
    /// <summary>
    /// A request to a device whose response comes back in a callback: SendRequest starts it, and the subclass calls
    /// SetFinished once, when the response (or the failure to send) has been handled.
    /// </summary>
    public abstract class AsyncRequestResponseCommand
    {
        private readonly TaskCompletionSource<bool> finished = new TaskCompletionSource<bool>();

        public abstract void SendRequest();

        /// <summary>Sends the request; the task completes when the request is finished.</summary>
        public Task RunAsTaskAsync()
        {
            SendRequest();
            return finished.Task;
        }

        protected void SetFinished()
        {
            finished.TrySetResult(true);
        }
    }
}
