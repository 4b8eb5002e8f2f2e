// Stand-in for Belikov.GenuineChannels: GenuineThreadPool, the threads that send the channel's calls (so a call can
// time out) and deliver broadcasts. It runs up to MaximumThreads items at once and queues up to MaximumRequestsQueued
// more; an item beyond that is refused with an OperationException. (The wrapped TcpChannel serves incoming calls on
// its own threads, one per connection.)
using System;
using System.Collections.Generic;
using System.Threading;
using Belikov.GenuineChannels.Logbook;

namespace Belikov.GenuineChannels.Utilities
{
    public static class GenuineThreadPool
    {
        private static readonly Queue<Action> Queued = new Queue<Action>();
        private static int running;

        public static int MaximumThreads { get; set; } = 100;

        public static int MaximumRequestsQueued { get; set; } = 500;

        internal static void Run(Action work)
        {
            lock (Queued)
            {
                if (running >= MaximumThreads)
                {
                    if (Queued.Count >= MaximumRequestsQueued)
                        throw new OperationException("GenuineThreadPool: " + Queued.Count + " items are queued already.");
                    Queued.Enqueue(work);
                    return;
                }
                running++;
            }
            new Thread(() => Work(work)) { IsBackground = true, Name = "GenuineThreadPool" }.Start();
        }

        private static void Work(Action work)
        {
            while (work != null)
            {
                try
                {
                    work();
                }
                catch (Exception ex)
                {
                    GenuineLoggingServices.Write("ThreadPool", ex.ToString());
                }
                lock (Queued)
                {
                    work = Queued.Count > 0 ? Queued.Dequeue() : null;
                    if (work == null)
                        running--;
                }
            }
        }
    }
}
