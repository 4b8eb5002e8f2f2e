/*
 * Represents one DiBos camera reached over web services and turns each video status record into
 * seven change events. Update splits a single record into signal presence, brightness, darkness,
 * noise, adjustment, motion detection and recording mode. For dome cameras, Initialize creates a
 * DomeControl aimed at the server's "/PTZService" endpoint using the server's worker thread,
 * binding, URI and credentials. Each Update then hands the latest camera id to that control.
 * SetError reports only a signal-presence error.
 */
using System;
using System.Collections.Generic;

using log4net;

using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces;
using Ixdalin.Vms.Core;
using RecordingMode = Ixdalin.Vms.Core.RecordingMode;
using Ixdalin.Vms.Shared.Dome.Services;

using System.ServiceModel;

using Ixdalin.VideoSDKs.DVR.DVRService.DataContracts;

namespace Ixdalin.Vms.Server.WebServices
{
    /// <summary>
    /// Class representing a DiBos video input over web services.
    /// </summary>
    internal class DibosWsVideo : IDibosWsDevice, IDibosVideo
	{
        protected static readonly log4net.ILog Logger = LogManager.GetLogger(typeof(DibosWsVideo));
        private string name;

        /// <summary>
        /// Null unless Initialize was given a true "IsDomeCamera" value.
        /// </summary>
        internal IDomeControl DomeControl
        {
            get { return domeControl; }
        }

        #region IDibosDevice

        public void Initialize(
            Guid deviceId,
            string deviceName,
            IDeviceAdapter adapter,
            IDictionary<string, object> args)
        {
            name = deviceName;

            // The indexer throws if "IsDomeCamera" is missing from args.
            if (Convert.ToBoolean(args["IsDomeCamera"]))
            {
                DomeControl domeControl = this.domeControl;
                // An existing dome control is kept, so a second Initialize does not replace it.
                if (domeControl == null)
                {
                    DibosWsServer dibosServer = (DibosWsServer) args["DibosServer"];

                    domeControl = new DomeControl(dibosServer.WorkerThread)
                        {
                            WsSettings = new WsSettings(
                                dibosServer.Binding,
                                new EndpointAddress(dibosServer.Uri + "/PTZService"),
                                dibosServer.UserCredentials)
                        };

                    this.domeControl = domeControl;
                }
            }
        }

        public void Stop()
        {
        }

        public void Shutdown()
        {
        }

        #endregion

        #region IDibosVideo

        public event Action<IDibosVideo, SignalPresence> SignalPresenceChanged;
        public event Action<IDibosVideo, SignalQuality> SignalTooBrightChanged;
        public event Action<IDibosVideo, SignalQuality> SignalTooDarkChanged;
        public event Action<IDibosVideo, SignalQuality> SignalTooNoisyChanged;
        public event Action<IDibosVideo, AdjustmentState> AdjustmentChanged;
        public event Action<IDibosVideo, MotionDetectionState> MotionDetectChanged;
        public event Action<IDibosVideo, RecordingMode> RecordingModeChanged;

        /// <summary>
        /// Written once in Initialize and read by Update and DomeControl. It is volatile because
        /// updates may arrive on another thread.
        /// </summary>
        private volatile DomeControl domeControl;

        public void SetError()
        {
            SignalPresenceChanged.Raise(this, SignalPresence.Error);
        }

        public void Update(SubDeviceInfo subDeviceInfo)
        {
            if (subDeviceInfo == null)
            {
                return;
            }

            if (subDeviceInfo.DeviceType == SubDeviceType.Video)
            {
                VideoInputInfo videoInputInfo = (VideoInputInfo) subDeviceInfo;

                DomeControl domeControl = this.domeControl;
                if (domeControl != null)
                {
                    // The dome control gets its camera id only here, from the latest video record,
                    // not from Initialize.
                    domeControl.CameraId = videoInputInfo.Id;
                }

                SignalPresenceChanged.Raise(this, Converter.Convert(videoInputInfo.SignalPresence));
                // The same SignalQuality value feeds four events, one per converter.
                SignalTooBrightChanged.Raise(this, Converter.TooBright(videoInputInfo.SignalQuality));
                SignalTooDarkChanged.Raise(this, Converter.TooDark(videoInputInfo.SignalQuality));
                SignalTooNoisyChanged.Raise(this, Converter.TooNoisy(videoInputInfo.SignalQuality));
                AdjustmentChanged.Raise(this, Converter.Adjustment(videoInputInfo.SignalQuality));
                MotionDetectChanged.Raise(this, Converter.Convert(videoInputInfo.MotionDetection));
                RecordingModeChanged.Raise(this, Converter.Convert(videoInputInfo.RecordingMode));
            }
            else
            {
                Logger.Error(name + ": wrong device type");
            }
        }

        #endregion
	}
}
