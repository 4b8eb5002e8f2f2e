using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Descriptors;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Imp.Descriptors;
using Ixdalin.Vms.Backend.Shared.Utilities;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Dibos;
using System.Collections;
using System.Collections.Generic;

namespace Ixdalin.Vms.Server
{
    /// <summary>
    ///Interface implementation of the DiBos DeviceAdapter.
    /// </summary>
    public class DibosAdapter : DeviceAdapter
    {
        // The maximum amount of dibos devices connected over DCOM. The excess dibos devices will be connected to the central server using dibosws.
        private const int MaxDcomDiboses = 50;

        /// <summary>
        /// Gets the timer thread instance.
        /// </summary>
        internal TimerThread TimerThread { get; private set; }

        /// <summary>
        /// Gets the worker thread instance.
        /// </summary>
        internal WorkerThread WorkerThread { get; private set; }

        /// <summary>
        /// Gets the reconnection manager instance.
        /// </summary>
        internal ReconnectionMgr ReconnectionMgr { get; private set; }

        #region DeviceAdapter override
        /// <summary>
        ///Initializes the adapter. This method needs to be called first thing after CreateInstance.<br/>
        ///You can initialize your data in this method.
        /// </summary>
        public override void Initialize()
        {
            // The threads and the reconnection manager are created before base.Initialize, so they
            // already exist when devices are built and started.
            TimerThread = new TimerThread("DiBos Timer Thread");
            WorkerThread = new WorkerThread("DiBos Worker Thread");
            ReconnectionMgr = new ReconnectionMgr();
            base.Initialize();
        }

        /// <summary>
        /// Start the adapter. 
        /// </summary>
        public override void Start()
        {
            // The timer thread must run before ReconnectionMgr.Start receives it, since
            // reconnections are scheduled on it.
            TimerThread.Start();
            WorkerThread.Start();
            ReconnectionMgr.Start(TimerThread);
            base.Start();
        }

        /// <summary>
        /// Stop the adapter. 
        /// </summary>
        protected override void StopImpl()
        {
            // The reconnection manager stops first so that it schedules no new work on threads
            // that are shutting down.
            ReconnectionMgr.Stop();
            TimerThread.Stop();
            WorkerThread.Stop();
            base.StopImpl();
        }

        /// <summary>
        ///Shut down the device adapter.
        /// </summary>
        public override void Shutdown()
        {
            ReconnectionMgr.Stop();
            TimerThread.Stop();
            WorkerThread.Stop();
            // Shutdown disposes the threads only after stopping them; StopImpl stops them without
            // disposing.
            TimerThread.Dispose();
            WorkerThread.Dispose();
            base.Shutdown();
        }

        /// <summary>
        ///Creates all the devices of a device adapter.
        /// </summary>
        public override void CreateDevices()
        {
            logger.Info("DibosAdapter creates devices");
            int tmpAmountDcomDibos = 0;

            // DCOM servers are counted in the order the broker returns them. For example, with 53
            // DCOM servers, the first 50 use DCOM and the last 3 are switched to web services.
            foreach (DiBosServerDeviceDataObject dataObject in broker[typeof(DiBosServerDeviceDataObject)])
            {
                bool useWebServices = dataObject.UseWebServices;
                if (!useWebServices)
                {
                    tmpAmountDcomDibos++;
                    if (tmpAmountDcomDibos > MaxDcomDiboses)
                    {
                        //force ws usage
                        useWebServices = true;
                    }
                }
                CreateDevice<DibosServer>(dataObject.Id, args: new Dictionary<string, object>()
                {
                    { "DibosDataObject", dataObject },
                    {"UseWebServices", useWebServices}
                });
            }

            // The count still includes the servers that were switched, so the log reports the
            // number configured for DCOM rather than the number actually connected that way.
            if (tmpAmountDcomDibos > MaxDcomDiboses)
            {
                logger.ErrorFormat("The amount dibos devices {0} over DCOM exceedes the limitation of {1} devices", tmpAmountDcomDibos, MaxDcomDiboses);
            }
        }

        /// <summary>
        ///Gets all the types that a device adapter supports.
        /// </summary>
        public override IEnumerable<IDeviceTypeDesc> DeviceTypes
        {
            get
            {
                return new[]
                {
                    DibosInput.DeviceTypeDesc,
                    DibosRelay.DeviceTypeDesc,
                    DibosServer.DeviceTypeDesc,
                    DibosVideo.DeviceTypeDesc
                };
            }
        }
        #endregion
    }
}
