/*
 * Gives callers static entry points that forward each call to a single IDibosServerManager
 * implementation, resolved through ServiceProvider on first use and reused afterwards.
 */
using Ixdalin.IoCServiceProvider;

namespace Ixdalin.Vms.Core.DibosManager
{
    public sealed class DibosServerManager
    {
        private static IDibosServerManager dibosServerManagerImpl;
        private static IDibosServerManager DibosServerManagerImpl
        {
            get
            {
                // A null result from the provider leaves the field null, so the next access asks
                // the provider again.
                if (dibosServerManagerImpl == null) {
                    dibosServerManagerImpl = ServiceProvider.GetObject<IDibosServerManager>();
                }
                return dibosServerManagerImpl;
            }
        }

        /// <summary>
        /// Creates a new instance of the DibosServer object if needed. The Dibos server
        /// instance will be placed in the cache object.
        /// </summary>
        public static void RequestDibosServerProxy(DibosDescriptor desc, out int ticketID, DibosServerProxyAvailableHandler availableHandler, DibosServerProxyNotAvailableHandler notAvailableHandler)
        {
            // ticketID is set before this returns, while the handlers report the proxy or its
            // failure later; release removes delegates by equality, so the same handler pair must
            // be passed to ReleaseDibosServerProxy.
            DibosServerManagerImpl.RequestDibosServerProxy(desc, out ticketID, availableHandler, notAvailableHandler);
        }

        public static void ReleaseDibosServerProxy(DibosDescriptor desc, DibosServerProxyAvailableHandler availableHandler, DibosServerProxyNotAvailableHandler notAvailableHandler)
        {
            DibosServerManagerImpl.ReleaseDibosServerProxy(desc, availableHandler, notAvailableHandler);
        }

        /// <summary>
        /// The implementation queues a dispose command instead of releasing the video control
        /// inline.
        /// </summary>
        internal static void DisposeVideoCtrlProxy(DibosDescriptor desc, VideoCtrlProxy videoCtrl, bool diBosConnectionAvailable)
        {
            DibosServerManagerImpl.DisposeVideoCtrlProxy(desc, videoCtrl, diBosConnectionAvailable);
        }
    }
}
