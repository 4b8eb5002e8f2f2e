/*
 * Implements dome control by turning each request into a DomeAction and running one action at a
 * time. Each request goes to the worker thread, which starts it at once when idle, or else queues
 * it, replacing any queued action of the same type. When an action completes it returns the PTZ
 * channel and device info; the next queued action reuses them, and an empty queue closes the
 * channel and goes idle.
 */
using System;
using System.Collections.Generic;

using Ixdalin.Cctv.DeviceApi.DeviceData;

using Ixdalin.Vms.Backend.Shared.Utilities;

using Ixdalin.Vms.Shared.Dome.Services;

using Ixdalin.VideoSDKs.DVR.DVRService.DataContracts;
using Ixdalin.VideoSDKs.DVR.DVRService.ServiceContracts;

using log4net;

namespace Ixdalin.Vms.Server
{
    internal class DomeControl : IDomeControl
    {
        private readonly static ILog Logger = LogManager.GetLogger(typeof(DomeControl));
        
        /// <summary>
        /// Pending actions in arrival order, holding at most one action of each concrete type.
        /// </summary>
        private readonly List<DomeAction> domeActions = new List<DomeAction>();

        private readonly WorkerThread workerThread;

        /// <summary>
        /// Read by an action only when no channel is open, so it must be set before the first
        /// request that needs to connect.
        /// </summary>
        volatile WsSettings wsSettings;
        /// <summary>
        /// Channel and device info carried between consecutive actions; both are null while idle.
        /// </summary>
        volatile IAsyncPTZService asyncPtzService;
        volatile PTZDeviceInfo ptzDeviceInfo;
        volatile DomeAction currDomeAction;
        
        internal DomeControl(WorkerThread workerThread)
        {
            this.workerThread = workerThread;
        }

        internal WorkerThread WorkerThread
        {
            get { return workerThread; }
        }

        internal WsSettings WsSettings
        {
            get { return wsSettings; }
            set { wsSettings = value; }
        }

        internal Guid CameraId { get; set; }

        internal IAsyncPTZService AsyncPtzService
        {
            get { return asyncPtzService; }
            private set { asyncPtzService = value; }
        }

        internal PTZDeviceInfo PtzDeviceInfo
        {
            get { return ptzDeviceInfo; }
            private set { ptzDeviceInfo = value; }
        }

        private DomeAction CurrDomeAction
        {
            get { return currDomeAction; }
            set { currDomeAction = value; }
        }

        /// <summary>
        /// Example: while a move runs and the queue holds [Zoom, Move(1,0)], a new Move(2,0) leaves
        /// [Zoom, Move(2,0)]; the older move is dropped and the newer one goes to the end, so
        /// queued actions of other types can run before it.
        /// </summary>
        private void EnqueueDomeAction(DomeAction domeAction)
        {
            if (CurrDomeAction == null)
            {
                InvokeDomeAction(domeAction);
            }
            else
            {
                lock (domeActions)
                {
                    var type = domeAction.GetType();
                    foreach (var da in domeActions)
                    {
                        if (da.GetType() == type)
                        {
                            Logger.DebugFormat("Removing dome action : {0}", type);
                            // Removing inside the foreach works only because the loop breaks right
                            // after; continuing would throw on the changed list.
                            domeActions.Remove(da);
                            break;
                        }
                    }

                    domeActions.Add(domeAction);
                }
            }
        }

        private void InvokeDomeAction(DomeAction domeAction)
        {
            // Must precede Invoke: Invoke can finish synchronously (connect failure, invalid
            // preset) and re-enter the completion callback, which clears this; setting it
            // afterwards would leave a finished action current and every later request would only
            // be queued.
            CurrDomeAction = domeAction;
            domeAction.Invoke(this, DomeActionCompletedCallback);
        }

        /// <summary>
        /// Takes over the finished action's channel and device info, then either starts the next
        /// queued action with them or, when none waits, clears them and closes the channel through
        /// the finished action.
        /// </summary>
        private void DomeActionCompletedCallback(IAsyncPTZService ptzService, PTZDeviceInfo deviceInfo)
        {
            AsyncPtzService = ptzService;
            PtzDeviceInfo = deviceInfo;
            DomeAction da = null;
            lock (domeActions)
            {
                if (domeActions.Count > 0)
                {
                    da = domeActions[0];
                    domeActions.RemoveAt(0);
                }
            }

            if (da != null)
            {
                InvokeDomeAction(da);
            }
            else
            {
                var domeAction = CurrDomeAction;
                CurrDomeAction = null;
                AsyncPtzService = null;
                PtzDeviceInfo = null;
                if (domeAction != null)
                {
                    // The finished action still holds the channel it just reported, so its Close
                    // releases the connection this object has forgotten.
                    domeAction.Close();
                }
            }
        }

        #region IDomeControl Members

        public ICameraDeviceData CameraData
        {
            get { return null; }
        }

        public void Move(int panSpeed, int tiltSpeed)
        {
            // Only the action is built on the caller's thread; queueing and starting run on the
            // worker thread.
            workerThread.Invoke<MoveDomeAction>(EnqueueDomeAction, new MoveDomeAction(panSpeed, tiltSpeed));
        }

        public void MoveToSavedPos(int savedPosId)
        {
            workerThread.Invoke<MoveToPrepositionDomeAction>(EnqueueDomeAction, new MoveToPrepositionDomeAction(savedPosId));
        }

        public void SavePosition(int posId)
        {
        }

        public void CallCommand(int commandId)
        {
            workerThread.Invoke<SendCommandDomeAction>(EnqueueDomeAction, new SendCommandDomeAction(commandId));
        }

        public void Focus(int focusSpeed)
        {
            workerThread.Invoke<FocusDomeAction>(EnqueueDomeAction, new FocusDomeAction(focusSpeed));
        }

        public void Iris(int irisSpeed)
        {
            workerThread.Invoke<IrisDomeAction>(EnqueueDomeAction, new IrisDomeAction(irisSpeed));
        }

        public void Zoom(int zoomSpeed)
        {
            workerThread.Invoke<ZoomDomeAction>(EnqueueDomeAction, new ZoomDomeAction(zoomSpeed));
        }

        /// <summary>
        /// Pan and tilt are sent as one move, then the zoom speed as a zoom.
        /// </summary>
        public void PanTiltZoom(int panSpeed, int tiltSpeed, int zoomSpeed)
        {
            // Two actions of different types, so the zoom queues behind the move and neither
            // replaces the other.
            workerThread.Invoke<MoveDomeAction>(EnqueueDomeAction, new MoveDomeAction(panSpeed, tiltSpeed));
            workerThread.Invoke<ZoomDomeAction>(EnqueueDomeAction, new ZoomDomeAction(zoomSpeed));
        }

        public void AuxOn(int command)
        {
        }

        public void AuxOff(int command)
        {
        }

        #endregion

        public void Dispose()
        {
        }
    }
}
