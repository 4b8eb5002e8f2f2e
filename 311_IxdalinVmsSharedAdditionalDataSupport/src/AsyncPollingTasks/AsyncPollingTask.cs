using System;
using System.Threading;

namespace Ixdalin.Vms.Shared.AdditionalData.Support.AsyncPollingTasks
{
    public class TaskFinishedEventArgs : EventArgs
    {
        public TaskFinishedEventArgs(bool hasBeenCanceled)
        {
            HasBeenCanceled = hasBeenCanceled;
        }

        public bool HasBeenCanceled { get; private set; }
    }

    public class TaskProgressEventArgs : EventArgs
    {
        public TaskProgressEventArgs(double progress)
        {
            Progress = progress;
        }

        public double Progress { get; private set; }
    }

    /// <summary>
    /// A task that a scheduler starts and that then polls for its outcome at an interval, with at
    /// most the given number of polls running at once. It ends once: with TaskFinished (signalled,
    /// or cancelled through its token once started) or with TaskError (failed start, failed poll,
    /// signalled).
    /// </summary>
    public abstract class AsyncPollingTask : IDisposable
    {
        private readonly CancellationToken cancellationToken;
        private readonly SemaphoreSlim pollSlots;
        private readonly object syncTimer = new object();
        private Timer pollTimer;
        private CancellationTokenRegistration cancellationRegistration;
        private int ended;

        protected AsyncPollingTask(CancellationToken cancellationToken, int concurrency)
        {
            this.cancellationToken = cancellationToken;
            pollSlots = new SemaphoreSlim(concurrency, concurrency);
        }

        public event EventHandler TaskError;

        public event EventHandler<TaskFinishedEventArgs> TaskFinished;

        public event EventHandler<TaskProgressEventArgs> TaskProgress;

        /// <summary>
        /// Starts the task (the scheduler calls it on its worker); a start that fails ends it with
        /// TaskError.
        /// </summary>
        public void Start()
        {
            if (IsCanceled())
            {
                Cancel();
            }
            else if (!OnStartTask())
            {
                SignalError();
            }
            else
            {
                cancellationRegistration = cancellationToken.Register(Cancel);
            }
        }

        protected abstract bool OnStartTask();

        /// <summary>
        /// One poll; false ends the task with TaskError.
        /// </summary>
        protected abstract bool OnPollRequest();

        protected abstract void OnCanceled();

        protected bool IsCanceled()
        {
            return cancellationToken.IsCancellationRequested;
        }

        protected bool StartPolling(int intervalInMilliseconds)
        {
            lock (syncTimer)
            {
                if (pollTimer != null || Volatile.Read(ref ended) != 0)
                {
                    return false;
                }

                pollTimer = new Timer(state => Poll(), null, intervalInMilliseconds, intervalInMilliseconds);
                return true;
            }
        }

        protected void StopPolling()
        {
            lock (syncTimer)
            {
                if (pollTimer != null)
                {
                    pollTimer.Dispose();
                    pollTimer = null;
                }
            }
        }

        protected void UpdateProgress(double progress)
        {
            TaskProgress?.Invoke(this, new TaskProgressEventArgs(progress));
        }

        protected void SignalFinished()
        {
            End(() => TaskFinished?.Invoke(this, new TaskFinishedEventArgs(false)));
        }

        protected void SignalError()
        {
            End(() => TaskError?.Invoke(this, EventArgs.Empty));
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                StopPolling();
                cancellationRegistration.Dispose();
            }
        }

        private void Poll()
        {
            // A poll still running in every slot makes this tick pass.
            if (!pollSlots.Wait(0))
            {
                return;
            }

            try
            {
                if (Volatile.Read(ref ended) == 0 && !OnPollRequest())
                {
                    SignalError();
                }
            }
            finally
            {
                pollSlots.Release();
            }
        }

        private void Cancel()
        {
            End(() =>
            {
                OnCanceled();
                TaskFinished?.Invoke(this, new TaskFinishedEventArgs(true));
            });
        }

        private void End(Action raise)
        {
            StopPolling();
            if (Interlocked.Exchange(ref ended, 1) == 0)
            {
                raise();
            }
        }
    }
}
