/*
 * Base for one PTZ request sent over an asynchronous WCF PTZ service. Invoke takes the owner's
 * open channel and device info; with no channel it first builds one from the owner's settings and
 * runs BeginInitialize, then starts the subclass's Begin call. Each asynchronous completion is
 * handed to the owner's worker thread before the matching End call runs. Success and failure alike
 * end by passing the channel and device info back to the owner, nulled after a close or abort, so
 * the owner can reuse them for its next action.
 */
using System;
using System.ServiceModel;

using Ixdalin.VideoSDKs.DVR.DVRService.DataContracts;
using Ixdalin.VideoSDKs.DVR.DVRService.ServiceContracts;

using log4net;

namespace Ixdalin.Vms.Server
{
    abstract class DomeAction
    {
        protected static readonly ILog Logger = LogManager.GetLogger(typeof(DomeAction));

        /// <summary>
        /// Volatile because completion callbacks from WCF read these fields, while the worker
        /// thread writes them.
        /// </summary>
        volatile DomeControl parent;
        volatile WsSettings wsSettings;
        volatile IAsyncPTZService asyncPtzService;
        volatile PTZDeviceInfo ptzDeviceInfo;
        volatile Action<IAsyncPTZService, PTZDeviceInfo> domeActionCompleted;

        internal string Uri
        {
            get
            {
                var ws = wsSettings;
                // Null whenever Invoke reused an open channel, since wsSettings is only copied
                // when connecting; log lines then carry an empty prefix.
                return ws == null || ws.EndpointAddress == null ? null : ws.EndpointAddress.Uri.ToString();
            }
        }

        internal IAsyncPTZService AsyncPtzService
        {
            get { return asyncPtzService; }
            private set { asyncPtzService = value; }
        }
        
        internal PTZDeviceInfo PtzDeviceInfo
        {
            get { return ptzDeviceInfo; }
            set { ptzDeviceInfo = value; }
        }

        internal void Invoke(DomeControl domeControl, Action<IAsyncPTZService, PTZDeviceInfo> completionCallback)
        {
            // Owner and callback must be set before either path starts, because every completion
            // and error path reaches the worker thread and the callback through them.
            parent = domeControl;
            domeActionCompleted = completionCallback;

            AsyncPtzService = parent.AsyncPtzService;
            PtzDeviceInfo = parent.PtzDeviceInfo;

            // Reusing the owner's channel skips the initialize round trip and keeps the device
            // info from the earlier initialize.
            if (AsyncPtzService != null)
            {
                BeginDomeAction();
            }
            else
            {
                wsSettings = parent.WsSettings;
                Connect();
            }
        }

        void BeginDomeAction()
        {
            InvokeAndCatchExceptions(OnBeginDomeAction);
        }

        protected void BeginDomeActionCompleted(IAsyncResult asyncResult)
        {
            // Runs on a WCF thread; only the hand-off happens here, and the End call plus
            // notification run via the owner's WorkerThread.
            parent.WorkerThread.Invoke<IAsyncResult>(EndDomeAction, asyncResult);
        }
        
        void EndDomeAction(IAsyncResult asyncResult)
        {
            InvokeAndCatchExceptions(
                () =>
                    {
                        OnEndDomeAction(asyncResult);
                        NotifyDomeActionCompleted();
                    });
        }

        protected void NotifyDomeActionCompleted()
        {
            domeActionCompleted.Raise(AsyncPtzService, PtzDeviceInfo);
        }

        void Connect()
        {
            InvokeAndCatchExceptions(
                () =>
                    {
                        // A new factory per connect; the channel it creates belongs to this action
                        // until it is handed back through the completion callback.
                        var channelFactory = new ChannelFactory<IAsyncPTZService>(wsSettings.Binding, wsSettings.EndpointAddress);
                        AsyncPtzService = channelFactory.CreateChannel();
                        // The initialize result is the device info whose preset and command arrays
                        // the subclasses index; completion continues in InitializedCompleted.
                        AsyncPtzService.BeginInitialize(wsSettings.UserCredentials, parent.CameraId, InitializedCompleted, null);
                    });
        }
        
