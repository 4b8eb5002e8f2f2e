using log4net;
using System.Threading;

namespace Ixdalin.Vms.Core.DibosManager
{
    /// <summary>
    /// This class provides access to Dibos live and archive data. With this class it is possible to
    /// request Dibos data in a synchronized manner (i.e. the method is blocking until the information is accessed). 
    /// For the imnplementation, the DibosProvider class is used.
    /// </summary>
    public class DibosSyncronizedProvider
    {
        private int dibosServerProxyTicketID;
        private long dibosCameraId;
        private DibosDescriptor descriptor;
        private ArchiveItem archiveItemResult;

        /// <summary>
        /// Gets the singleton instance to this class
        /// </summary>
        public static DibosSyncronizedProvider Instance
        {
            get
            {
                // Double-checked creation; two threads racing on the first access still get the
                // same instance.
                if (instance != null) return instance;
                lock(syncObj)
                {
                    if (instance != null) return instance;
                    instance = new DibosSyncronizedProvider();
                    return instance;
                }
            }
        }

        /// <summary>
        /// Retrieve an ArchiveItem, i.e. a COM interface pointer to a specific archive stream on a specific DiBos. The specification
        /// is done by giving the DiBos station name and a concrete Dibos Camera ID. The method is blocking, i.e. the process that 
        /// requested this information is being suspended until the archive data is retrieved.
        /// 
        /// This method returns null if the information could not be retrieved. The information is not cached by this method, i.e. any
        /// subsequent call to GetArchiveItem will trigger and new exchange of funcion calls to the DiBos COM interfaces.
        /// </summary>
        /// <param name="dibos">Dibos system from which the archive is to be retrieved</param>
        /// <param name="cameraId">number of camera on particular Dibos as seen by Dibos (i.e. not the internal device ID)</param>
        public ArchiveItem GetArchiveItem(DibosDescriptor dibos, long cameraId)
        {
            // The static lock serializes all requests, so the single set of result fields and the
            // event serve one request at a time.
            lock (syncObj)
            {
                this.dibosCameraId = cameraId;
                this.descriptor = dibos;
                archiveItemResult = null;
                // Reset before the request so a Set from a previous call cannot release this wait
                // early.
                requestCompletedEvent.Reset();
                logger.DebugFormat("Requested camera {0} from {1}", cameraId, dibos);

                // ask for a proxy. this may take some time if it needs a new connection
                // is triggered!
                DibosServerManager.RequestDibosServerProxy(this.descriptor, out dibosServerProxyTicketID,                        
                    this.DibosServerManager_DibosServerProxyAvailable,
                    this.DibosServerManager_DibosServerProxyNotAvailable);

                // we are now in a state of undefined lock. wait for either available or not available
                requestCompletedEvent.WaitOne();

                // Released only after the wait, so the proxy stays requested while the archive
                // lookup runs in the callback.
                DibosServerManager.ReleaseDibosServerProxy(descriptor,
                    DibosServerManager_DibosServerProxyAvailable,
                    DibosServerManager_DibosServerProxyNotAvailable);

                ArchiveItem returnValue = archiveItemResult;
                archiveItemResult = null;

                if(returnValue != null)
                {
                    logger.DebugFormat("got camera {0}", returnValue.CameraName);
                }
                else
                {
                    logger.DebugFormat("error retrieving camera");
                }
                return returnValue;
            }
        }

        /// <summary>
        /// callback method for DibosServerManger.RequestDibosServerProxy()
        /// </summary>
        private void DibosServerManager_DibosServerProxyAvailable(DibosDescriptor desc, int ticketID, DibosServerProxyBase proxy)
        {
            // compare against the ticketID obtained by RequestDibosServerProxy()
            // because notification is a broadcast and other instanced of this
            // class my have issued requests to the same server too.
            if (ticketID != dibosServerProxyTicketID) return;

            try
            {
                archiveItemResult = proxy.GetArchiveItemByDibosId(dibosCameraId);
            }
            finally
            {
                // Set in finally so the waiting caller is released even when the lookup throws.
                requestCompletedEvent.Set();
            }
        }

        /// <summary>
        /// callback method for DibosServerManger.RequestDibosServerProxy()
        /// </summary>
        private void DibosServerManager_DibosServerProxyNotAvailable(DibosDescriptor desc)
        {
            // Matched by network address only, because this notification carries no ticket.
            if (desc.NetworkAddress != descriptor.NetworkAddress) return;
            requestCompletedEvent.Set();
        }

        private ManualResetEvent requestCompletedEvent = new ManualResetEvent(false);
        private ILog logger = LogManager.GetLogger(typeof(DibosSyncronizedProvider));

        public DibosSyncronizedProvider()
        {
        }

        static DibosSyncronizedProvider instance = null;
        static object syncObj = new object();
    }
}
