using System;
using System.Collections.Generic;
using System.Threading;

namespace Ixdalin.Vms.Backend.Shared.Utilities
{
    /// <summary>
    /// One thread that runs the work items given to Invoke, one after another, in the order given. Work
    /// given before Start waits; Stop ends the thread after the item it runs and drops the rest.
    /// </summary>
    public class WorkerThread : IDisposable
    {
        private readonly string name;
        private readonly Queue<Action> queue = new Queue<Action>();
        private Thread thread;
        private bool running;

        public WorkerThread(string name)
        {
            this.name = name;
        }

        public void Start()
        {
            lock (queue)
            {
                if (running) return;
                running = true;
                thread = new Thread(Run) { Name = name, IsBackground = true };
                thread.Start();
            }
        }

        public void Stop()
        {
            Thread current;
            lock (queue)
            {
                running = false;
                queue.Clear();
                Monitor.PulseAll(queue);
                current = thread;
                thread = null;
            }

            if (current != null && current != Thread.CurrentThread)
            {
                current.Join();
            }
        }

        public void Invoke(Action action)
        {
            lock (queue)
            {
                queue.Enqueue(action);
                Monitor.PulseAll(queue);
            }
        }

        public void Invoke<T>(Action<T> action, T argument)
        {
            Invoke(() => action(argument));
        }

        public void Dispose()
        {
            Stop();
        }

        private void Run()
        {
            while (true)
            {
                Action action;
                lock (queue)
                {
                    while (running && queue.Count == 0) Monitor.Wait(queue);
                    if (!running) return;
                    action = queue.Dequeue();
                }

                try
                {
                    action();
                }
                catch (Exception e)
                {
                    log4net.LogManager.GetLogger(typeof(WorkerThread)).Error(name + ": a work item failed", e);
                }
            }
        }
    }

    /// <summary>
    /// A worker thread whose Set runs an action once after a delay.
    /// </summary>
    public class TimerThread : WorkerThread
    {
        private readonly List<Timer> timers = new List<Timer>();

        public TimerThread(string name) : base(name)
        {
        }

        public void Set(TimeSpan dueTime, Action action)
        {
            Timer timer = null;
            timer = new Timer(_ =>
            {
                lock (timers) timers.Remove(timer);
                timer.Dispose();
                Invoke(action);
            });
            lock (timers) timers.Add(timer);
            timer.Change(dueTime, Timeout.InfiniteTimeSpan);
        }

        public new void Stop()
        {
            lock (timers)
            {
                timers.ForEach(t => t.Dispose());
                timers.Clear();
            }

            base.Stop();
        }
    }

    /// <summary>
    /// Schedules reconnections on the timer thread, each one a few seconds after it was asked for; nothing
    /// is scheduled before Start or after Stop.
    /// </summary>
    public class ReconnectionMgr
    {
        private static readonly TimeSpan ReconnectDelay = TimeSpan.FromSeconds(5);
        private volatile TimerThread timerThread;

        public void Start(TimerThread timer)
        {
            timerThread = timer;
        }

        public void Stop()
        {
            timerThread = null;
        }

        public void Reconnect(Action connect)
        {
            TimerThread timer = timerThread;
            if (timer != null)
            {
                timer.Set(ReconnectDelay, () =>
                {
                    if (timerThread != null) connect();
                });
            }
        }
    }
}