        void InitializedCompleted(IAsyncResult asyncResult)
        {
            parent.WorkerThread.Invoke<IAsyncResult>(EndInitialize, asyncResult);
        }

        void EndInitialize(IAsyncResult asyncResult)
        {
            InvokeAndCatchExceptions(
                () =>
                    {
                        PtzDeviceInfo = AsyncPtzService.EndInitialize(asyncResult);
                        BeginDomeAction();
                    });
        }
        
        /// <summary>
        /// Runs one step and turns any exception into the end of the action. The three service
        /// faults close the channel gracefully; timeouts, communication errors and anything else
        /// abort it. Either way the owner is notified afterwards. The specific catches must stay
        /// above CommunicationException, from which the fault, endpoint and message-security
        /// exceptions derive; the compiler rejects the reverse order.
        /// </summary>
        protected void InvokeAndCatchExceptions(Action action)
        {
            try
            {
                action();
            }
            catch (TimeoutException te)
            {
                LogDebug(String.Format("TimeoutException: {0}", te.Message));
            }
            catch (FaultException<WrongUserCredentialsException> wuce)
            {
                LogDebug(String.Format("WrongUserCredentialsException: {0}", wuce.Message));
                // Returns here so the abort-and-notify tail below does not run a second
                // notification.
                CloseAndNotify();
                return;
            }
            catch (FaultException<InvalidSubDeviceIdException> isdie)
            {
                LogDebug(String.Format("InvalidSubDeviceIdException: {0}", isdie.Message));
                CloseAndNotify();
                return;
            }
            catch (FaultException<AccessDeniedException> ade)
            {
                LogDebug(String.Format("AccessDeniedException: {0}", ade.Message));
                CloseAndNotify();
                return;
            }
            catch (EndpointNotFoundException ex)
            {
                LogDebug(String.Format("EndpointNotFoundException: {0}", ex.Message));
            }
            catch (System.ServiceModel.Security.MessageSecurityException ex)
            {
                LogDebug(String.Format("MessageSecurityException: {0}", ex.Message));
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                LogDebug(String.Format("CommunicationException: {0}", ex.Message));
            }
            catch (Exception ex)
            {
                Logger.Debug(ex);
            }

            // Reached for every caught exception except the three faults; on success the method
            // returns before this point.
            Abort();
            NotifyDomeActionCompleted();
        }

        void CloseAndNotify()
        {
            Close();
            NotifyDomeActionCompleted();
        }
        
        internal void Close()
        {
            try
            {
                var communicationObject = AsyncPtzService as ICommunicationObject;
                if (communicationObject != null)
                {
                    // BeginClose without a callback closes in the background; the references are
                    // cleared at once so the owner is handed nulls.
                    communicationObject.BeginClose(null, null);
                    AsyncPtzService = null;
                    PtzDeviceInfo = null;
                }
                return;
            }
            catch (Exception ex)
            {
                LogDebug(ex.Message);
            }

            // Only reached when the close attempt threw, since the try block returns; the channel
            // is then aborted instead.
            Abort();
        }

        void Abort()
        {
            try
            {
                var communicationObject = AsyncPtzService as ICommunicationObject;
                if (communicationObject != null)
                {
                    // References are cleared before Abort so they are gone even if Abort throws.
                    AsyncPtzService = null;
                    PtzDeviceInfo = null;
                    communicationObject.Abort();
                }
            }
            catch (Exception ex)
            {
                LogDebug(ex.Message);
            }
        }

        protected void LogDebug(string msg)
        {
            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("{0}: {1}", Uri, msg);
            }
        }

        protected abstract void OnBeginDomeAction();

        protected abstract void OnEndDomeAction(IAsyncResult asyncResult);
    }
}
