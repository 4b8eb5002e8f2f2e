/*
 * Turns dome requests into fire-and-forget work. Each public method wraps one dome-control call in
 * a delegate and hands it to Run. Run queues the delegate on the thread pool, where a fresh
 * control is created for the camera. The methods return before the dome is reached, and two queued
 * calls may run at the same time or in either order. Completing a focus or iris action raises its
 * event on that pool thread.
 */
using System;
using System.Threading;
using Ixdalin.Cctv.DeviceApi.DeviceData;
using Ixdalin.Vms.Shared.LogbookWriter;

namespace Ixdalin.Vms.Shared.Dome.Services
{
    /// <summary>
    /// Steers domes through the dome service's control of each camera, without waiting: every call runs on a pool
    /// thread. Completing a focus or iris action stops it (speed 0) and tells the subscribers.
    /// </summary>
    public class PTZHandler : IPTZHandler
    {
        private readonly AbstractDomeService domeService;

        public PTZHandler(IDomeService domeService, ILogbookWriter logbookWriter, IDomeLocker domeLocker, IConnectionCloser connectionCloser)
        {
            // The given service must derive from AbstractDomeService, or this cast throws
            // InvalidCastException; Run needs it for CreateDomeControl.
            this.domeService = (AbstractDomeService)domeService;
        }

        /// <summary>The security context the keyboard's login runs under.</summary>
        public string ThreadSecurityContext { get; set; }

        public event EventHandler<ActionCompletedEventArgs> FocusCompleted;
        public event EventHandler<ActionCompletedEventArgs> IrisCompleted;

        public void MoveToSavedPosAsynchronously(ICameraDeviceData camera, int posNr, object requester) { Run(camera, c => c.MoveToSavedPos(posNr)); }
        public void SavePositionAsynchronously(ICameraDeviceData camera, int posNr, object requester) { Run(camera, c => c.SavePosition(posNr)); }
        public void CallCommandAsynchronously(ICameraDeviceData camera, int commandNr, object requester) { Run(camera, c => c.CallCommand(commandNr)); }
        public void FocusAsynchronously(ICameraDeviceData camera, int focus, object requester) { Run(camera, c => c.Focus(focus)); }
        public void IrisAsynchronously(ICameraDeviceData camera, int iris, object requester) { Run(camera, c => c.Iris(iris)); }

        public void CompletePTZActionAsynchronously(ICameraDeviceData camera, object requester, DomeActionType action)
        {
            Run(camera, c =>
            {
                // Any action other than Focus takes the iris branch.
                if (action == DomeActionType.Focus)
                {
                    c.Focus(0);
                    // Raised on the pool thread after the stop command, so subscribers that touch
                    // UI must marshal to their own thread.
                    FocusCompleted?.Invoke(this, new ActionCompletedEventArgs(action));
                }
                else
                {
                    c.Iris(0);
                    IrisCompleted?.Invoke(this, new ActionCompletedEventArgs(action));
                }
            });
        }

        private void Run(ICameraDeviceData camera, Action<IDomeControl> call)
        {
            // The control is created inside the work item, so both creation and the call run off
            // the caller's thread.
            ThreadPool.QueueUserWorkItem(_ => call(domeService.CreateDomeControl(camera)));
        }
    }
}
