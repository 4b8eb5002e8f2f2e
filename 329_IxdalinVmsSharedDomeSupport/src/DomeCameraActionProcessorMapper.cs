/*
 * Hands out one action processor per camera id, created on first request and kept for the mapper's
 * lifetime. A processor queues the dome actions given to it and runs them one at a time, in queue
 * order, on one thread-pool work item. Processors of different cameras run on separate work items,
 * so different cameras proceed in parallel.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Ixdalin.Cctv.DeviceApi.DeviceData;
using log4net;

namespace Ixdalin.Vms.Shared.Dome.Support
{
    /// <summary>One action processor per camera: a camera's dome actions run one after the other, in the order given,
    /// off the caller's thread; different cameras run side by side.</summary>
    public class DomeCameraActionProcessorMapper : IDomeCameraActionProcessorMapper
    {
        /// <summary>
        /// Guarded by locking the dictionary itself; entries are never removed.
        /// </summary>
        private readonly Dictionary<Guid, DomeActionProcessor> processors = new Dictionary<Guid, DomeActionProcessor>();

        public IDomeActionProcessor GetActionProcessorForCamera(ICameraDeviceData camera)
        {
            lock (processors)
            {
                DomeActionProcessor processor;
                // Keyed by camera.ID, so two device data objects with the same ID share one
                // processor and one queue.
                if (!processors.TryGetValue(camera.ID, out processor))
                {
                    processor = new DomeActionProcessor(camera.ID);
                    processors.Add(camera.ID, processor);
                }

                return processor;
            }
        }

        private sealed class DomeActionProcessor : IDomeActionProcessor
        {
            private static readonly ILog Logger = LogManager.GetLogger(typeof(DomeActionProcessor));
            private readonly Queue<IDomeAction> actions = new Queue<IDomeAction>();
            private readonly Guid cameraId;
            private bool running;

            public DomeActionProcessor(Guid cameraId)
            {
                this.cameraId = cameraId;
            }

            /// <summary>
            /// Returns at once; the action runs later on a thread-pool thread.
            /// </summary>
            public void Execute(IDomeAction domeAction)
            {
                lock (actions)
                {
                    actions.Enqueue(domeAction);
                    // A running loop will take the new action from the queue, so a second worker
                    // is not started. Setting running under the same lock guarantees that at most
                    // one Run loop exists per camera.
                    if (running)
                    {
                        return;
                    }

                    running = true;
                }

                // Queued outside the lock; running is already true, so a concurrent Execute only
                // enqueues.
                ThreadPool.QueueUserWorkItem(state => Run());
            }

            private void Run()
            {
                while (true)
                {
                    IDomeAction action;
                    lock (actions)
                    {
                        if (actions.Count == 0)
                        {
                            // Cleared under the same lock as the empty check. An Execute that
                            // comes in just after this sees false and starts a new loop, so no
                            // queued action is left without a worker.
                            running = false;
                            return;
                        }

                        action = actions.Dequeue();
                    }

                    try
                    {
                        // Runs outside the lock, so callers can keep enqueueing while an action
                        // runs.
                        action.Execute();
                        Logger.DebugFormat("{0} of camera {1} done", action.GetType().Name, cameraId);
                    }
                    catch (Exception ex)
                    {
                        // A failed action is logged and the loop continues with the next one, so
                        // one failure does not stop the camera's queue.
                        Logger.Error(string.Format("{0} of camera {1} failed", action.GetType().Name, cameraId), ex);
                    }
                }
            }
        }
    }
}
