/*
 * Tracks the subscribers of one server descriptor. Registering adds an available and a
 * not-available handler and counts one listener, and removing reverses this and records the time
 * once the count reaches zero or below. The manager reads ListenerCount and UnusedSince to decide
 * when a cached proxy has gone unused long enough to disconnect, and calls the Fire methods to
 * notify subscribers.
 */
using System;

namespace Ixdalin.Vms.Core.DibosManager
{
    internal class DibosServerManagerProxyStatus
    {
        private object syncObject = new object();

        public event DibosServerProxyAvailableHandler DibosServerProxyAvailable;

        public event DibosServerProxyNotAvailableHandler DibosServerProxyNotAvailable;

        /// <summary>
        /// Meaningful only after the count has dropped to zero; a status that has never had a
        /// removal keeps DateTime's default value.
        /// </summary>
        private DateTime unusedSince;
        private int registeredListeners;

        public void AddEvents(DibosServerProxyAvailableHandler availableHandler, DibosServerProxyNotAvailableHandler notAvailableHandler)
        {
            lock (syncObject) {
                DibosServerProxyAvailable += availableHandler;
                DibosServerProxyNotAvailable += notAvailableHandler;
                ++registeredListeners;
            }
        }

        public void RemoveEvent(DibosServerProxyAvailableHandler availableHandler, DibosServerProxyNotAvailableHandler notAvailableHandler)
        {
            lock (syncObject) {
                DibosServerProxyAvailable -= availableHandler;
                DibosServerProxyNotAvailable -= notAvailableHandler;
                --registeredListeners;
                if (ListenerCount <= 0) {
                    unusedSince = DateTime.Now;
                }
            }
        }

        public int ListenerCount {
            get { return registeredListeners; }
        }

        public DateTime UnusedSince
        {
            get { return unusedSince; }
        }

        /// <summary>
        /// Raised on the calling thread with no lock held; the null check covers the case where
        /// nothing is subscribed.
        /// </summary>
        public void FireNotConnected(DibosDescriptor desc)
        {
            if (DibosServerProxyNotAvailable != null)
                DibosServerProxyNotAvailable(desc);
        }

        public void FireConnected(DibosDescriptor desc, int ticketID, DibosServerProxyBase proxy)
        {
            if (DibosServerProxyAvailable != null)
                DibosServerProxyAvailable(desc, ticketID, proxy);
        }
        
    }
}
