/*
 * Base class for the dome actions an AMG sequence action runs on its camera. On construction it
 * gets a dome control from the alarm dome service provider. Execute records a PTZ action in the
 * logbook, and Dispose releases the dome control. Subclasses override Execute to send a command
 * first or to do nothing.
 */
using System;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.DeviceApi.DeviceData;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Shared.Dome.Services;
using Ixdalin.Vms.Shared.LogbookWriter;
using Ixdalin.Vms.Shared.Sequences.Support;
using log4net;

namespace Ixdalin.Vms.Service.Server.Modules.Amg.AmgSequences
{
    internal class AmgSequenceDomeAction : IDisposable
    {
        protected static readonly ILog logger = LogManager.GetLogger(typeof (AmgSequenceDomeAction));
        /// <summary>
        /// Static and fetched from the service provider on the first construction, then shared by
        /// all instances.
        /// </summary>
        protected static ILogbookWriter logbookWriter;
        protected const int UserPtzSpeed = 50;

        protected readonly CameraFunction actionCameraFunction;
        protected readonly int actionData;
        protected readonly ICamera camera;
        protected string threadSecurityContext;
        /// <summary>
        /// Null when no dome service exists for the camera, so subclasses must check it before use.
        /// </summary>
        protected IDomeControl domeControl;

        /// <summary>
        /// camera must not be null, because it is dereferenced here and in Init; AmgSequenceAction
        /// only creates a dome action after a permission check that rejects a null camera.
        /// </summary>
        internal AmgSequenceDomeAction(ICamera camera, CameraFunction actionCameraFunction, int actionData, string threadSecurityContext) {
            this.camera = camera;
            this.actionCameraFunction = actionCameraFunction;
            this.actionData = actionData;
            this.threadSecurityContext = threadSecurityContext;
            Init(camera);

            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat(
                    "AmgSequenceDomeAction '{0}' for camera {1} created",
                    actionCameraFunction, camera.NetworkAddress);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        internal virtual void Execute()
        {
            if(logger.IsDebugEnabled)
            {
                logger.DebugFormat("AmgSequenceDomeAction executed | camera {0}, action '{1}', param {2}",
                                   camera.NetworkAddress, actionCameraFunction, actionData, threadSecurityContext);
            }
            logbookWriter.PtzAction(new CameraItem(camera.InstanceId.ServerId, camera.ID), threadSecurityContext);
        }

        internal virtual void Stop()
        {
        }

        protected virtual void Dispose(bool disposing) 
        {
            // Setting the field to null makes a second Dispose do nothing.
            if (domeControl != null) 
            {
                ((IDisposable)domeControl).Dispose();
                domeControl = null;
            }
        }

        private void Init(ICamera domeCamera)
        {
            if (logbookWriter == null)
            {
                logbookWriter = ServiceProvider.GetObject<ILogbookWriter>();
            }

            domeControl = CreateDomeControl(domeCamera);
            if (domeControl == null) 
            {
                logger.WarnFormat("Dome service for camera {0} not available!",domeCamera.NetworkAddress);
            }
        }

        private static IDomeControl CreateDomeControl(ICamera camera) {
            ICameraDeviceData deviceData = CameraDeviceData.FromCamera(camera);
            var domeService = ServiceProvider.GetObject<IAlarmDomeServiceProvider>().DomeService(deviceData);
            // Null when the provider has no dome service for this camera's device data.
            return (domeService != null) ? domeService.CreateDomeControl(deviceData) : null;
        }
    }
}
