using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using log4net;

namespace Ixdalin.Vms.Infrastructure.Threading.Async
{
    /// <summary>
    /// Runs the actions added to it one after another, in the order added, on a pool thread, never on the caller's.
    /// An action that throws is logged and the next one runs. Cancel drops the actions not yet started.
    /// </summary>
    public class OrderedExecution : IDisposable
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(OrderedExecution));
        private readonly Queue<Action> queue = new Queue<Action>();
        private readonly object syncObject = new object();
        private bool running;
        private bool disposed;

        public OrderedExecution(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public void Add(Action action)
        {
            lock (syncObject)
            {
                if (disposed)
                {
                    return;
                }

                queue.Enqueue(action);
                if (!running)
                {
                    running = true;
                    Task.Run(RunQueue);
                }
            }
        }

        public void Add<T>(Action<T> action, T argument)
        {
            Add(() => action(argument));
        }

        public void Cancel()
        {
            lock (syncObject)
            {
                queue.Clear();
            }
        }

        public void Dispose()
        {
            lock (syncObject)
            {
                disposed = true;
                queue.Clear();
            }
        }

        private void RunQueue()
        {
            while (true)
            {
                Action action;
                lock (syncObject)
                {
                    if (queue.Count == 0)
                    {
                        running = false;
                        return;
                    }

                    action = queue.Dequeue();
                }

                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Logger.Error($"{Name}: an action failed", e);
                }
            }
        }
    }
}
