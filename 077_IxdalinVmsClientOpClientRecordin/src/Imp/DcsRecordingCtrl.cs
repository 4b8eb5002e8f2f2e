/*
 * Starts and stops a session-type recording for one camera through a device-control service
 * client, keeping the recording id that the start call returns so that a later stop can name it.
 * Of the interface members, only StartManualRecording and StopManualRecording do any work; every
 * other member throws NotSupportedException. When the service call fails, the failure is logged at
 * info level. Exceptions that ExceptionHandler.IsCritical flags are rethrown, and all others
 * become a false result. Start must come before stop, because a stop with no stored id returns
 * false without calling the service.
 */
using System;
using Ixdalin.Vms.Core;
using log4net;
using Ixdalin.Utilities;
using Ixdalin.Vms.Frontend.OpClient.Wcf;
using Ixdalin.Vms.Shared.WebServices.Contracts.DeviceControl;

namespace Ixdalin.Vms.Client.OpClient.RecordingService.Imp
{
    class DcsRecordingCtrl : IRecordingCtrl
    {
        readonly DeviceControlServiceClient deviceControlServiceClient;
        readonly InstanceId cameraInstanceId;

        /// <summary>
        /// Guid.Empty means no manual recording is pending. A successful start overwrites this
        /// value, so after two starts a stop names only the second recording.
        /// </summary>
        private Guid latestRecordingIdForManualRecording = Guid.Empty;

        /// <summary>
        /// Both arguments are required. A null for either throws ArgumentNullException before any
        /// field is set.
        /// </summary>
        internal DcsRecordingCtrl(DeviceControlServiceClient deviceControlServiceClient, InstanceId cameraInstanceId)
        {
            if (deviceControlServiceClient == null)
            {
                throw new ArgumentNullException("deviceControlServiceClient");
            }
            if (cameraInstanceId == null)
            {
                throw new ArgumentNullException("cameraInstanceId");
            }
            this.deviceControlServiceClient = deviceControlServiceClient;
            this.cameraInstanceId = cameraInstanceId;
        }

        public bool StartAlarmRecording(bool protect, AlarmData data, Guid triggeringEventId)
        {
            throw new NotSupportedException(); //Alarm recordings are no longer started from Operator Client
        }

        public bool StopAlarmRecording()
        {
            throw new NotSupportedException(); //Alarm recordings are no longer stopped from Operator Client
        }

        public bool StopEventRecording(Guid triggeringEventId)
        {
            throw new NotSupportedException(); //Alarm recordings are no longer stopped from Operator Client
        }

        public bool StartManualRecording()
        {
            DateTime now = DateTime.UtcNow;
            // The request covers a single object, the camera's ObjectId, wrapped in a one-element
            // array.
            Guid[] ids = new[] { cameraInstanceId.ObjectId };
            // The "u" format writes the UTC time in universal sortable form with a trailing Z.
            // This matches the UtcNow value taken above.
            string comment = string.Format("Manual recording started from OperatorClient at {0:u}", now);
            try
            {
                // The field is assigned only if the call returns. If it throws, any previously
                // stored id is left unchanged.
                latestRecordingIdForManualRecording = deviceControlServiceClient.StartRecording(ids, comment,
                    RecordingType.Session);
            }
            catch (Exception ex)
            {
                Logger.InfoFormat("The call to DeviceControlServiceClient.StartRecording failed with {0} - Message: {1}",
                    ex.GetType().Name, ex.Message);
                // Critical exceptions propagate to the caller; all others are reported as a false
                // result.
                if (ExceptionHandler.IsCritical(ex))
                {
                    throw;
                }
                return false;
            }

            return true;
        }

        public bool StopManualRecording()
        {
            if (latestRecordingIdForManualRecording.Equals(Guid.Empty))
            {
                Logger.Debug("StopManualRecording was called without a preceding call to StartManualRecording. Taking no action.");
                return false;
            }

            try
            {
                deviceControlServiceClient.StopRecording(latestRecordingIdForManualRecording);
                // The id is cleared only after StopRecording returns. A failed stop therefore
                // keeps it, and a retry targets the same recording.
                latestRecordingIdForManualRecording = Guid.Empty;
            }
            catch (Exception ex)
            {
                Logger.InfoFormat("The call to DeviceControlServiceClient.StopRecording failed with {0} - Message: {1}",
                    ex.GetType().Name, ex.Message);
                if (ExceptionHandler.IsCritical(ex))
                {
                    throw;
                }
                return false;
            }

            return true;
        }

        public AlarmRecordingState IsAlarmRecording
        {
            get { throw new NotSupportedException(); } //Alarm recordings are no longer read from Operator Client
        }

        public DateTime ManualRecordingSince
        {
            get { throw new NotSupportedException(); } //not used anymore
        }

        public bool RestoreAlarmRecordingProtection(bool protectRecording, AlarmData data, Guid triggeringEventId)
        {
            throw new NotSupportedException(); //Alarm recordings are no longer restored from Operator Client
        }

        public bool TriggerDataRecording(AlarmData data, Guid triggeringEventId)
        {
            throw new NotSupportedException(); //not used anymore
        }

        protected static readonly ILog Logger = LogManager.GetLogger(typeof(DcsRecordingCtrl));

    }
}
